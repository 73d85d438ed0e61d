/*
 * Frees the cursor when the scene starts and loads the scene at build index 0 on click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClickThroughMenu : MonoBehaviour
{
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;       
    }

   public void OnClick() {
        SceneManager.LoadScene(0);
    }
}
