using System.Collections;
using UnityEngine;

/// <summary>
/// Class that controls an activator behavior.
/// </summary>
public class ActivatorController : MonoBehaviour
{
    /// <summary>
    /// Pressing the activator calls Activate on each of these once; Reset does not undo them.
    /// </summary>
    public ActivatableObject[] activatableObjects; //Objects that the activator is controlling        

    /// <summary>
    /// Local y of the mesh before and after pressing; the press sinks it by 0.075.
    /// </summary>
    private readonly float posStart = -0.475f;
    private readonly float posEnd = -0.55f;

    private Transform meshTransform;
    private BoxCollider boxCollider;
    private Coroutine coroutineActivate;

    private void Awake()
    {
        meshTransform = transform.GetChild(0);
        boxCollider = GetComponent<BoxCollider>();            
    }

    /// <summary>
    /// Activates this instance.
    /// </summary>
    public void Activate()
    {
        // The collider is disabled so the ball cannot trigger the activator again until Reset.
        boxCollider.enabled = false;
        coroutineActivate = StartCoroutine(Animate());

        if (activatableObjects == null || activatableObjects.Length == 0)
            return;

        for (int i = 0; i < activatableObjects.Length; ++i)
        {
            activatableObjects[i].Activate();
        }
    }

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        // Stops a running press animation so it cannot overwrite the raised position set below.
        if (coroutineActivate != null)
            StopCoroutine(coroutineActivate);

        meshTransform.localPosition = new Vector3(0, posStart, 0);
        boxCollider.enabled = true;
    }

    /// <summary>
    /// Animates the change of the activator mesh position.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Animate()
    {
        Vector3 pos = meshTransform.localPosition;
        float t = 0f;

        // Lerps over about one second of frame time, then snaps to the end in case the last step
        // stopped short.
        while (t <= 1f)
        {
            pos.y = Mathf.Lerp(posStart, posEnd, t);
            meshTransform.localPosition = pos;

            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;
        }

        pos.y = posEnd;
        meshTransform.localPosition = pos;

        coroutineActivate = null;
    }

}
