/*
 * Checks movement with footsteps and head bob, mouse look and its pitch limit, and picking up,
 * dropping and refusing items. Walking forward stops near z 5.6, and 2250 units of horizontal look
 * is a 90-degree turn.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void MoveWalksAlongFacingWithFootstepsAndBobUntilAWallStopsIt()
    {
        var level = Play.Level();
        var steps = level.player.GetComponent<AudioSource>();

        Play.Lines("move 0 1", "wait 1");
        Assert.True(steps.isPlaying);
        Assert.True(level.movement.headBobTransform.localPosition.y > 0);
        // About a second of walking, plus stopping, ends near z 2 with the height held at 1.
        Play.Lines("move 0 0", "wait 0.5");
        Assert.False(steps.isPlaying);
        var p = level.player.transform.position;
        Assert.InRange(p.z, 1.9f, 2.1f);
        Assert.Equal(1, p.y, 3);

        Play.Lines("move 0 1", "wait 3");
        Assert.InRange(level.player.transform.position.z, 5.5f, 5.7f);
    }

    [Fact]
    public void LookTurnsBodyAndPitchesCameraWithinEightyDegrees()
    {
        var level = Play.Level();

        // -5000 vertically would overshoot, so the camera pitch stops at 80 degrees.
        Play.Lines("look 2250 -5000", "wait 0.5");

        Assert.Equal(90, level.player.transform.eulerAngles.y, 1);
        Assert.Equal(80, Camera.main.transform.localEulerAngles.x, 1);
        // Facing +x after the turn, walking moves the player along x.
        Play.Lines("move 0 1", "wait 0.5");
        Assert.True(level.player.transform.position.x > 0.5f);
    }

    [Fact]
    public void InteractPicksUpTheAimedItemAndAgainDropsIt()
    {
        var level = Play.Level();
        var glow = level.filterItem.GetComponentInChildren<Light>();
        Play.Lines("look 2250 0", "wait 0.5");
        Assert.Same(level.filterItem, level.movement.focusedInteractable);

        Play.Lines("interact right", "wait 0.5");
        Assert.Same(level.right.transform, level.filterItem.transform.parent);
        Assert.Equal(HandState.Occupied, level.right.handState);
        // The item's light is 2 in the hand and 8 once dropped, and the dropped item rests 0.1 to
        // 0.2 above the ground.
        Assert.Equal(2, glow.intensity);

        Play.Lines("interact right", "wait 1");
        Assert.Null(level.filterItem.transform.parent);
        Assert.Equal(HandState.Empty, level.right.handState);
        Assert.InRange(level.filterItem.transform.position.y, 0.1f, 0.2f);
        Assert.Equal(8, glow.intensity);
    }

    [Fact]
    public void NothingIsPickedUpOutOfReachOrOffTheLayer()
    {
        var level = Play.Level();
        // After a step forward, the turn leaves the filter refill out of focus, so interact picks
        // up nothing.
        Play.Lines("move 0 1", "wait 1", "move 0 0", "wait 0.3", "look 2250 0", "wait 0.5");
        Assert.Null(level.movement.focusedInteractable);

        Play.Lines("interact right", "wait 0.5");

        Assert.Equal(HandState.Empty, level.right.handState);
    }

    [Fact]
    public void OccupiedHandOrMovingItemRefusesAnItem()
    {
        var level = Play.Level();
        Play.Lines("look 2250 0", "wait 0.5", "interact right");

        // The refill is still moving to the right hand, so a left-hand interact is refused.
        Assert.False(level.filterItem.Interact(level.movement, level.left));
        Play.Lines("wait 0.5");
        // Once the refill lands, the occupied right hand refuses the key. The key stays in the
        // world and the left hand stays empty.
        Assert.False(level.inventory.ReceiveItem(level.key, level.right));
        Assert.Equal(ItemState.InWorld, level.key.currentState);
        Assert.Equal(HandState.Empty, level.left.handState);
    }
}
