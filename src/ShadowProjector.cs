/*
 * Places a blob shadow under shadowCaster. A downward raycast positions it and tilts it to the
 * ground, and its scale shrinks as the caster rises. Height and size are each computed once at
 * Start or every frame, according to their ShadowUpdateMode.
 */
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
    private static readonly float maxDistance = 10f;

    public ShadowUpdateMode heightUpdate;
    public ShadowUpdateMode sizeUpdate;

    /// <summary>
    /// Read into layerMask once, at Start, so later changes to it have no effect.
    /// </summary>
    public LayerMask groundLayer = ~0;
    public float defaultHeight = 0.5f;
    public float defaultSize = 0.5f;
    public float heightOffset = 0.01f;

    public Transform shadowCaster;

    private MeshRenderer shadowRenderer;

    private RaycastHit groundHit;

    private Vector3 height;
    private Vector3 size;

    private int layerMask;

    private void Awake()
    {
        this.shadowRenderer = GetComponentInChildren<MeshRenderer>();
    }

    private void Start()
    {
        this.groundHit = new RaycastHit();
        this.height = Vector3.zero;
        this.size = new Vector3(this.defaultSize, this.defaultSize, this.defaultSize);

        this.layerMask = this.groundLayer.value;

        if (this.heightUpdate == ShadowUpdateMode.Once)
        {
            this.CalculateHeight();
        }

        if (this.sizeUpdate == ShadowUpdateMode.Once)
        {
            this.CalculateSize();
        }
    }

    private void Update()
    {
        if (this.heightUpdate == ShadowUpdateMode.Continuous)
        {
            this.CalculateHeight();
        }

        if (this.sizeUpdate == ShadowUpdateMode.Continuous)
        {
            this.CalculateSize();
        }
    }

    private void CalculateHeight()
    {
        if (Physics.Raycast(this.shadowCaster.position, Vector3.down, out this.groundHit, ShadowProjector.maxDistance, this.layerMask))
        {
            this.height = this.groundHit.point;
            this.height.y += this.heightOffset;

            transform.position = this.height;
            transform.up = this.groundHit.normal;

            this.shadowRenderer.enabled = true;
        }
        else
        {
            // With no ground within 10 units on the mask the shadow is hidden, and the last hit
            // height is kept for sizing.
            this.shadowRenderer.enabled = false;
        }
    }

    private void CalculateSize()
    {
        float coefX = this.defaultSize * this.shadowCaster.localScale.x;

        // Ratio of the reference height to the caster's height. With ground at 0, height.y is
        // 0.01, so with defaultHeight 0.5 a caster at y 1.02 gives 0.51 / 1.02 = 0.5.
        float coefY = (this.height.y + this.defaultHeight) / this.shadowCaster.position.y;

        // Continuing the example, defaultSize 0.5 and caster scale 1 give 0.5, times 0.5 is 0.25;
        // the result is clamped to the range 0 to 1.
        float finalScale = Mathf.Clamp01(coefX * coefY);
        this.size.x = finalScale;
        this.size.y = finalScale;
        this.size.z = finalScale;

        transform.localScale = this.size;
    }
}
