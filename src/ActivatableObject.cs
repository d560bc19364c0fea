using UnityEngine;

/// <summary>
/// Base for objects an activator switches on.
/// </summary>
public abstract class ActivatableObject : MonoBehaviour
{
    /// <summary>
    /// Activates this instance.
    /// </summary>
    public abstract void Activate();
}
