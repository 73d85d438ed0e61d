/*
 * Runs a GPU mud simulation on paired render textures, swapping the input and output of each pair
 * after every compute dispatch. Each frame it steps the simulation update_count times while
 * updating is on. A splat is stamped by placing and scaling a sprite in front of muk_cam,
 * rendering it, and blitting the result into the current color texture and then the current
 * velocity texture. While cleaning_mode_on, set by Hand.SetCleaning or F1, clean_splat is stamped
 * at the mouse and turned along the wipe direction.
 */
using UnityEngine;
using UnityEngine.Rendering;

/* 
 * This script drives our mud shader: it sets up render textures that are updated by the compute shader
 * and then passed into the mud shader.
 */

public class MuckManager : MonoBehaviour
{
    public MukSplat test_splat;
    public MukSplat clean_splat;
    /// <summary>
    /// Sent to the compute shader as its resolution; the dispatch group count below is fixed
    /// separately.
    /// </summary>
    public Vector2Int resolution = new Vector2Int(256, 256);
    public ComputeShader compute_shader;

    public RenderTexture render_target;

    /// <summary>
    /// Each A/B pair swaps roles: when flip is true, A is read and B written, and the other way
    /// round when it is false.
    /// </summary>
    public RenderTexture velocity_targetA;
    public RenderTexture velocity_targetB;

    public RenderTexture color_targetA;
    public RenderTexture color_targetB;

    //anchoring
    public Material blit_mat;
    public Material clean_mat;
    public Material dirt_mat;
    public Camera muk_cam;
    public MeshRenderer blit_sprite;

    /// <summary>
    /// Last wipe point, in the same -1..1 space as the pos argument of ApplySplatPositioned.
    /// </summary>
    private Vector2 last_clean_pos = Vector2.zero;

    private bool flip = false;
    public bool updating = true;

    public bool cleaning_mode_on = false;

    /// <summary>
    /// Number of simulation steps per frame; each step toggles flip.
    /// </summary>
    private int update_count = 2;

    /// <summary>
    /// Wipe distance built up towards the next squeak, in -1..1 units.
    /// </summary>
    private float distance_wiped = 0.0f;
    public AudioSource squeak;

    void Start()
    {
        ClearRT();

        // With no clear flags, muk_cam doesn't clear its target before each manual Render call.
        muk_cam.clearFlags = CameraClearFlags.Nothing;
    }

    /// <summary>
    /// Clears only the velocity texture the next dispatch reads, to grey, and both color textures
    /// to transparent.
    /// </summary>
    public void ClearRT()
    {
        CommandBuffer cb = new CommandBuffer();
        cb.name = "Clear Render Target";
        cb.SetRenderTarget(flip ? velocity_targetA : velocity_targetB);
        cb.ClearRenderTarget(RTClearFlags.All, Color.grey, 1f, 0u);
        cb.SetRenderTarget(color_targetA);
        cb.ClearRenderTarget(RTClearFlags.All, Color.clear, 1f, 0u);
        cb.SetRenderTarget(color_targetB);
        cb.ClearRenderTarget(RTClearFlags.All, Color.clear, 1f, 0u);
        Graphics.ExecuteCommandBuffer(cb);
        cb.Dispose();
    }

    void Update()
    {
        // Debug keys: F4 drops a random test splat, F5 clears, F3 pauses the simulation and F1
        // toggles cleaning.
        if (Input.GetKeyDown(KeyCode.F4))
        {
            ApplySplat(test_splat);
        }

        if (Input.GetKeyDown(KeyCode.F5))
        {
            ClearRT();
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            updating = !updating;
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            cleaning_mode_on = !cleaning_mode_on;
        }

        if (updating)
        {
            for (int i = 0; i < update_count; i++)
                UpdateComputeShader();
        }

        if (cleaning_mode_on)
        {
            Vector3 mouse_pos = Input.mousePosition;
            // Maps pixels to -1..1: on a 1920-wide screen, x = 1440 gives 0.75 - 0.5 = 0.25, times
            // 2 = 0.5; the screen centre maps to 0.
            ApplySplatPositioned(clean_splat, new Vector2(((mouse_pos.x / Screen.width) - 0.5f), ((mouse_pos.y / Screen.height) - 0.5f)) * 2.0f);
        }
    }

