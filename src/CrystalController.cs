/*
 * Animates a collectible with DOTween. Start calls Spawn, which grows the object and its glow from
 * zero and starts an endless bob and spin; Pickup shrinks both back to zero and then hides the
 * glow. Each sequence is built on first use with auto-kill off and restarted on later calls, which
 * is why OnDestroy has to kill them.
 */
using DG.Tweening;
using UnityEngine;

public class CrystalController : MonoBehaviour
{
    private static readonly float maxGlowSize = 2f;
    private static readonly float minGlowSize = 0f;

    private static readonly float maxSize = 0.75f;
    private static readonly float minSize = 0f;

    public Transform glow;

    private MeshCollider meshCollider;
    private ParticleSystem particleFireFlies;

    private Sequence sequenceIdle;
    private Sequence sequenceSpawn;
    private Sequence sequencePickup;

    private void Awake()
    {
        // Only the first MeshCollider and ParticleSystem found in the children are used, and every
        // tween moves that collider's transform.
        this.meshCollider = base.GetComponentInChildren<MeshCollider>();
        this.particleFireFlies = base.GetComponentInChildren<ParticleSystem>();
    }

    private void Start()
    {
        this.Spawn();
    }

    private void OnDestroy()
    {
        if (this.sequenceIdle != null)
        {
            // Kill(false) stops a sequence without jumping to its end; sequences with auto-kill
            // off stay alive until killed.
            this.sequenceIdle.Kill(false);
        }
        if (this.sequenceSpawn != null)
        {
            this.sequenceSpawn.Kill(false);
        }
        if (this.sequencePickup != null)
        {
            this.sequencePickup.Kill(false);
        }
    }

    public void Pickup()
    {
        // The collider is turned off first, so nothing can touch the crystal again while it
        // shrinks.
        this.meshCollider.enabled = false;
        if (this.sequenceIdle != null)
        {
            this.sequenceIdle.Pause();
        }
        // Passing true also stops particle systems on child objects.
        this.particleFireFlies.Stop(true);
        if (this.sequencePickup == null)
        {
            this.sequencePickup = DOTween.Sequence();
            this.sequencePickup.Append(this.meshCollider.transform.DOScale(CrystalController.minSize, 1f).SetEase(Ease.OutQuad));
            this.sequencePickup.Insert(0f, this.glow.DOScale(CrystalController.minGlowSize, 1f).SetEase(Ease.OutQuad));
            this.sequencePickup.SetAutoKill(false);
            // The glow is deactivated only after the 1-second shrink completes; Spawn turns it
            // back on.
            this.sequencePickup.OnComplete(() =>
            {
                this.glow.gameObject.SetActive(false);
            });
        }
        else
        {
            this.sequencePickup.Restart(true);
        }
    }

    public void Spawn()
    {
        this.meshCollider.enabled = true;
        // Resetting to zero scale at 0.1 above the parent means a respawn starts from the same
        // pose as the first spawn.
        this.meshCollider.transform.localScale = Vector3.zero;
        this.meshCollider.transform.localPosition = Vector3.up * 0.1f;

        this.glow.localScale = Vector3.one * CrystalController.minGlowSize;

        this.glow.gameObject.SetActive(true);
        this.particleFireFlies.Play(true);
        if (this.sequenceSpawn == null)
        {
            this.sequenceSpawn = DOTween.Sequence();
            this.sequenceSpawn.Append(this.meshCollider.transform.DOScale(CrystalController.maxSize, 1f).SetEase(Ease.InQuad));
            this.sequenceSpawn.Insert(0f, this.glow.DOScale(CrystalController.maxGlowSize, 1f).SetEase(Ease.InQuad));
            this.sequenceSpawn.SetAutoKill(false);
        }
        else
        {
            this.sequenceSpawn.Restart(true);
        }
        if (this.sequenceIdle == null)
        {
            this.sequenceIdle = DOTween.Sequence();
            this.sequenceIdle.Append(this.meshCollider.transform.DOLocalMoveY(-0.1f, 1f).SetEase(Ease.InOutQuad));
            this.sequenceIdle.Append(this.meshCollider.transform.DOLocalMoveY(0.1f, 1f).SetEase(Ease.InOutQuad));
            // Inserted at time 0, the 2-second spin runs alongside the two 1-second moves, so each
            // loop is one full down-up bob plus one 360° turn; SetLoops(-1) repeats it forever.
            this.sequenceIdle.Insert(0f, this.meshCollider.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            this.sequenceIdle.SetLoops(-1);
        }
        else
        {
            // Restart also resumes an idle sequence that Pickup paused.
            this.sequenceIdle.Restart(true);
        }
    }
}
