using System.Collections;
using UnityEngine;

public class Door : Interactable {
  public Transform doorParent;

  private bool opening;

  public void Open() {
    // The flag is never reset, so the door only ever opens once.
    if (opening) return;     
    opening = true;    
    StartCoroutine(AnimateOpening());
  }

  private IEnumerator AnimateOpening() {
  
    // The start angles are read once, so every frame lerps from the same origin toward +90 degrees
    // of yaw over 0.5 seconds, and the door lands on +90 at the end.
    Vector3 initialEulerAngles = doorParent.eulerAngles;
    for (float t = 0; t < 0.5f; t += Time.deltaTime) {
      float a = t / 0.5f;
      float newY = Mathf.LerpAngle(initialEulerAngles.y, initialEulerAngles.y + 90, a);
      doorParent.eulerAngles = new Vector3(initialEulerAngles.x, newY, initialEulerAngles.z);
      yield return null;
    }
    doorParent.eulerAngles = new Vector3(initialEulerAngles.x, initialEulerAngles.y + 90, initialEulerAngles.z);
  }
}
