using System;
using System.Collections;
using Lean;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Class that controls the ball behavior.
/// </summary>
public class BallController : MonoBehaviour
{        
    public LayerMask groundLayer = -1; //Layers to use with the ground raycast 
    public string axisHorizontal = "Horizontal"; //Input axis to use for direction in the horizontal axis    
    public string axisVertical = "Vertical"; //Input axis to use for direction in the vertical axis
    public string axisJump = "Jump"; //Input axis to use for jumping
    public float torque = 200f; //The enforced torque to use on grounded state 
    public float inAirVelocity = 50f; //The enforced velocity to use on inAir state   
    public float maxAngularVelocity = 7.5f; //Max angular velocity
    public float jumpForce = 1f; //Force to use on jump
    /// <summary>
    /// Height below which a fall starts (sound, event, desaturation); it should lie above
    /// fallLimit, where the ball respawns.
    /// </summary>
    public float fallingLimit; 
    public float fallLimit = -10; //Limit on vertical position that the ball cant surpass.    
    public float landingImpulseLimit = 2f; //Limit on the impulse magnitude required to be affected when landing on a platform
    public float rollInterval = .25f; //Interval time between calls to the roll audio
    public float radius = .6f; //Radious of the ball. Used to detect ground contact.
    public float breakingFactor = .95f; //Breaking factor to use when no user input for movement is detected.
    public bool controllable = true; //Allow or not to control the ball.
    public bool useTouch;
    
    //Audio clips to use by the controller
    public AudioSource audioSourceSfx;
    public AudioSource audioSourceRoll;
    public AudioClip audioPickup;
    public AudioClip audioJump;
    public AudioClip audioLand;
    public AudioClip audioCollide;
    public AudioClip audioDisappear;
    public AudioClip audioFall;
    public AudioClip audioFinish;
    public AudioClip audioRewind;
    public AudioClip audioActivator;
    public AudioClip audioZoneJump;
    public AudioClip audioZoneBoost;
    public AudioClip audioPortal;
    
    //Prefabs of effects 
    public GameObject prefabSparks;
    public GameObject prefabImpact;
    public GameObject prefabCollision;
    public GameObject prefabJump;
    public GameObject prefabDisappear;
    public GameObject prefabTeleportBlue;
    public GameObject prefabTeleportYellow;

    private Rigidbody body; //The rigidbody attached to the ball
    private SphereCollider sphere; //The sphere collider attached to the ball
    private Transform selfTransform; //Transform (position, rotation) of the ball
    private Transform startPoint; //Respawn position of the ball
    private Transform sparkTransform; //The spark particles effect transform
    
    private UnityEngine.Vector3 movement; //Velocity enforced by input from user
    private CrystalController[] crystals; //Array of crystals disponible on the level
    private LiftController[] lifts; //Array of lifts disponible on the level
    private ActivatorController[] activators; //Array of platform activators disponible on the level

    private bool jump; //Flag to indicate that the ball itentified a jump input from user 
    private bool inAir; //Flag that indicates if the ball is in the air
    private bool grounded; //Flag that indicates if the ball is on the ground         
    private bool falling; //Flag that indicates if the ball is falling   
    private bool movementStarted; //Flag that indicates if the ball has already initiate movement
    private bool detectLanding; //Flag tha indicates what to detect landing on a platform

    private int collectedCrystals; //Number of collected crystals on the level 
    //Layers of the objects that can be collided by the ball
    private int layerPlatform;
    private int layerCrystal;
    private int layerEnd;
    private int layerActivator;
    private int layerZone;
    private int layerPortal;

    private int layerMask; //LayerMask of the ground

    private float rollTime; //Elapsed time between roll audio calls

    private LeanFinger finger;
    private SwipeDir swipeDir = SwipeDir.None;
    private Vector3 breakingVelocity;

    private ColorCorrectionCurves colorCorrection;
    private ParticleSystem particleSparks;
    private ParticleSystem particleImpact;
    private ParticleSystem particleCollision;
    private ParticleSystem particleJump;
    private ParticleSystem particleDisappear;
    private ParticleSystem particleTeleportBlue;
    private ParticleSystem particleTeleportYellow;

    private readonly float impactDotLimit = .01f;
    private readonly float impactRadius = .25f;
    private readonly float impactRayDist = .1f;   
    private Vector3 sparkRot;
    private Vector3 impactRayOffset;

