/*
 * Opens its assigned door when used while the holder is focused on that door; a failed base use or
 * any other focus returns false.
 */
using UnityEngine;

public class KeyItem : WorldItem
{
    public Door unlocksDoor;
    

    protected override void Awake() {
        base.Awake();
        if (unlocksDoor == null) Debug.LogWarning("No door assigned to key " + gameObject.name);
    }

    public override bool Use(Hand hand) {
       if (!base.Use(hand)) return false;
       // Compares references: the focused interactable must be this exact Door instance.
       if (hand.GetOwner().focusedInteractable != unlocksDoor) {
            Debug.Log("Key not used on correct door");
            return false;
       }
        else
        {
            Debug.Log("Key used on correct door!");
            unlocksDoor.Open();
            return true;
        }
    }
}
