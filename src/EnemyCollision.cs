/*
 * Reacts to trigger entries by checking the entering object for a PlayerState.
 */
using UnityEngine;

public class EnemyCollision : MonoBehaviour
{
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<PlayerState>()) {
            
        }
    }
}