    void UpdateComputeShader()
    {
        int index = compute_shader.FindKernel("CSMain");
        compute_shader.SetInts("resolution", new int[]{resolution.x, resolution.y});
        compute_shader.SetTexture(index, "VelocityInput", flip ? velocity_targetA : velocity_targetB);
        compute_shader.SetTexture(index, "ColorInput", flip ? color_targetA : color_targetB);
        compute_shader.SetTexture(index, "VelocityOut", flip ? velocity_targetB : velocity_targetA);
        compute_shader.SetTexture(index, "ColorOut", flip ? color_targetB : color_targetA);

        // Dispatches 256×256 thread groups; the threads in each group are set by the kernel
        // itself.
        compute_shader.Dispatch(index, 256, 256, 1);

        // Flipping makes this step's outputs the next step's inputs, and also the targets that
        // splats blit into.
        flip = !flip;
    }


    public void ApplySplat(MukSplat splat)
    {
        ApplySplatPositioned(splat, new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)));
    }

    /// <summary>
    /// pos is in -1..1 and is scaled by 4 into the sprite's local position at depth 2.
    /// </summary>
    public void ApplySplatPositioned(MukSplat splat, Vector2 pos)
    {

        //Position anchor
        blit_sprite.transform.localPosition = new Vector3(pos.x * 4.0f, pos.y * 4.0f, 2);

        float scale = Random.Range(splat.min_scale, splat.max_scale);
        blit_sprite.transform.localScale = new Vector3(scale, scale, 1);


        if (splat.cleans)
        {
            // dir runs from the new point back to the previous one; moving right from (0,0) to
            // (0.5,0) gives (-0.5,0) and an angle of 180°.
            Vector2 dir = last_clean_pos - pos;

            //if we haven't moved, don't blit anything.
            if (dir.magnitude < 0.1f)
            {
                // Exiting here skips both blits and keeps last_clean_pos, so small moves add up
                // until one step passes 0.1.
                return;
            }

            distance_wiped += dir.magnitude;

            // Subtracting a random 3–4 keeps the leftover: at 3.6 wiped, taking away 3.2 leaves
            // 0.4 towards the next squeak.
            if (distance_wiped > 3.5f && squeak != null)
            {
                squeak.pitch = Random.Range(0.8f, 1.2f);
                distance_wiped -= Random.Range(3.0f, 4.0f);
                squeak.PlayOneShot(squeak.clip);
            }

            dir.Normalize();


            float angle = Mathf.Atan2(dir.y, dir.x);
            angle *= Mathf.Rad2Deg;

            blit_sprite.transform.localEulerAngles = new Vector3(0, 0, angle);

            last_clean_pos = pos;

        }
        else
        {
            blit_sprite.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0.0f, 360.0f));
        }


        //Color
        blit_sprite.sharedMaterial = splat.cleans ? clean_mat : dirt_mat;

        // sharedMaterial changes the material asset itself, so white is restored here after an
        // earlier velocity pass may have tinted dirt_mat green.
        blit_sprite.sharedMaterial.color = Color.white;


        blit_sprite.sharedMaterial.mainTexture = splat.blit_texture;

        //Cam renders model mat with blit texture
        muk_cam.Render();

        //paints render texture value on to mud color tex
        CommandBuffer cb = new CommandBuffer();
        cb.name = "Blit RT";
        // Writes into the color texture the next dispatch reads as ColorInput.
        cb.Blit(render_target, flip ? color_targetA : color_targetB, blit_mat);
        Graphics.ExecuteCommandBuffer(cb);
        cb.Dispose();

        //Velocity


        blit_sprite.sharedMaterial = dirt_mat;


        // Without a velocity texture the material keeps its current mainTexture and is tinted
        // green.
        if (splat.velocity_texture)
        {
            blit_sprite.sharedMaterial.mainTexture = splat.velocity_texture;
        }
        else
        {
            blit_sprite.sharedMaterial.color = Color.green;
        }


        //Cam renders model with mat
        muk_cam.Render();

        //paints render tex to velocity tex
        CommandBuffer cb2 = new CommandBuffer();
        cb2.name = "Blit RT";
        // Writes into the velocity texture the next dispatch reads as VelocityInput.
        cb2.Blit(render_target, flip ? velocity_targetA : velocity_targetB, blit_mat);
        Graphics.ExecuteCommandBuffer(cb2);
        cb2.Dispose();
    }
}
