/*
 * While enabled, listens on the event bus for a depleted filter, then disables the owner's input
 * and plays its death animation. DeathAnimationEnded frees the cursor and loads scene index 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerState : MonoBehaviour
{
    private EventBinding<FilterDepletedEvent> filterDepletedEvent;
    public PlayerMovement Owner;

    private void OnEnable()
    {
        // A new binding is made on each enable, and OnDisable deregisters that same instance.
        filterDepletedEvent = new EventBinding<FilterDepletedEvent>(OnFilterDepleted);
        EventBus<FilterDepletedEvent>.Register(filterDepletedEvent);
    }

    private void OnDisable()
    {
        EventBus<FilterDepletedEvent>.Deregister(filterDepletedEvent);
    }

    private void OnFilterDepleted()
    {
        TransitionToDead();
    }

    public void DeathAnimationEnded()
    {
        Cursor.lockState = CursorLockMode.None;
        SceneManager.LoadScene(2);
    }

    void TransitionToDead()
    {
        Owner.movementInput.Disable();
        Owner.aimingInput.Disable();
        Owner.animator.Play("PlayerDeath");
    }
}
