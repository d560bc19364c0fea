/*
 * Moves the first child, the lift, through the other children as waypoints inside FixedUpdate. It
 * travels towards the current target at constant speed, snaps onto it when close enough, waits,
 * then asks SetNextTarget for the next waypoint, either back and forth or in a loop depending on
 * controlType. Reset puts the lift on the first waypoint and clears the target, which halts it
 * until StartMotion runs: at once when autoStart is set, after startDelay, or through Activate.
 */
using System.Collections;
using UnityEngine;

public class LiftController : ActivatableObject
{
#region fields

    public LiftControlType controlType;
    public float startDelay;
    public float waitTimeStart;
    public float waitTimeEnd;
    public float waitTimeBetween;

    public bool autoStart = true;
    /// <summary>
    /// Per-axis position tolerance, and angle tolerance in degrees, for deciding that a waypoint
    /// has been reached.
    /// </summary>
    public float accuracy = 0.01f;
    public float accuracyRot = 0.05f;
    public float posChangeSpeed = 1f;
    public float rotChangeSpeed = 1f;

    private Transform[] targets;
    /// <summary>
    /// Null while stopped; FixedUpdate does nothing until SetNextTarget assigns it.
    /// </summary>
    private Transform target;

    private Transform liftTransform;
    /// <summary>
    /// Constant velocity towards the target: the leg's direction times posChangeSpeed.
    /// </summary>
    private Vector3 posChangeVel;
    /// <summary>
    /// Squared start-to-target distance; a value above zero marks a moving leg, and it also turns
    /// travel progress into a rotation fraction.
    /// </summary>
    private float posChangeMagnitude;

    private Quaternion startingRot;
    /// <summary>
    /// Squared difference of Euler angles, used only to tell whether the leg needs any rotation.
    /// </summary>
    private float rotChangeMagnitude;
    /// <summary>
    /// Lerp fraction accumulated on legs that rotate without moving.
    /// </summary>
    private float rotation;

    private Coroutine coroutineStart;

    private int targetIndex;
    private bool forward;
    /// <summary>
    /// Set on arrival; while it is true the lift waits instead of moving.
    /// </summary>
    private bool targetReached;

    private float waitDuration;
    private float waitTime;

#endregion

#region methods

