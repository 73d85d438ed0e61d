// Stand-in for the Unity engine: animation, audio, cameras, lights and rendering objects. They keep
// what they are given and draw no pixels; a line is printed when a sound starts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, (float length, string endEvent, object arg)> clips = new Dictionary<string, (float, string, object)>();
        string playing;
        float clipTime;

        /// <summary>Stand-in hook for the scene: a clip, and the event it sends to its GameObject when it ends.</summary>
        public void AddClip(string clip, float length, string endEvent = null, object arg = null) => clips[clip] = (length, endEvent, arg);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            if (!clips.TryGetValue(stateName, out var clip)) return;
            playing = stateName;
            clipTime = normalizedTime * clip.length;
        }

        public void SetTrigger(string name) => Play(name);

        internal void Advance()
        {
            if (playing == null) return;
            var clip = clips[playing];
            clipTime += Time.deltaTime;
            if (clipTime < clip.length) return;
            playing = null;
            if (clip.endEvent != null) gameObject.SendMessage(clip.endEvent, clip.arg);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; the scene sets it.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        bool playing;
        float playTime;
        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playTime = 0;
            Console.WriteLine($"[sound] {name}: {clip.name}");
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) =>
            Console.WriteLine($"[sound] {name}: {clip?.name} (one-shot, volume {volumeScale})");

        internal void Advance()
        {
            playTime += Time.deltaTime;
            if (!playing || clip != null && playTime < clip.length) return;
            if (loop && clip != null) playTime -= clip.length;
            else playing = false;
        }
    }

    public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags;
        public float fieldOfView = 60;
        public int renders;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Behaviours<Camera>())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public void Render() => renders++;

        /// <summary>A perspective ray through the pixel, with fieldOfView degrees of vertical view.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>The same material: the stand-in makes no per-renderer copy.</summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public Color clearColor;
        public int clears, blits;
    }

    public class ComputeShader : Object
    {
        public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public int[] resolution;
        public int dispatches;
        public int FindKernel(string name) => 0;
        public void SetInts(string name, params int[] values) => resolution = values;
        public void SetTexture(int kernelIndex, string name, Texture texture) => textures[name] = texture;
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) => dispatches++;
    }

    public static class Graphics
    {
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) => buffer.commands.ForEach(c => c());
    }
}

namespace UnityEngine.Rendering
{
    [Flags]
    public enum RTClearFlags { None = 0, Color = 1, Depth = 2, Stencil = 4, All = 7 }

    public class CommandBuffer : IDisposable
    {
        internal readonly List<Action> commands = new List<Action>();
        RenderTexture target;
        public string name { get; set; }

        public void SetRenderTarget(RenderTexture rt) => commands.Add(() => target = rt);

        public void ClearRenderTarget(RTClearFlags flags, Color backgroundColor, float depth, uint stencil) => commands.Add(() =>
        {
            target.clearColor = backgroundColor;
            target.clears++;
        });

        public void Blit(Texture source, RenderTexture dest, Material mat) => commands.Add(() => dest.blits++);

        public void Dispose() => commands.Clear();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
