/*
 * Drives a NavMesh enemy through four states each frame: Wandering between random nodes, Chasing
 * the player while it can see them, Investigating the last seen position after losing sight, and
 * Distracted toward a given point. Sight is one raycast toward the player that counts only when
 * the first collider hit is the player object. Each state change goes through a helper that sets
 * agent speed, destination and the EnemyAudio clip. Touching the player splats muck, damages the
 * filter and sends the enemy to a random wander node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{
    
    public GameObject player;
    NavMeshAgent agent;
    
    public List<Transform> wanderNodes;
    public Vector3 wanderTo;
    public Vector3 investigatePos;
    public Vector3 distractedPos;

    public float chaseSpeed;
    public float normalSpeed;
    public MuckManager playerMuckManager;
    public MukSplat mukSplat;
    public EnemyAudio enemyAudio;
    

    
    public EnemyAiState CurrentState = EnemyAiState.Wandering;
    public float skipRaycastDistance = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
       
        agent = GetComponent<NavMeshAgent>();
        enemyAudio = GetComponent<EnemyAudio>();
        enemyAudio.SetClip(CurrentState);
        

        ChooseWanderNode();
        agent.speed = normalSpeed;
    }

    // Update is called once per frame
    void Update()
    {
       

        if (CurrentState == EnemyAiState.Wandering) {
            
            // The range is infinite, so distance never matters; any collider between the two
            // blocks sight because only the first hit is checked.
            if(Physics.Raycast(transform.position, (player.transform.position - transform.position).normalized, out RaycastHit hit, Mathf.Infinity)) {

                if (hit.collider.gameObject == player) {
                    StartChasing();
                    return;
                }
               
            }
            // The agent halts near its node rather than on it, so within 1 unit counts as arrived.
            if ((new Vector3(wanderTo.x, 0, wanderTo.z) - new Vector3(transform.position.x, 0, transform.position.z)).magnitude < 1.0f) {

                ChooseWanderNode();

            }
        } else if (CurrentState == EnemyAiState.Chasing) {
            bool stopChasing = true;
           // The destination is updated to the player's current position on every frame with
           // sight, and a single frame without sight drops to Investigating.
           if (Physics.Raycast(transform.position, (player.transform.position - transform.position).normalized, out RaycastHit hit, Mathf.Infinity)) {
                if (hit.collider.gameObject == player) {
                    stopChasing = false;
                    agent.destination = player.transform.position;
                }

                
            }
            if (stopChasing) {
                StopChasing();
            }
        
        
        } else if (CurrentState == EnemyAiState.Investigating) {
            if (Physics.Raycast(transform.position, (player.transform.position - transform.position).normalized, out RaycastHit hit, Mathf.Infinity)) {

                if (hit.collider.gameObject == player) {
                    StartChasing();
                    return;
                }

            }
            // Distance is measured on the XZ plane only, so height at the target cannot stop
            // arrival; within 1 unit the enemy goes back to wandering.
            if ((new Vector3(investigatePos.x, 0, investigatePos.z) - new Vector3(transform.position.x, 0, transform.position.z)).magnitude < 1.0f) {
                CurrentState = EnemyAiState.Wandering;
                ChooseWanderNode();
            }
        } else if (CurrentState == EnemyAiState.Distracted) {
            if ((new Vector3(distractedPos.x, 0, distractedPos.z) - new Vector3(transform.position.x, 0, transform.position.z)).magnitude < 1.0f) {
                CurrentState = EnemyAiState.Wandering;
                ChooseWanderNode();
            }
        }
    }



    void StartChasing() {
        agent.speed = chaseSpeed;
        CurrentState = EnemyAiState.Chasing;
        enemyAudio.SetClip(CurrentState);
    }

    void StopChasing() {
       
        CurrentState = EnemyAiState.Investigating;
        enemyAudio.SetClip(CurrentState);
        // Captured when sight is lost, so the enemy heads to where the player was, not where they
        // go afterwards.
        investigatePos = player.transform.position;
        agent.destination = investigatePos;
        agent.speed = normalSpeed;
        
    }

    void ChooseWanderNode() {
        
        // The int overload of Random.Range excludes its upper bound, so any node can be picked;
        // wanderNodes must not be empty.
        wanderTo = wanderNodes[Random.Range(0, wanderNodes.Count)].position;
        agent.destination = wanderTo;
        
    }

    public void Distract(Vector3 distract_to, bool forceDistract = false) {
        // Unforced, a distraction is ignored while Chasing and takes effect only from
        // Investigating; forced, it applies in every state.
        if (CurrentState == EnemyAiState.Chasing && !forceDistract) {
            return;
        }
        if (CurrentState == EnemyAiState.Investigating | forceDistract) {
            CurrentState = EnemyAiState.Distracted;
            enemyAudio.SetClip(CurrentState);
            distractedPos = distract_to;
            agent.destination = distractedPos;
            agent.speed = normalSpeed;
        }
    }

 
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<PlayerState>()) {
            
            // Three splats are applied per contact.
            playerMuckManager.ApplySplat(mukSplat);
            playerMuckManager.ApplySplat(mukSplat);
            playerMuckManager.ApplySplat(mukSplat);
            player.GetComponent<FilterComponent>().DealFilterDamage(10);

            // Distracted never checks sight, so after this the enemy ignores the player until it
            // reaches the chosen node.
            Distract(wanderNodes[Random.Range(0, wanderNodes.Count)].position, true);

        }
    }
}