    private void Awake()
    {
        // first child is the lift transform, rest are targets
        this.targets = new Transform[transform.childCount - 1];

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform childTransform = transform.GetChild(i);
            if (i == 0)
            {
                this.liftTransform = childTransform;
            }
            else
            {
                this.targets[i - 1] = childTransform;
            }
        }
    }

    private void Start()
    {
        this.Reset();
    }

    private void FixedUpdate()
    {
        if (this.target != null)
        {
            if (this.targetReached)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so waits are counted in
                // physics steps.
                if (this.waitTime < this.waitDuration)
                {
                    this.waitTime += Time.deltaTime;
                }
                else
                {
                    this.SetNextTarget();
                }
            }
            else
            {
                bool doPosChange = this.posChangeMagnitude > 0;
                bool doRotChange = this.rotChangeMagnitude > 0;

                // A moving leg ends when all three axes are within accuracy, and a turning leg
                // ends when the angle is within accuracyRot. On a leg that does both, either test
                // ends it, and the snap below sets both position and rotation.
                if ((doPosChange && (
                    (Mathf.Abs(this.liftTransform.position.x - this.target.position.x) < this.accuracy) &&
                    (Mathf.Abs(this.liftTransform.position.y - this.target.position.y) < this.accuracy) &&
                    (Mathf.Abs(this.liftTransform.position.z - this.target.position.z) < this.accuracy)
                    )) || (
                    doRotChange && (Quaternion.Angle(this.liftTransform.rotation, this.target.rotation) < this.accuracyRot)
                    ))
                {
                    if (doPosChange)
                    {
                        this.liftTransform.position = this.target.position;
                    }
                    if (doRotChange)
                    {
                        this.liftTransform.rotation = this.target.rotation;
                    }
                    // The wait depends on where the lift stopped: waitTimeStart at the first
                    // waypoint, waitTimeEnd at the last and waitTimeBetween elsewhere; in Loop
                    // mode, coming back to index 0 also uses waitTimeStart.
                    if (this.targetIndex == 0)
                    {
                        this.waitDuration = this.waitTimeStart;
                    }
                    else if (this.targetIndex == this.targets.Length - 1)
                    {
                        this.waitDuration = this.waitTimeEnd;
                    }
                    else
                    {
                        this.waitDuration = this.waitTimeBetween;
                    }
                    this.waitTime = 0f;
                    this.targetReached = true;
                }
                else
                {
                    if (doPosChange)
                    {
                        this.liftTransform.position += this.posChangeVel * Time.deltaTime;
                    }
                    if (doRotChange)
                    {
                        float t;
                        if (doPosChange)
                        {
                            // On a leg that also moves, rotation follows the distance covered.
                            // Halfway there, the remaining squared distance is a quarter of the
                            // total, so t = 1 - 0.25 = 0.75.
                            t = 1f - Vector3.SqrMagnitude(this.target.position - this.liftTransform.position) / this.posChangeMagnitude;
                        }
                        else
                        {
                            // A turn without movement advances t by rotChangeSpeed per second, so
                            // it reaches 1 after 1 / rotChangeSpeed seconds; Quaternion.Lerp
                            // clamps anything above 1.
                            this.rotation += this.rotChangeSpeed * Time.deltaTime;
                            t = this.rotation;
                        }
                        this.liftTransform.rotation = Quaternion.Lerp(this.startingRot, this.target.rotation, t);
                    }
                }
            }
        }
    }

    public void Reset()
    {
        this.liftTransform.position = this.targets[0].position;
        this.liftTransform.eulerAngles = this.targets[0].eulerAngles;

        this.target = null;

        if (this.autoStart)
        {
            this.StartMotion();
        }
    }

    private void StartMotion()
    {
        if (this.startDelay > 0)
        {
            if (coroutineStart != null)
            {
                // Cancels a start delay that is already pending, so repeated calls leave only one
                // DelayedStart running.
                StopCoroutine(coroutineStart);
            }
            this.coroutineStart = StartCoroutine(this.DelayedStart());
        }
        else
        {
            SetFirstTarget();
        }
    }

    private void SetFirstTarget()
    {
        // Index 0 is where Reset placed the lift, so SetNextTarget makes the first leg head for
        // waypoint 1, or stay at 0 when there is only one waypoint.
        this.targetIndex = 0;
        this.forward = true;
        this.SetNextTarget();
    }

    private IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(this.startDelay);

        this.SetFirstTarget();

        this.coroutineStart = null;
    }

    private void SetNextTarget()
    {
        // With three waypoints, the order after starting at 0 is 1, 2, 1, 0, 1, 2 and so on.
        if (controlType == LiftControlType.BackAndForth)
        {
            if (this.forward)
            {
                if (this.targetIndex < this.targets.Length - 1)
                {
                    this.targetIndex++;
                }
                else
                {
                    // At the last index the direction flips and the lift heads back one step, so
                    // the end point is not visited twice in a row. A single target stays at 0.
                    this.targetIndex = Mathf.Max(this.targetIndex - 1, 0);
                    this.forward = false;
                }
            }
            else if (!this.forward)
            {
                if (this.targetIndex > 0)
                {
                    this.targetIndex--;
                }
                else
                {
                    this.targetIndex = Mathf.Min(this.targetIndex + 1, this.targets.Length - 1);
                    this.forward = true;
                }
            }
        }
        else if (this.controlType == LiftControlType.Loop)
        {
            // Loop mode wraps from the last waypoint straight back to 0, for example 1, 2, 0, 1
            // with three waypoints.
            if (this.targetIndex < this.targets.Length - 1)
            {
                this.targetIndex++;
            }
            else
            {
                this.targetIndex = 0;
            }
        }

        this.targetReached = false;

        this.target = this.targets[this.targetIndex];

        // Leg values are taken from the lift's current pose, so the speed stays posChangeSpeed per
        // second whatever the leg's length.
        Vector3 diff = this.target.position - this.liftTransform.position;
        this.posChangeVel = diff.normalized * this.posChangeSpeed;
        this.posChangeMagnitude = diff.sqrMagnitude;
        this.rotChangeMagnitude = (this.target.eulerAngles - this.liftTransform.eulerAngles).sqrMagnitude;
        // startingRot anchors the rotation lerp for the whole leg.
        this.startingRot = this.liftTransform.rotation;
        this.rotation = 0f;
    }

    public override void Activate()
    {
        // Restarts the waypoint sequence from index 0 at the lift's current pose, with startDelay
        // applied.
        this.StartMotion();
    }

#endregion
}
