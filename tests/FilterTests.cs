/*
 * Exercises the filter's integrity timer, its cough and breathing audio, damage and depletion, the
 * integrity displays, and the game over that follows depletion. Several tests shorten TickInterval
 * to 0.1 s so that a 0.15 s wait covers one tick. They also write CurrentIntegrity directly to
 * land just above a threshold.
 */
using UnityEngine;
using Xunit;

public class FilterTests
{
    [Fact]
    public void IntegrityDropsEachTickInterval()
    {
        var level = Play.Level();

        // With the default interval, a tick lands between 4.9 and 5.1 s and takes one point off
        // 100.
        Play.Lines("wait 4.9");
        Assert.Equal(100, level.filter.CurrentIntegrity);
        Play.Lines("wait 0.2");

        Assert.Equal(99, level.filter.CurrentIntegrity);
    }

    [Fact]
    public void CoughsAlternateAsTicksCrossThresholds()
    {
        var level = Play.Level();
        var filter = level.filter;
        filter.TickInterval = 0.1f;
        // Each start value is one above 50, 30, 20 or 10, so one tick crosses that threshold. For
        // example, 51 drops to 50 and plays cough1, and the clips alternate from there.
        foreach (var (from, cough) in new[] { (51, filter.cough1), (31, filter.cough2), (21, filter.cough1), (11, filter.cough2) })
        {
            filter.coughSource.clip = null;
            filter.CurrentIntegrity = from;
            Play.Lines("wait 0.15");
            Assert.Same(cough, filter.coughSource.clip);
            Assert.True(filter.coughSource.isPlaying);
        }
        filter.coughSource.clip = null;
        // Dropping from 45 to 44 crosses no threshold, so no cough clip is set.
        filter.CurrentIntegrity = 45;
        Play.Lines("wait 0.15");

        Assert.Null(filter.coughSource.clip);
    }

    [Fact]
    public void BreathingTurnsHeavyBelowFiftyAndWheezesBelowTwentyOnceTheClipEnds()
    {
        var level = Play.Level();
        var filter = level.filter;
        filter.TickInterval = 0.1f;
        // Zero loss per tick holds integrity at the value written, so only the breathing logic
        // changes.
        filter.BaseIntegrityLossPerTick = 0;
        var breath = filter.wheezeSource;

        filter.CurrentIntegrity = 60;
        Play.Lines("wait 3.5");
        Assert.Same(filter.breathe_normal_loop, breath.clip);
        filter.CurrentIntegrity = 45;
        Play.Lines("wait 0.1");
        Assert.Same(filter.breathe_normal_loop, breath.clip);
        // Below 50 the normal clip stays but loop is cleared, so it plays out before heavy
        // breathing takes over as a loop.
        Assert.False(breath.loop);
        Play.Lines("wait 3.1");
        Assert.Same(filter.breathe_heavy_loop, breath.clip);
        Assert.True(breath.loop);

        filter.CurrentIntegrity = 15;
        Play.Lines("wait 3.3");
        Assert.Same(filter.breathe_wheeze_loop, breath.clip);
        Assert.True(breath.isPlaying);
    }

    [Fact]
    public void TimerStopsAtTheMinimum()
    {
        var level = Play.Level();
        level.filter.TickInterval = 0.1f;
        // About ten ticks starting from 1 leave integrity at 0, so the timer does not go below the
        // minimum.
        level.filter.CurrentIntegrity = 1;

        Play.Lines("wait 1");

        Assert.Equal(0, level.filter.CurrentIntegrity);
    }

    [Fact]
    public void DamageAtOrBelowTheMinimumDepletesEveryHit()
    {
        var level = Play.Level();
        int depleted = 0;
        var binding = new EventBinding<FilterDepletedEvent>(() => depleted++);
        EventBus<FilterDepletedEvent>.Register(binding);

        // 97 damage leaves 3 and raises no event. 3 more reaches 0 and 5 more reaches -5, raising
        // the event each time, so direct damage can pass the minimum where the timer stops.
        level.filter.DealFilterDamage(97);
        Assert.Equal(0, depleted);
        level.filter.DealFilterDamage(3);
        level.filter.DealFilterDamage(5);
        EventBus<FilterDepletedEvent>.Deregister(binding);

        Assert.Equal(2, depleted);
        Assert.Equal(-5, level.filter.CurrentIntegrity);
    }

    [Fact]
    public void DisplaysFollowTheIntegrity()
    {
        var level = Play.Level();

        level.filter.CurrentIntegrity = 50;
        Play.Lines("wait 0.05");
        // Play.Lit counts MeshFilter components under the display. The count is 10 at 50 integrity
        // and 21 at 100, with texture offsets of -0.685 and -1.04.
        Assert.Equal(10, Play.Lit(level));
        Assert.Equal(-0.685f, level.visual.render.material.mainTextureOffset.x, 3);

        level.filter.CurrentIntegrity = 100;
        Play.Lines("wait 0.05");
        Assert.Equal(21, Play.Lit(level));
        Assert.Equal(-1.04f, level.visual.render.material.mainTextureOffset.x, 3);
    }

    [Fact]
    public void DepletionStopsThePlayerAndEndsInGameOver()
    {
        var level = Play.Level();
        Play.Lines("use left");
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);

        level.filter.DealFilterDamage(100);
        // After depletion, movement, look and cleaning input have no effect.
        Play.Lines("move 0 1", "look 2000 0", "wait 1");
        Assert.False(level.muck.cleaning_mode_on);
        Assert.Equal(Vector3.zero.z, level.player.transform.position.z, 3);
        Assert.Equal(0, level.player.transform.eulerAngles.y, 3);
        // Scene 1 is still running one second after depletion. Scene 2 is active one second later,
        // with the cursor freed.
        Assert.Equal(1, Play.Scene);
        Play.Lines("wait 1");

        Assert.Equal(2, Play.Scene);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
