/*
 * Simulates a breathing filter that loses integrity on a timer and from damage, and publishes
 * changes on the event bus. Every TickInterval seconds, Update plays a cough when the coming loss
 * crosses a threshold, switches the breathing loop by integrity band, then subtracts the per-tick
 * loss. Reaching MinimumIntegrity, by tick or by DealFilterDamage, raises FilterDepletedEvent and
 * stops the timer. Every write to CurrentIntegrity, including refills from outside, raises
 * FilterAmountUpdatedEvent.
 */
using UnityEngine;

public class FilterComponent : MonoBehaviour
{
    /// <summary>
    /// Integrity levels that trigger a cough when a tick crosses them; clips alternate down the
    /// list, so 50 gets cough1, 30 cough2, 20 cough1 and so on.
    /// </summary>
    private static int[] coughTicks = new int[] { 50, 30, 20, 10, 5, 3, 2, 1 };
    private int heavy_threshold = 50;
    private int wheeze_threshold = 20;
    [SerializeField]
    public float _currentIntegrity = 100;
    public float CurrentIntegrity
    {
        get { return _currentIntegrity; }
        set
        {
            _currentIntegrity = value;
            EventBus<FilterAmountUpdatedEvent>.Raise(new FilterAmountUpdatedEvent() {
                newAmount = value,                
                percent = Mathf.Clamp( (value / MaximumIntegrity),0,1.0f)                
            });
        }
    }
    [SerializeField]
    public float MaximumIntegrity = 100;
    public float MinimumIntegrity = 0;
    public float BaseIntegrityLossPerTick = 1;
    public float TickInterval = 5;
    private bool TimerIsRunning = false;
    private float currentTick = 0;

    public AudioClip cough1;
    public AudioClip cough2;
    public AudioClip breathe_normal_loop;
    public AudioClip breathe_heavy_loop;
    public AudioClip breathe_wheeze_loop;
    public AudioSource coughSource;
    public AudioSource wheezeSource;

    // Start is called before the first frame update
    void Start()
    {
        TimerIsRunning = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (TimerIsRunning && CurrentIntegrity >= MinimumIntegrity) {
            currentTick += Time.deltaTime;
            if (currentTick > TickInterval) {
                Debug.Log($"Ticking filter timer! {currentTick}");
                // Subtracting the interval instead of resetting to zero keeps the leftover time,
                // so ticks stay on a TickInterval cadence despite uneven frame times.
                currentTick -= TickInterval;

                if (coughSource != null && cough1 != null && cough2 != null)
                {
                    AudioClip currentClip = cough2;
                    
                    foreach(int tick in coughTicks)
                    {
                        //cough sound
                        currentClip = currentClip == cough1 ? cough2 : cough1;//swap clips for double coughs
                        // Looks ahead to the loss about to be applied: at 51 with a loss of 1,
                        // threshold 50 fires because 51 > 50 and 50 <= 50.
                        if (CurrentIntegrity > tick && CurrentIntegrity - BaseIntegrityLossPerTick <= tick)
                        {
                            coughSource.clip = currentClip;
                            Debug.Log(tick);
                            coughSource.Play();
                        }
                    }
                }

                //wheeze and labored breathing sound and set to loop if not already looping
                if (wheezeSource != null)
                {
                    if (CurrentIntegrity < wheeze_threshold)
                    {
                        // A new loop is swapped in only after the current clip finishes: looping
                        // is turned off so the playing clip ends, and a later tick installs and
                        // starts the new loop.
                        if (wheezeSource.clip != breathe_wheeze_loop)
                        {
                            wheezeSource.loop = false;
                            if (!wheezeSource.isPlaying)//don't interrupt in-progress clips
                            {
                                wheezeSource.clip = breathe_wheeze_loop;
                                wheezeSource.loop = true;
                                wheezeSource.Play();
                            }
                        }
                    }
                    else if (CurrentIntegrity < heavy_threshold)
                    {
                        // Reached for integrity from 20 up to just under 50; at 50 or above
                        // nothing here changes the breathing source.
                        if (wheezeSource.clip != breathe_heavy_loop)
                        {
                            wheezeSource.loop = false;
                            if (!wheezeSource.isPlaying)//don't interrupt in-progress clips
                            {
                                wheezeSource.clip = breathe_heavy_loop;
                                wheezeSource.loop = true;
                                wheezeSource.Play();
                            }
                        }
                    }
                }
                
                // The sound checks above all use the value from before this loss.
                CurrentIntegrity -= BaseIntegrityLossPerTick;
                if (CurrentIntegrity <= MinimumIntegrity) {
                    EventBus<FilterDepletedEvent>.Raise(new FilterDepletedEvent());
                    TimerIsRunning = false;
                }
                
            }
        }
    }

    public void DealFilterDamage(int damage)
    {
        // Goes through the setter, so the update event fires; there is no floor, so integrity can
        // drop below MinimumIntegrity.
        CurrentIntegrity -= damage;
        if (CurrentIntegrity <= MinimumIntegrity)
        {
            EventBus<FilterDepletedEvent>.Raise(new FilterDepletedEvent());
            TimerIsRunning = false;
        }
    }
}
