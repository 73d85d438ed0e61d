/*
 * Tests the muck simulation: compute dispatches per frame, its debug keys, when cleaning splats
 * draw, bare-hand and rag cleaning, and goop on the player. Blits sums the blit counters of the
 * two color targets.
 */
using UnityEngine;
using Xunit;

public class MuckTests
{
    static int Blits(MuckManager muck) => muck.color_targetA.blits + muck.color_targetB.blits;

    [Fact]
    public void MuckSimulatesTwiceAFrameAndAnswersItsDebugKeys()
    {
        var muck = Play.Level().muck;
        int dispatches = muck.compute_shader.dispatches;
        Play.Lines("wait 1");
        // 120 dispatches in one second is two per frame at 60 frames a second.
        Assert.Equal(dispatches + 120, muck.compute_shader.dispatches);

        Play.Lines("key F4");
        Assert.Equal(1, Blits(muck));
        var sprite = muck.blit_sprite.transform;
        // F4 draws the test splat once, at a random x within ±4 and a scale within the splat's
        // limits.
        Assert.InRange(sprite.localPosition.x, -4, 4);
        Assert.InRange(sprite.localScale.x, muck.test_splat.min_scale, muck.test_splat.max_scale);
        int clears = muck.velocity_targetA.clears + muck.velocity_targetB.clears;
        // F5 clears the velocity targets once.
        Play.Lines("key F5");
        Assert.Equal(clears + 1, muck.velocity_targetA.clears + muck.velocity_targetB.clears);

        Play.Lines("key F3", "wait 1");
        // After F3, the following second adds only 4 dispatches rather than 120.
        Assert.Equal(dispatches + 124, muck.compute_shader.dispatches);
        Play.Lines("key F1");
        Assert.True(muck.cleaning_mode_on);
    }

    [Fact]
    public void CleanSplatsOnlyDrawOnceThePointerHasMovedATenth()
    {
        var level = Play.Level();
        var muck = level.muck;
        var wipe = level.left.handClean;

        // A clean splat draws only once the pointer is 0.1 from where the last one drew. Here 0.05
        // and 0.09 are still within 0.1 of 0, 0.12 draws, and 0.15 is only 0.03 past 0.12.
        muck.ApplySplatPositioned(wipe, new Vector2(0.05f, 0));
        muck.ApplySplatPositioned(wipe, new Vector2(0.09f, 0));
        Assert.Equal(0, Blits(muck));
        muck.ApplySplatPositioned(wipe, new Vector2(0.12f, 0));
        Assert.Equal(1, Blits(muck));
        muck.ApplySplatPositioned(wipe, new Vector2(0.15f, 0));
        Assert.Equal(1, Blits(muck));
    }

    [Fact]
    public void BareHandCleansWherePointerMovesThenReturnsToRest()
    {
        var level = Play.Level();
        int cleaned = 0;
        var binding = new EventBinding<HandCleanedSpotEvent>(() => cleaned++);
        EventBus<HandCleanedSpotEvent>.Register(binding);

        // Using the bare left hand confines and hides the cursor and selects the hand's clean
        // splat. Nothing is drawn before the pointer moves.
        Play.Lines("use left", "wait 0.5");
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Same(level.left.handClean, level.muck.clean_splat);
        Assert.Equal(0, Blits(level.muck));
        string output = "";
        // Eight alternating sweeps across the screen at y 540 give 8 or 9 splats and a squeak
        // sound.
        for (int i = 0; i < 8; i++)
            output += Play.Output($"mouse {(i % 2 == 0 ? 200 : 1700)} 540", "wait 0.1");
        Assert.InRange(Blits(level.muck), 8, 9);
        Assert.Contains("[sound] Muck: squeak", output);
        Play.Lines("wait 0.3");
        // The palm follows the pointer to cleaningDistance along the camera ray through it.
        var target = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(level.left.cleaningDistance);
        Assert.True((target - level.left.PalmCentre.transform.position).magnitude < 0.01f);

        Play.Lines("release left", "wait 0.5");
        EventBus<HandCleanedSpotEvent>.Deregister(binding);

        // 105 cleaned-spot events are raised in all. Releasing the hand restores the locked cursor
        // and returns the palm to its rest position.
        Assert.Equal(105, cleaned);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(level.muck.cleaning_mode_on);
        Assert.Equal(0, (level.left.BaseRelativePosition.position - level.left.PalmCentre.transform.position).magnitude, 2);
    }

    [Fact]
    public void RagHangsFromTheHandWhileCleaningAndIsUsedUp()
    {
        var level = Play.Level();
        // Turns 45 degrees and picks the rag up into the right hand.
        Play.Lines("look 1125 0", "wait 0.5", "interact right", "wait 0.5");

        Play.Lines("use right", "mouse 1200 700", "wait 0.3");
        Assert.Same(level.right.clothClean, level.muck.clean_splat);
        // While cleaning, the rag sits at the right hand's position.
        Assert.Equal(level.right.transform.position, level.rag.transform.position);
        Play.Lines("release right", "wait 0.5");

        Assert.False(level.rag);
        Assert.Equal(HandState.Empty, level.right.handState);
    }

    [Fact]
    public void GoopShowsUpToFiveAndEachCleanHidesTheLastShown()
    {
        var player = new GameObject("Player");
        var goop = new GameObject("Goop");
        for (int i = 0; i < 5; i++)
        {
            var child = new GameObject("Goop " + i);
            child.transform.parent = goop.transform;
            child.SetActive(false);
        }
        var gooped = player.AddComponent<BasicGoopOnPlayer>();
        gooped.goop = goop;
        // Six calls with five children light all five; the sixth finds none left.
        for (int i = 0; i < 6; i++) gooped.GetGoopedSon();
        Assert.All(new[] { 0, 1, 2, 3, 4 }, i => Assert.True(goop.transform.GetChild(i).gameObject.activeSelf));

        // One cleaned spot hides only the last child shown, index 4.
        EventBus<HandCleanedSpotEvent>.Raise(new HandCleanedSpotEvent());

        Assert.False(goop.transform.GetChild(4).gameObject.activeSelf);
        Assert.True(goop.transform.GetChild(3).gameObject.activeSelf);
    }
}
