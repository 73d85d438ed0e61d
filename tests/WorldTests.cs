/*
 * Checks the pimple hazards and the flickering light in the level. Marker is attached to the
 * explosion prefab so its spawned copy can be found, and its removal after five seconds seen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests
{
    class Marker : MonoBehaviour { }

    [Fact]
    public void WalkingIntoAPimpleSplatsOnceAndLeavesAnExplosionForFiveSeconds()
    {
        var level = Play.Level();
        var explosion = level.pimple.explode_prefab;
        explosion.AddComponent<Marker>();
        level.player.transform.position = new Vector3(-2, 1, 1.5f);

        Play.Lines("move 0 1", "wait 0.8", "move 0 0");
        Assert.False(level.pimple);
        // Popping adds exactly two blits across the color and velocity targets.
        Assert.Equal(2, level.muck.color_targetA.blits + level.muck.color_targetB.blits + level.muck.velocity_targetA.blits + level.muck.velocity_targetB.blits);
        Assert.NotNull(Object.FindAnyObjectByType<Marker>());
        Play.Lines("wait 5");
        Assert.Null(Object.FindAnyObjectByType<Marker>());
    }

    [Fact]
    public void OozingPimpleSplatsEveryTickDelayWhileThePlayerStays()
    {
        var level = Play.Level();
        // Standing by the oozing pimple for two seconds gives 4 or 5 splats, and the pimple is not
        // destroyed.
        level.player.transform.position = new Vector3(2, 1, 3);

        Play.Lines("wait 2");

        Assert.InRange(level.muck.color_targetA.blits + level.muck.color_targetB.blits, 4, 5);
        Assert.True(level.oozingPimple);
    }

    [Fact]
    public void LightFlickersBetweenItsIntensityAndLessRunAfterRun()
    {
        var level = Play.Level();
        var light = level.flicker.GetComponent<Light>();
        var seen = new List<float>();
        // Runs about 25 s of 60 Hz frames, recording each change in intensity.
        for (int i = 0; i < 1500; i++)
        {
            Play.Lines("wait 0.0167");
            if (seen.Count == 0 || seen[^1] != light.intensity) seen.Add(light.intensity);
        }

        Assert.True(seen.Count > 12);
        // Play.Level seeds Random with 1, so the flicker sequence is the same on every run.
        Assert.All(seen, v => Assert.Contains(v, new[] { 2f, 0.5f }));
    }
}
