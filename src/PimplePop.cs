/*
 * Trigger volume that splats any collider with a MuckManager in its children. On entry it applies
 * the one-time splat, spawns an optional explosion that is removed after five seconds, and
 * destroys itself. A VialItem flagged as yeeting pops it the same way but applies no splat. While
 * a collider stays inside, a countdown applies the continual splat every tick_delay seconds.
 */
using UnityEngine;

public class PimplePop : MonoBehaviour
{
    public MukSplat one_time_splat;
    public MukSplat continual_splat;

    public GameObject explode_prefab;

    // Little bit of delay for continual splats
    public float tick_delay;
    /// <summary>
    /// One countdown shared by every collider staying inside, so several overlapping colliders
    /// drain it faster.
    /// </summary>
    public float tick;

    private void OnTriggerEnter(Collider other)
    {
        if(one_time_splat && other.gameObject.GetComponentInChildren<MuckManager>())
        {
            Debug.Log("Pop");
            other.gameObject.GetComponentInChildren<MuckManager>().ApplySplat(one_time_splat);

            if (explode_prefab)
            {
                GameObject exp = Instantiate(explode_prefab, transform.position, Quaternion.identity);
                Destroy(exp, 5.0f);
            }

            Destroy(gameObject);
        }

        // A thrown vial bursts it without splatting, and this path still needs one_time_splat to
        // be set.
        if (one_time_splat && other.gameObject.GetComponent<VialItem>() && other.gameObject.GetComponent<VialItem>().yeeting)
        {
            Debug.Log("Pop");

            if (explode_prefab)
            {
                GameObject exp = Instantiate(explode_prefab, transform.position, Quaternion.identity);
                Destroy(exp, 5.0f);
            }

            Destroy(gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Trigger callbacks run in the physics step, so Time.deltaTime here is the fixed timestep.
        tick -= Time.deltaTime;
        if(tick < 0.0f)
        {
            tick = tick_delay;

            if (continual_splat && other.gameObject.GetComponentInChildren<MuckManager>())
            {
                other.gameObject.GetComponentInChildren<MuckManager>().ApplySplat(continual_splat);
            }
        }
    }
}
