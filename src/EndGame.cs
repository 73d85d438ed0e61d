/*
 * When an object with a PlayerState enters this trigger, the run ends: the cursor is unlocked and
 * the scene at build index 3 loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
   private void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<PlayerState>())
        {
            Debug.Log("Win");
            Cursor.lockState = CursorLockMode.None;
            SceneManager.LoadScene(3);
            
        }
    }
}
