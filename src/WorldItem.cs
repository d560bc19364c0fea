/*
 * A selectable level tile in a world. Initialize stores its controller and position and sets its
 * label, crystal icons and glow. A left click passes the stored index back to
 * WorldController.SelectLevel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldItem : MonoBehaviour, IPointerClickHandler
{
    public TextMesh label;
    public GameObject glow;
    public GameObject[] crystals;
    public Color colorLabel = Color.white;
    private WorldController worldController;
    private int index;

    public void Initialize(WorldController worldController, int index, int crystals, bool active)
    {
        this.worldController = worldController;
        this.index = index;

        // The label numbers from one across worlds and pads to two digits: base index 10 and index
        // 2 give 13.
        label.text = (this.worldController.GetBaseIndex() + index + 1).ToString("D2");
        label.color = colorLabel;

        for (int i = 0; i < this.crystals.Length; i++) {
            this.crystals[i].SetActive(i < crystals); }

        SetActive(active);
    }

    public void SetActive(bool active) {
        glow.SetActive(active); }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) { return; }

        worldController.SelectLevel(index);
    }
}
