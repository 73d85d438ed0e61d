/*
 * A throwable vial: using it releases it into the world and launches it toward whatever the camera
 * points at. Its first collision after the throw spawns a broken copy, removes the vial and
 * distracts an enemy toward the contact point.
 */
using UnityEngine;

public class VialItem : WorldItem
{
   
    [HideInInspector] public bool yeeting = false;
    public float throwStrength = 5;
    public GameObject brokenVial;

    protected override void Awake() {
        base.Awake();
    }

    public override bool Use(Hand hand)
    {
        if (!base.Use(hand)) return false;
        if (!MoveToWorld(hand)) return false;

        Vector3 endPoint;
        Vector3 farPoint = Camera.main.transform.position + Camera.main.transform.forward * 75;
        // Aims at the first surface within 75 units along the camera's view, or at the far point
        // if nothing is hit; the direction is then taken from the hand toward that point.
        if (Physics.Linecast(Camera.main.transform.position, farPoint, out RaycastHit hit)) {
            endPoint = hit.point;
        } else {
            endPoint = farPoint;
        }
        
        Vector3 dir = (endPoint - hand.transform.position).normalized;
        rigidbodyComponent.AddForce(dir * throwStrength, ForceMode.Impulse);
        // This small off-centre impulse adds spin to the throw.
        rigidbodyComponent.AddForceAtPosition(dir * 2, transform.position + new Vector3(.5f, .3f, 0.1f), ForceMode.Impulse);

        yeeting = true;
        
        return true;
    }

    private void OnCollisionEnter(Collision collision) {
        Debug.Log(gameObject.name + " hit: " + collision.gameObject.name);       
        // isDestroying keeps a second collision before removal from spawning another broken vial.
        if (yeeting && !isDestroying)
        {
            //spawn vial broken prefab version
            Instantiate(brokenVial, gameObject.transform.position,Quaternion.identity);    

            GracefullyDestroy();

            EnemyAI enemy = FindAnyObjectByType<EnemyAI>();
            // Only the enemy returned by FindAnyObjectByType is distracted, and unforced, so a
            // chasing or wandering enemy ignores it.
            enemy?.Distract(collision.contacts[0].point);
        }
    }
}
