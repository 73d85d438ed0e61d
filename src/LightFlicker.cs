using System;
using System.Collections;
using UnityEngine;

public class FlickerContainer
{
    /// <summary>
    /// Each flicker is two toggles, so the loop runs numFlickers × 2 times.
    /// </summary>
    public int numFlickers;
    
    public Light light;
    public bool executing;

    public float interval;
    public float lowIntensity;
    public float highIntensity;

    //Attach once per instance to a gameobject
    public IEnumerator PlayFlicker()
    {
        //for light in self, flicker it once
        for (int iter = 0; iter < numFlickers * 2; iter++)
        {
            //sleep for seconds
            for (float timeSpentSleeping = 0.0f; timeSpentSleeping < interval; timeSpentSleeping += Time.deltaTime)
            {
                yield return null; //Propagate delay
            }

            Debug.Log("Flicker " + iter);
            
            //flip light
            if (light.intensity == highIntensity)
            {
                light.intensity = lowIntensity;
            }
            else
            {
                light.intensity = highIntensity;
            }

            yield return new WaitForSeconds(0.05f);
        }

        //return to main thread
        executing = false;
        yield return null;
    }
}

public class LightFlicker : MonoBehaviour
{
    public Light lightSource;
    
    //Represents how CLOSE to the minimum brightness the light should go towards when flickering, in range 0-1
    //1: Light goes from bright to off
    //0: Light will 'flicker" to the same value (no flickering)
    public float intensity;
    
    //Represents how often the light should flicker, in seconds per flicker
    //higher values denote less frequency
    public float frequency;
    
    /// <summary>
    /// A class, so the coroutine's executing = false reaches this field and the next flicker can start.
    /// </summary>
    private FlickerContainer currentFlicker = new FlickerContainer();
    private float flickerCooldown;
    
    private float timeSinceLastFlicker;
    
    private float flickerAmount;

    private float originalIntensity;

    /// <summary>
    /// Fetches the light and its intensity before the first flicker.
    /// </summary>
    public void Awake()
    {
        //Fetch relevant parameters
        lightSource = GetComponent<Light>();
        originalIntensity = lightSource.intensity;
    }

    public void Update()
    {
        //if there isn't a current flicker happening, don't change cooldown state
        if (timeSinceLastFlicker < flickerCooldown && !currentFlicker.executing)
        {
            timeSinceLastFlicker += Time.deltaTime;
        }

        if (!currentFlicker.executing && timeSinceLastFlicker >= flickerCooldown)
        {
            timeSinceLastFlicker = 0;
            currentFlicker = new FlickerContainer
            {
                executing = true,
                light = lightSource,
                highIntensity = originalIntensity,
                lowIntensity = originalIntensity * (1 - intensity),
                interval = frequency,
                numFlickers = 2,
                
            };

            StartCoroutine(currentFlicker.PlayFlicker());
        }
        
        //flip cooldown for flicker
        flickerCooldown = UnityEngine.Random.Range(2.0f, 5.0f);
    }
}
