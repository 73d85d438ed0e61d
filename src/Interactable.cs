/*
 * Base for objects the player can interact with; both hooks report success unless a subclass
 * overrides them.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour {
  public virtual bool Interact(PlayerMovement instigator, Hand target) {
    return true;
  }

  public virtual bool StopInteract() {
    return true;
  }
}
