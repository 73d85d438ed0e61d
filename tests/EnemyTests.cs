/*
 * Drives the enemy through its states with scripted input lines and checks its state, NavMeshAgent
 * speed, voice clip and side effects at each step. The first test goes from wandering to chasing
 * to touching the player. The second goes from chasing to investigating and back to wandering. The
 * third calls Distract directly from each state. Every test runs in the scene that Play.Level
 * loads after seeding Random with 1.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void EnemyWandersChasesOnSightAndSplatsThePlayerOnTouch()
    {
        var level = Play.Level();
        var enemy = level.enemy;
        var agent = enemy.GetComponent<NavMeshAgent>();
        var voice = enemy.GetComponent<AudioSource>();
        Assert.Equal(enemy.normalSpeed, agent.speed);
        // After ten seconds the wander target matches a node in x and z only, so its height may
        // differ from the node's.
        Play.Lines("wait 10");
        Assert.Equal(EnemyAiState.Wandering, enemy.CurrentState);
        Assert.Contains(enemy.wanderNodes, n => n.position.x == enemy.wanderTo.x && n.position.z == enemy.wanderTo.z);
        // The test expects a target 0.9 units away to count as reached within 0.05 s, after which
        // a new node is picked and copied in full.
        enemy.wanderTo = enemy.transform.position + new Vector3(0.9f, 0, 0);
        Play.Lines("wait 0.05");
        Assert.Contains(enemy.wanderNodes, n => n.position.Equals(enemy.wanderTo));

        // Placing the player straight ahead at z 12 puts it in sight, which brings chase speed and
        // the aggro clip.
        level.player.transform.position = new Vector3(0, 1, 12);
        Play.Lines("wait 0.05");
        Assert.Equal(EnemyAiState.Chasing, enemy.CurrentState);
        Assert.Equal(enemy.chaseSpeed, agent.speed);
        Assert.Same(enemy.GetComponent<EnemyAudio>().aggroChaseClip, voice.clip);
        int blits = level.muck.color_targetA.blits + level.muck.color_targetB.blits;

        float integrity = level.filter.CurrentIntegrity;
        // Steps about one 60 Hz frame at a time for at most 300 frames (about 5 s), and stops as
        // soon as integrity changes, which is the touch.
        for (int i = 0; i < 300 && level.filter.CurrentIntegrity == integrity; i++) Play.Lines("wait 0.0167");

        // One touch costs exactly 10 integrity and three color blits. The enemy then backs off to
        // a wander node at normal speed.
        Assert.Equal(integrity - 10, level.filter.CurrentIntegrity);
        Assert.Equal(blits + 3, level.muck.color_targetA.blits + level.muck.color_targetB.blits);
        Assert.Equal(EnemyAiState.Distracted, enemy.CurrentState);
        Assert.Contains(enemy.wanderNodes, n => n.position.Equals(enemy.distractedPos));
        Assert.Equal(enemy.normalSpeed, agent.speed);
        Assert.Same(enemy.GetComponent<EnemyAudio>().passiveAmbleClip, voice.clip);
    }

    [Fact]
    public void LostSightIsInvestigatedThenWanderingResumesOnArrival()
    {
        var level = Play.Level();
        var enemy = level.enemy;
        level.player.transform.position = new Vector3(0, 1, 9);
        Play.Lines("wait 0.05");
        Assert.Equal(EnemyAiState.Chasing, enemy.CurrentState);

        // Moving the player behind the enemy breaks sight, so it investigates the last seen x of
        // -2 at normal speed.
        level.player.transform.position = new Vector3(-2, 1, 0);
        Play.Lines("wait 0.05");
        Assert.Equal(EnemyAiState.Investigating, enemy.CurrentState);
        Assert.Equal(-2, enemy.investigatePos.x);
        Assert.Equal(enemy.normalSpeed, enemy.GetComponent<NavMeshAgent>().speed);

        // The new point is 0.9 units away but 5 units higher, and it still counts as arrival.
        enemy.investigatePos = enemy.transform.position + new Vector3(0.9f, 5, 0);
        Play.Lines("wait 0.05");
        Assert.Equal(EnemyAiState.Wandering, enemy.CurrentState);
    }

    [Fact]
    public void OnlyForcedOrInvestigatingDistractionsRedirect()
    {
        var enemy = Play.Level().enemy;
        var point = new Vector3(-4, 1, 8);

        // Without force, Distract only takes effect while Investigating; Wandering and Chasing are
        // left as they are.
        enemy.Distract(point);
        Assert.Equal(EnemyAiState.Wandering, enemy.CurrentState);
        enemy.CurrentState = EnemyAiState.Chasing;
        enemy.Distract(point);
        Assert.Equal(EnemyAiState.Chasing, enemy.CurrentState);
        enemy.CurrentState = EnemyAiState.Investigating;
        enemy.Distract(point);
        Assert.Equal(EnemyAiState.Distracted, enemy.CurrentState);
        enemy.CurrentState = EnemyAiState.Wandering;
        enemy.Distract(point, true);
        Assert.Equal(EnemyAiState.Distracted, enemy.CurrentState);

        // The distraction wears off within six seconds.
        Play.Lines("wait 6");
        Assert.Equal(EnemyAiState.Wandering, enemy.CurrentState);
    }
}
