/*
 * Unlocks the cursor on start and loads scene index 1 when OnClick runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    private void Start()
    {
        Cursor.lockState = CursorLockMode.None;
    }

    public void OnClick()
    {
        SceneManager.LoadScene(1);
    }
}
