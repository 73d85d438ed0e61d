/*
 * Throws and drops the vial picked up from behind the player. Marker is added to the broken-vial
 * object so FindAnyObjectByType can show that the break happened.
 */
using UnityEngine;
using Xunit;

public class ThrowTests
{
    class Marker : MonoBehaviour { }

    static Level VialInRightHand()
    {
        var level = Play.Level();
        // 4500 units turn 180 degrees to the vial, and another 4500 turn back.
        Play.Lines("look 4500 0", "wait 0.5", "interact right", "wait 0.5", "look 4500 0", "wait 0.5");
        return level;
    }

    [Fact]
    public void ThrownVialBreaksAndSendsAnInvestigatingEnemyToTheImpact()
    {
        var level = VialInRightHand();
        level.vial.brokenVial.AddComponent<Marker>();
        // The enemy is set to Investigating first, because an unforced distraction is only taken
        // up in that state.
        level.enemy.CurrentState = EnemyAiState.Investigating;
        level.enemy.investigatePos = new Vector3(-3, 1, 18);

        Play.Lines("use right", "wait 0.2");
        Assert.True(level.vial.transform.position.z > 1);
        Play.Lines("wait 1");

        Assert.False(level.vial);
        Assert.NotNull(Object.FindAnyObjectByType<Marker>());
        Assert.Equal(EnemyAiState.Distracted, level.enemy.CurrentState);
        // The impact sends the enemy to a point between z 2 and 6.
        Assert.InRange(level.enemy.distractedPos.z, 2, 6);
    }

    [Fact]
    public void DroppedVialDoesNotBreak()
    {
        var level = VialInRightHand();

        // Dropping with interact lets the vial fall to the ground intact.
        Play.Lines("interact right", "wait 2");

        Assert.True(level.vial);
        Assert.InRange(level.vial.transform.position.y, 0.1f, 0.11f);
    }

    [Fact]
    public void ThrownVialPopsAPimple()
    {
        var level = VialInRightHand();
        // Standing beside the pimple so the throw hits it.
        level.player.transform.position = new Vector3(-2, 1, 1.3f);

        Play.Lines("wait 0.1", "use right", "wait 0.5");

        Assert.False(level.pimple);
    }
}
