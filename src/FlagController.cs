/*
 * Raises the cloth in a coroutine started by Animate, lerping its local Y from heightFrom to
 * heightTo over duration seconds while keeping its X and Z.
 */
using System.Collections;
using UnityEngine;

public class FlagController : MonoBehaviour
{
    public Transform cloth;
    public float heightFrom = 0.75f;
    public float heightTo = 2.25f;
    public float duration = 1f;

    public void Animate()
    {
        StartCoroutine(this.PullFlag());
    }

    private IEnumerator PullFlag()
    {
        Vector3 position = this.cloth.localPosition;
        // With a duration of zero or less, the loop body never runs and the cloth stays where it
        // is.
        for (float t = 0f; t < this.duration; t += Time.deltaTime)
        {
            position.y = Mathf.Lerp(this.heightFrom, this.heightTo, t / this.duration);
            this.cloth.localPosition = position;
            yield return new WaitForEndOfFrame();
        }
    }
}
