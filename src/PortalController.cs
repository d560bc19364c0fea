/*
 * Teleports a rigidbody to destination, keeping its height above the portal and its vertical
 * speed, and turns its horizontal speed along destination.forward.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    public Transform destination;
    public bool isBlue;

    public void Transfer(Rigidbody body)
    {
        float height = body.position.y - transform.position.y;
        Vector3 newPosition = destination.position;
        newPosition.y += height;
        body.position = newPosition;

        Vector3 newVelocity = body.velocity;
        newVelocity.y = 0f;
        // Example: velocity (3, 2, 4) has horizontal speed 5, so with a level destination.forward
        // the body leaves along it at 5, with y still 2.
        float magnitude = newVelocity.magnitude;
        newVelocity = destination.forward * magnitude;
        newVelocity.y = body.velocity.y;
        body.velocity = newVelocity;
    }
}
