/*
 * Applies the zone's force vector to a body as one instant impulse.
 */
using UnityEngine;

public class ZoneController : MonoBehaviour
{
    public ZoneType type;
    public Vector3 force;

    public void ApplyForce(Rigidbody body)
    {
        body.AddForce(this.force, ForceMode.Impulse);
    }
}