    private RaycastHit hitInfo;
    
    /// <summary>
    /// Event triggered when ball starts movement.
    /// </summary>
    public event Action OnMovementStarted;

    /// <summary>
    /// Event triggered when a level is finished and a flag is reached with the ball.
    /// </summary>
    public event Action<Vector3> OnFlagReached;

    /// <summary>
    /// Event triggered when the ball jumps.
    /// </summary>
    public event Action OnJump;

    /// <summary>
    /// Event triggered when the ball falls.
    /// </summary>
    public event Action<Vector3, float> OnFall;

    /// <summary>
    /// Unity's MonoBehaviour.Awake event
    /// </summary>
    void Awake()
    {       
        selfTransform = transform;           
        body = GetComponent<Rigidbody>();
        sphere = GetComponent<SphereCollider>();        
        colorCorrection = Camera.main.GetComponent<ColorCorrectionCurves>();
        lifts = FindObjectsOfType<LiftController>();
        activators = FindObjectsOfType<ActivatorController>();
        impactRayOffset = Vector3.up * impactRayDist / 2;
        // Touch input is off on WebGL even when the browser reports touch support.
        useTouch = Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer;
    }

    // Use this for initialization
    void Start()
    {
        body.maxAngularVelocity = maxAngularVelocity;
        layerMask = groundLayer.value;
        startPoint = GameObject.FindGameObjectWithTag("Respawn").transform;
        layerPlatform = LayerMask.NameToLayer("Platform");
        layerCrystal = LayerMask.NameToLayer("Crystal");
        layerEnd = LayerMask.NameToLayer("End");
        layerActivator = LayerMask.NameToLayer("Activator");
        layerZone = LayerMask.NameToLayer("Zone");
        layerPortal = LayerMask.NameToLayer("Portal");

        // Reset runs before the particles exist; crystals is still null here, so no rewind sound
        // plays on level start.
        Reset(startPoint.position);

        if (useTouch)
        {
            // Assigned rather than added, so only the most recently started ball receives these
            // touch callbacks.
            LeanTouch.OnFingerTap = FingerTap;
            LeanTouch.OnFingerDrag = FingerDrag;
            LeanTouch.OnFingerUp = FingerUp;
        }

        //Particles instantiate
        GameObject obj = Instantiate(prefabSparks, transform.position, prefabSparks.transform.rotation) as GameObject;
        obj.transform.localScale = prefabSparks.transform.localScale;
        particleSparks = obj.GetComponent<ParticleSystem>();
        sparkTransform = particleSparks.transform;
        sparkRot = new Vector3(-90f, 0f, 0f);

        obj = Instantiate(prefabImpact, transform.position, prefabImpact.transform.rotation) as GameObject;
        obj.transform.localScale = prefabImpact.transform.localScale;
        particleImpact = obj.GetComponent<ParticleSystem>();

        obj = Instantiate(prefabCollision, transform.position, prefabCollision.transform.rotation) as GameObject;
        obj.transform.localScale = prefabCollision.transform.localScale;
        particleCollision = obj.GetComponent<ParticleSystem>();

        obj = Instantiate(prefabJump, transform.position, prefabJump.transform.rotation) as GameObject;
        obj.transform.localScale = prefabJump.transform.localScale;
        particleJump = obj.GetComponent<ParticleSystem>();

        obj = Instantiate(prefabDisappear, transform.position, prefabDisappear.transform.rotation) as GameObject;
        obj.transform.localScale = prefabDisappear.transform.localScale;
        particleDisappear = obj.GetComponent<ParticleSystem>();

        obj = Instantiate(prefabTeleportBlue, transform.position, prefabTeleportBlue.transform.rotation) as GameObject;
        obj.transform.localScale = prefabTeleportBlue.transform.localScale;
        particleTeleportBlue = obj.GetComponent<ParticleSystem>();

        obj = Instantiate(prefabTeleportYellow, transform.position, prefabTeleportYellow.transform.rotation) as GameObject;
        obj.transform.localScale = prefabTeleportYellow.transform.localScale;
        particleTeleportYellow = obj.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Unity's MonoBehaviour.Update event.
    /// </summary>
    void Update()
    {
        if (!controllable)
            return;

        float horizontal = Input.GetAxis(axisHorizontal);
        float vertical = Input.GetAxis(axisVertical);

        if (useTouch)
        {
            if (finger != null)
            {
                // A swipe direction is fixed once per drag, after the finger passes the swipe
                // threshold, and then held until the finger lifts.
                if (swipeDir == SwipeDir.None && finger.ScaledTotalDeltaMagnitude > LeanTouch.Instance.SwipeThreshold)
                {
                    swipeDir = DetermineSwipeDir(finger.ScaledTotalDeltaScreenPosition);
                }
                else if (swipeDir != SwipeDir.None)
                {
                    switch (swipeDir)
                    {
                        case SwipeDir.Left:
                            horizontal = -1f;
                            vertical = 0f;
                            break;
                        case SwipeDir.Up:
                            horizontal = 0f;
                            vertical = 1f;
                            break;
                        case SwipeDir.Right:
                            horizontal = 1f;
                            vertical = 0f;
                            break;
                        case SwipeDir.Down:
                            horizontal = 0f;
                            vertical = -1f;
                            break;
                        default:
                            horizontal = 0f;
                            vertical = 0f;
                            break;
                    }
                }
            }
        }

        

        // Brakes horizontal speed each frame when there is no input, or when a swipe has ended;
        // vertical speed is left so gravity still acts.
        if ((useTouch && finger == null && swipeDir != SwipeDir.None) ||
            (Mathf.Approximately(horizontal, 0) && Mathf.Approximately(vertical, 0)))
        {
            breakingVelocity.x = body.velocity.x * breakingFactor;
            breakingVelocity.y = body.velocity.y;
            breakingVelocity.z = body.velocity.z * breakingFactor;
            body.velocity = breakingVelocity;
            body.angularVelocity *= breakingFactor;
        }

        //Enforced Velocity, scaled by the physics step that applies it in FixedUpdate
        float velocity = !inAir ? torque * Time.fixedDeltaTime : inAirVelocity * Time.fixedDeltaTime;

        movement.x = horizontal * velocity;
        movement.z = vertical * velocity;

        // On the ground the input is turned into a torque axis: rotated 90 degrees about up,
        // pressing forward rolls the ball forward.
        if (!inAir)
            movement = Quaternion.AngleAxis(90, Vector3.up) * movement;
        
        if (!inAir && Input.GetButtonDown(axisJump))
        {
            jump = true;
        }
        
        //Identify fall event
        if (IsFalling())
        {
            Fall();

            if (colorCorrection != null)
                StartCoroutine(AnimateSaturation(false));
        }
        else if (HasFallDown())
        {
            Reset(startPoint.position);

            if (colorCorrection != null)
                StartCoroutine(AnimateSaturation(true));
        }
        
        //Identification of being grounded
        grounded = Physics.Raycast(selfTransform.position, Vector3.down, out hitInfo, radius, layerMask);
        
        if (!inAir && grounded)
        {
            Vector3 vel = body.velocity;
            vel.y = 0;

            // The roll sound repeats faster as the ball speeds up; at zero speed the limit is
            // infinite and the sound never plays.
            if (rollTime < rollInterval / vel.magnitude)
            {
                rollTime += Time.deltaTime;
            }
            else
            {
                PlayRoll();
                rollTime = 0f;
            }

            // Sparks appear only above 2 units per second, emitted behind the ball at its base.
            if (body.velocity.sqrMagnitude > 4)
            {
                Vector3 pos = -body.velocity.normalized * .25f;
                pos.y = -sphere.bounds.extents.y + .01f;
                sparkRot.y = 90f + Mathf.Atan2(pos.z, pos.x) * Mathf.Rad2Deg;

                sparkTransform.position = selfTransform.position + pos;
                sparkTransform.localEulerAngles = sparkRot;
                particleSparks.Emit(1);
            }
        }
        else if (inAir && grounded && detectLanding)
        {
            // Fallback landing for a ball that hit a wall first and then settled without a new
            // platform collision.
            Land(hitInfo.point, hitInfo.normal, false);
        }

    }

    /// <summary>
    /// Unity's MonoBehaviour.FixedUpdate event
    /// </summary>
    void FixedUpdate()
    {
        Roll();

        if (CanJump())
            Jump();
    }
    
    /// <summary>
    /// Unity's MonoBehaviour.OnCollisionEnter event.
    /// </summary>
    /// <param name="collision">The collision instance.</param>
    void OnCollisionEnter(Collision collision)
    {
        int objLayer = collision.gameObject.layer;

        if (objLayer == layerPlatform)
        {
            ContactPoint contact = collision.contacts[0];

            // A landing counts as clean only if the ball was airborne, is grounded, and four short
            // rays around the contact all find ground.
            bool pass = inAir && grounded;

            if (pass || collision.impulse.magnitude > landingImpulseLimit)
            {
                Vector3 dir1, dir2;

                // The side axes are chosen so the four rays spread flat around the contact point
                // on the platform.
                if (Mathf.Abs(Vector3.Dot(contact.normal, Vector3.forward)) < impactDotLimit)
                {
                    dir1 = Vector3.forward;
                    dir2 = Vector3.Cross(contact.normal, Vector3.forward);
                }
                else
                {
                    dir1 = Vector3.right;
                    dir2 = Vector3.Cross(contact.normal, Vector3.right);
                }

                pass = pass && Physics.Raycast(contact.point + impactRayOffset + dir2 * impactRadius, Vector3.down, impactRayDist, layerMask) 
                    && Physics.Raycast(contact.point + impactRayOffset - dir2 * impactRadius, Vector3.down, impactRayDist, layerMask) 
                    && Physics.Raycast(contact.point + impactRayOffset + dir1* impactRadius, Vector3.down, impactRayDist, layerMask) 
                    && Physics.Raycast(contact.point + impactRayOffset - dir1 * impactRadius, Vector3.down, impactRayDist, layerMask);

                Land(contact.point, contact.normal, pass);

            }
            else if(inAir)
            {
                Collide(contact.point);
            }
        }
    }

    /// <summary>
    /// Unity's MonoBehaviour.OnTriggerEnter event.
    /// </summary>
    /// <param name="other">Collider other.</param>
    void OnTriggerEnter(Collider other)
    {
        GameObject obj = other.gameObject;

        if (obj.layer == layerCrystal)
        {
            Pickup(obj);
        }

        else if (obj.layer == layerEnd)
        {
            StartCoroutine(FlagReached(obj));
        }

        else if (obj.layer == layerPlatform)
        {
            // The ball is parented to the platform so it moves with it.
            selfTransform.SetParent(other.transform, true);
        }

        else if (obj.layer == layerActivator)
        {
            ActivateObject(obj.GetComponent<ActivatorController>());
        }

        else if(obj.layer == layerZone)
        {
            EnterZone(obj.GetComponent<ZoneController>());
        }

        else if(obj.layer == layerPortal)
        {
            EnterPortal(obj.GetComponent<PortalController>());
        }
    }

    /// <summary>
    /// Unity's MonoBehaviour.OnTriggerExit event.
    /// </summary>
    /// <param name="other">Collider other.</param>
    void OnTriggerExit(Collider other)
    {
        GameObject obj = other.gameObject;
        
        if (obj.layer == layerPlatform)
        {
            selfTransform.SetParent(null);
        }
    }

    /// <summary>
    /// Notify from GameManager to pause.
    /// </summary>
    public void OnPause()
    {
        controllable = false;

        if (useTouch)
        {
            // Only on touch is a held swipe dropped, so it does not resume once the game
            // continues.
            finger = null;
            movement = Vector3.zero;
        }
    }

    /// <summary>
    /// Notify from GameManager to resume.
    /// </summary>
    public void OnResume()
    {
        controllable = true;
    }

    /// <summary>
    /// Gets the collected crystals.
    /// </summary>
    /// <returns></returns>
    public int GetCollectedCrystals()
    {
        return collectedCrystals;
    }

    /// <summary>
    /// Rolls this instance.
    /// </summary>
    private void Roll()
    {
        if (movement != Vector3.zero)
        {
            RegisterMovementStart();

            if(inAir)
                body.AddForce(movement, ForceMode.Force);
            else
                body.AddTorque(movement, ForceMode.Force);
        }
    }

    /// <summary>
    /// Determines if ball can jump.
    /// </summary>
    /// <returns><c>true</c>, if jump was caned, <c>false</c> otherwise.</returns>
    private bool CanJump()
    {
        return jump && !inAir;
    }

    /// <summary>
    /// Determines if the ball is falling.
    /// </summary>
    /// <returns><c>true</c>, if it is falling, <c>false</c> otherwise.</returns>
    private bool IsFalling()
    {
        return !falling && selfTransform.position.y < fallingLimit;
    }

    /// <summary>
    /// Determines if can reset the ball position.
    /// </summary>
    /// <returns><c>true</c>, if it can reset, <c>false</c> otherwise.</returns>
    private bool HasFallDown()
    {
        return falling && selfTransform.position.y < fallLimit;
    }

    /// <summary>
    /// Resets the ball position and statuses.
    /// </summary>
    /// <param name="position">The position where to move to.</param>
    private void Reset(Vector3 position)
    {
        movement = Vector3.zero;
        controllable = true;
        jump = false;
        inAir = false;
        grounded = true;
        falling = false;
        detectLanding = false;

        rollTime = 0f;

        if (crystals == null)
        {
            // At most three crystals per level can be recorded; a fourth pickup would overflow
            // this array.
            crystals = new CrystalController[3];
        }
        else
        {
            for (int i = 0; i < collectedCrystals; ++i)
            {
                CrystalController c = crystals[i];
                c.Spawn();
            }

            PlayAudio(audioRewind);
        }

        collectedCrystals = 0;

        if (lifts != null && lifts.Length > 0)
        {
            for (int i = 0; i < lifts.Length; ++i)
            {
                lifts[i].Reset();
            }
        }

        if(activators != null && activators.Length > 0)
        {
            for(int i = 0; i < activators.Length; ++i)
            {
                activators[i].Reset();
            }
        }
        
        body.angularVelocity = Vector3.zero;
        body.velocity = Vector3.zero;
        selfTransform.eulerAngles = Vector3.zero;
        selfTransform.position = position;

        // Unparents last so the position set above stays in world space.
        if (selfTransform.parent != null)
            selfTransform.SetParent(null);

        
    }

    /// <summary>
    /// Applies the force for jumping.
    /// </summary>
    private void Jump()
    {
        RegisterMovementStart();
        body.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        inAir = true;
        jump = false;

        if (OnJump != null)
            OnJump();

        PlayAudio(audioJump);

        if (particleJump.isPlaying)
            particleJump.Stop(true);

        particleJump.transform.position = selfTransform.position + Vector3.down * sphere.bounds.extents.y;
        particleJump.Play(true);
    }

    /// <summary>
    /// Identifies a landing event.
    /// </summary>
    /// <param name="position">The hit contact point.</param>
    /// <param name="normal">The hit contact normal.</param>
    /// <param name="landed">If set to <c>true</c> the object has landed on a platform, else only collided</param>
    private void Land(Vector3 position, Vector3 normal, bool landed)
    {
        inAir = false;
        detectLanding = false;

        PlayAudio(audioLand);

        if (landed)
        {
            particleImpact.transform.up = normal;
            particleImpact.transform.position = position;

            if (particleImpact.isPlaying)
                particleImpact.Stop(true);

            particleImpact.Play(true);
        }
        else
        {
            particleCollision.transform.position = position;

            if (particleCollision.isPlaying)
                particleCollision.Stop(true);
            
            particleCollision.Play(true);
        }
    }

    /// <summary>
    /// Identifies a collision event.
    /// </summary>
    /// <param name="position">The hit collison contact point.</param>
    private void Collide(Vector3 position)
    {
        detectLanding = true;

        PlayAudio(audioCollide);

        particleCollision.transform.position = position;

        if (particleCollision.isPlaying)
            particleCollision.Stop(true);

        particleCollision.Play(true);
    }

    /// <summary>
    /// Identifies a fall event.
    /// </summary>
    private void Fall()
    {
        PlayAudio(audioFall);

        if (OnFall != null)
            OnFall(body.position, Mathf.Atan2(body.velocity.z, body.velocity.x) * Mathf.Rad2Deg);

        falling = true;
    }

    /// <summary>
    /// Identifies a physical collider with a crystal.
    /// </summary>
    /// <param name="obj">The crystal GameObject.</param>
    private void Pickup(GameObject obj)
    {
        CrystalController crystal = obj.GetComponentInParent<CrystalController>();
        crystal.Pickup();
        // Records each crystal in pickup order so Reset can spawn them again.
        crystals[collectedCrystals++] = crystal;

        PlayAudio(audioPickup);
    }

    /// <summary>
    /// Identifies a phyiscal collider with a platform activator.
    /// </summary>
    /// <param name="activator">The activator GameObject.</param>
    private void ActivateObject(ActivatorController activator)
    {
        if (activator == null)
            return;

        activator.Activate();

        PlayAudio(audioActivator);
    }

    private void EnterZone(ZoneController zone)
    {
        if(zone == null)
            return;

        zone.ApplyForce(body);

        switch (zone.type)
        {
            case ZoneType.Jump:
                PlayAudio(audioZoneJump);
                break;
            case ZoneType.Boost:
                PlayAudio(audioZoneBoost);
                break;
        }
    }

    private void EnterPortal(PortalController portal)
    {
        if (portal == null)
            return;

        ParticleSystem particle = portal.isBlue ? particleTeleportBlue : particleTeleportYellow;
        particle.transform.position = selfTransform.position;
        particle.Play(true);
        portal.Transfer(body);
        PlayAudio(audioPortal);
    }

    private IEnumerator FlagReached(GameObject obj)
    {
        FlagController flag = obj.GetComponentInParent<FlagController>();

        if (OnFlagReached != null)
            OnFlagReached(flag.transform.position);

        // The ball is frozen and shrinks to zero over about one second before the flag animates.
        body.isKinematic = true;
        controllable = false;
        PlayAudio(audioDisappear);

        particleDisappear.transform.position = selfTransform.position;
        particleDisappear.Play(true);

        Vector3 scale = selfTransform.localScale;
        float startScale = scale.x;
        float endScale = 0f;
        float t = 0f;
                
        while (t <= 1f)
        {
            float s = Mathf.Lerp(startScale, endScale, t);
            scale.x = s;
            scale.y = s;
            scale.z = s;

            selfTransform.localScale = scale;

            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;
        }

        selfTransform.localScale = Vector3.zero;

        yield return new WaitForSeconds(.5f);

        flag.Animate();

        PlayAudio(audioFinish, 1f, 1f);
    }

    /// <summary>
    /// Fades the camera saturation to grey on a fall and back to colour on respawn, over about one
    /// second.
    /// </summary>
    private IEnumerator AnimateSaturation(bool fadeIn)
    {
        float valueFrom = fadeIn ? 0 : 1;
        float valueTo = fadeIn ? 1f : 0;

        float t = 0;

        while(t <= 1f)
        {
            yield return new WaitForEndOfFrame();

            colorCorrection.saturation = Mathf.Lerp(valueFrom, valueTo, t);

            t += Time.deltaTime;
        }

        colorCorrection.saturation = valueTo;
    }
    
    private void PlayAudio(AudioClip audioClip, float volume = 1f, float pitch = 1)
    {
        // Sound level 0 mutes effects; other levels index the volume table.
        if (audioClip == null || GameManager.levelSound == 0)
            return;
        
        audioSourceSfx.volume = GameManager.volumeSound[GameManager.levelSound];
        audioSourceSfx.pitch = pitch;
        audioSourceSfx.PlayOneShot(audioClip, volume);
    }

    private void PlayRoll()
    {
        if (GameManager.levelSound == 0)
            return;

        audioSourceRoll.volume = GameManager.volumeSound[GameManager.levelSound];
        audioSourceRoll.pitch = UnityEngine.Random.Range(.9f, 1.1f);
        audioSourceRoll.Play();        
    }

    /// <summary>
    /// OnMovementStarted fires only once per ball, even across respawns.
    /// </summary>
    private void RegisterMovementStart()
    {
        if(movementStarted)
            return;

        if (OnMovementStarted != null)
            OnMovementStarted();

        movementStarted = true;
    }

    private SwipeDir DetermineSwipeDir(Vector2 s)
    {
        // Angle is measured from up; the quarters split at 45 and 135 degrees, and anything else
        // reads as Down.
        float angle = MathUtils.SignedAngle(s, Vector2.up);
        
        if(angle > -45f && angle <= 45f)
            return SwipeDir.Up;

        if (angle > -135f && angle <= -45f)
            return SwipeDir.Left;

        if (angle > 45f && angle <= 135f)
            return SwipeDir.Right;
        
        return SwipeDir.Down;
    }

    private void FingerTap(LeanFinger f)
    {
        if (!inAir && controllable && !f.IsOverGui)
            jump = true;
    }

    private void FingerDrag(LeanFinger f)
    {
        // Only the first dragging finger steers; later fingers are ignored until it lifts.
        if (finger == null && controllable)
        {
            finger = f;
            swipeDir = SwipeDir.None;
        }
    }

    private void FingerUp(LeanFinger f)
    {
        if (finger == f && controllable)
        {
            finger = null;
            movement = Vector3.zero;
        }
    }
}
