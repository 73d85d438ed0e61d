/*
 * Checks consumable items end to end: a filter refill used from the right hand, and a key either
 * carried to its door or used from the start position.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
    [Fact]
    public void UsingFilterRefillRestoresIntegrityThenUsesItUp()
    {
        var level = Play.Level();
        level.filter.DealFilterDamage(30);
        Play.Lines("look 2250 0", "wait 0.5", "interact right", "wait 0.5");

        Play.Lines("use right", "release right");
        Assert.Equal(100, level.filter.CurrentIntegrity);
        Assert.Equal(21, Play.Lit(level));
        Play.Lines("wait 0.3");
        // Unity's bool conversion is false for a destroyed object, so the refill still exists
        // after 0.3 s and is gone by 0.9 s.
        Assert.True(level.filterItem);
        Play.Lines("wait 0.6");

        Assert.False(level.filterItem);
        Assert.Equal(HandState.Empty, level.right.handState);
    }

    static Level KeyInLeftHandFacingDoor()
    {
        var level = Play.Level();
        // Turns 90 degrees to the left, takes the key into the left hand, then turns back to face
        // the door.
        Play.Lines("look -2250 0", "wait 0.5", "interact left", "wait 0.5", "look 2250 0", "wait 0.5");
        return level;
    }

    [Fact]
    public void KeyOpensItsDoorAndThePlayerWalksThrough()
    {
        var level = KeyInLeftHandFacingDoor();
        // Walking stops at z 5.5 to 5.7, in front of the closed door.
        Play.Lines("move 0 1", "wait 3", "move 0 0");
        Assert.InRange(level.player.transform.position.z, 5.5f, 5.7f);

        Play.Lines("use left", "release left", "wait 1");
        Assert.InRange(level.door.doorParent.eulerAngles.y, 85, 90);
        Assert.False(level.key);

        Play.Lines("move 0 1", "wait 2");
        Assert.True(level.player.transform.position.z > 7);
    }

    [Fact]
    public void KeyAimedElsewhereIsKept()
    {
        var level = KeyInLeftHandFacingDoor();

        // Used from the start position, the key prints this message and stays in the left hand,
        // and the door stays shut.
        Assert.Contains("Key not used on correct door", Play.Output("use left", "release left", "wait 1"));

        Assert.Equal(0, level.door.doorParent.eulerAngles.y, 3);
        Assert.Same(level.left.transform, level.key.transform.parent);
    }
}
