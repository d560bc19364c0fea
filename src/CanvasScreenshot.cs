/*
 * Screenshot overlay that fills two text meshes with a level result and shows its first child at a
 * given world position; Awake must run before Show or Hide.
 */
using UnityEngine;

public class CanvasScreenshot : MonoBehaviour
{
    public TextMesh labelTime;
    public TextMesh labelCrystals;
    
    private Transform content;

    // MONO

    void Awake()
    {
        content = transform.GetChild(0).transform;
    }

    // UI

    public void Show(Vector3 position, int level, int seconds, int best, int crystals)
    {
        labelTime.text = string.Format("{0}s on Level {1}\n(best: {2}s)", seconds, level, best);
        labelCrystals.text = crystals.ToString();

        content.position = position;
        content.gameObject.SetActive(true);
    }

    public void Hide()
    {
        content.gameObject.SetActive(false);
    }
}
