/*
 * Controls one form of the player character and hands control between forms. A static Instance
 * marks the form in control. Transitions such as following a leader, mounting, detaching,
 * piledriving, tumbling and getting up move Instance with ReplaceInstance, carry velocity (and
 * usually position and rotation) to another KPlayerMajor, and deactivate the old form. Each form
 * keeps two lists of KPlayerMinor companions, attachers held on KAttachNode children and followers
 * that trail behind; transitions copy these lists into the next form before the old one is
 * deactivated, and OnDisable clears them. The form in control records its path into a static ring
 * buffer, and UpdateFollowers spaces the followers along that path. KPlayerController collision,
 * jump and landing callbacks feed TakeDamage and the static events, and static handler hooks let
 * other code replace the default hazard, thunder and water reactions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds a KPlayerController alongside this component; Awake caches it and wires its
/// collision, jump and landing callbacks to this class.
/// </summary>
[RequireComponent(typeof(KPlayerController))]
public class KPlayerMajor : KPlayer
{
    /// <summary>
    /// kMaxAttach and kMaxFollow only set the initial capacities of the two lists below; List grows
    /// past them, so neither is a hard limit in this class.
    /// </summary>
    const int kMaxAttach = 4;
    const int kMaxFollow = 4;
    /// <summary>
    /// Size of the shared path buffer. A point is recorded only when the player is more than
    /// kMinFollowSeparation from the newest one, so the 50 points span a path longer than 49 × 0.2
    /// = 9.8 units; followers whose spacing reaches past that are not repositioned.
    /// </summary>
    const int kMaxHistoryPointCount = 50;
    /// <summary>
    /// Minimum movement before a new path point is recorded, and also the extra gap left in front
    /// of the first follower.
    /// </summary>
    const float kMinFollowSeparation = 0.2f;
    /// <summary>
    /// Squared form (0.04) so UpdateFollowers can compare it against sqrMagnitude without a square
    /// root.
    /// </summary>
    const float kFollowSeparationSqr = kMinFollowSeparation * kMinFollowSeparation;

    /// <summary>
    /// Minors held on attach nodes. Order matters: TryDetachAsMount_P hands control to index 0 and
    /// TryDetachAll_P to the last entry.
    /// </summary>
    private List<KPlayerMinor> _attachers = new List<KPlayerMinor>(kMaxAttach);
    /// <summary>
    /// Minors trailing along the path; index 0 is nearest the leader, is placed first by
    /// UpdateFollowers, and is the one lookPosition and centerPosition use.
    /// </summary>
    private List<KPlayerMinor> _followers = new List<KPlayerMinor>(kMaxFollow);

    /// <summary>
    /// Fixed-size ring buffer where Enqueue steps the write index backwards, so the newest item
    /// sits at _index and indexing from 0 walks from newest to oldest; once full, each Enqueue
    /// overwrites the oldest slot.
    /// </summary>
    private class QueueV
    {
        /// <summary>
        /// Slot of the newest item; moves down by one per Enqueue, wrapping from 0 to _capacity -
        /// 1.
        /// </summary>
        private int _index;
        private int _capacity;
        private Vector3[] _data;

        public QueueV(int capacity)
        {
            _index = 0;
            _capacity = capacity;
            // Slots start as Vector3.zero, and length always reports the full capacity, so readers
            // see these zero entries until the buffer has been filled.
            _data = new Vector3[_capacity];
        }

        public Vector3 this[int index]
        {
            // Offset from the newest slot: with capacity 50 and _index 49, index 0 reads slot 49
            // and index 1 wraps to slot 0, the item enqueued just before it.
            get { return _data[(index + _index)%_capacity]; }
        }

        public int length
        {
            get { return _capacity; }
        }

        /// <summary>
        /// Returns the most recently enqueued item.
        /// </summary>
        public Vector3 lastItem
        {
            get { return _data[_index]; }
        }


        /// <summary>
        /// Returns the slot just below _index, which holds the oldest item and is the next one
        /// Enqueue overwrites.
        /// </summary>
        public Vector3 firstItem
        {
            get { return _data[_index > 0 ? _index - 1 : _capacity - 1]; }
        }

        public void Enqueue(Vector3 item)
        {
            // Step back first, then write, so _index always points at the item just stored.
            _index = _index > 0 ? _index - 1 : _capacity - 1;
            _data[_index] = item;
        }

        /// <summary>
        /// Yields every slot from newest to oldest, in the same order as the indexer.
        /// </summary>
        public IEnumerator<Vector3> GetEnumerator()
        {
            for (int i = 0; i < _capacity; ++i)
            {
                yield return _data[(i+ _index)%_capacity];
            }
        }
    }

    /// <summary>
    /// Forces the invulnerability property true. OnCollision checks only the timer, so this flag
    /// does not affect its hard-landing test.
    /// </summary>
    public bool alwaysInvulnerable = false;
    public GameObject collisionFxPrefab;
    public GameObject hardLandFxPrefab;
    public GameObject paragliderPrefab;
    public GameObject flamePowerUpPrefab;
    public GameObject invulnerabilityFxPrefab;

    /// <summary>
    /// Kick used when TakeDamage swaps to a knocked-down form: the travel direction is rotated
    /// about the Z axis by this angle, and this speed is added before the impact is subtracted.
    /// </summary>
    public float collisionKickAngle = 30.0f;
    public float collisionKickSpeed = 20.0f;
    public float collisionSpeedReduction = 20.0f;

    /// <summary>
    /// OnCollision thresholds: a hard landing needs the angle between the surface normal and the
    /// player's up above hardLandingAngle, or approach speed above hardLandingSpeed. Vector3.Angle
    /// never exceeds 180, so at the default 180 only the speed test can trigger.
    /// </summary>
    public float hardLandingAngle = 180.0f;
    public float hardLandingSpeed = 100.0f;
    /// <summary>
    /// Impact passed to TakeDamage with the Piledrive flag when a hard landing is detected.
    /// </summary>
    public float hardLandingSpeedReduction = 20.0f;

    /// <summary>
    /// Seconds of remaining invulnerability; counted down in FixedUpdate and set to 2 in OnEnable.
    /// </summary>
    private float _invulnerabilityTimer = 0;
    private KParaglider _paragliderObj;
    private KFlamePowerUp _flamePowerUpObj;
    private GameObject _invulnerabilityObj;
    private KPlayerController _playerController;


    [HideInInspector]
    public KPet kPet;
    private KAttachNode[] _attachNodes;
    /// <summary>
    /// Static, so every form shares one path trail. Only the form in control, or any form while
    /// Instance is unset, writes to it, which lets followers keep the same trail across form swaps.
    /// </summary>
    private static QueueV g_historyPositions = new QueueV(kMaxHistoryPointCount);

    /// <summary>
    /// Static events fire for whichever KPlayerMajor raises them; the sender argument identifies
    /// that form.
    /// </summary>
    public static event PlayerEventHandler<PlayerEventArgs> PlayerPreTakeDamageEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerTakeDamageEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerHardLandEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerContactEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerLiftOffEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerGetUpEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerDropEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerDismountEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerIgniteEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerJumpEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerLandEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerTumbleEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerAttachEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerFollowEvent;
    public static event PlayerEventHandler<PlayerEventArgs> PlayerMountEvent;

    /// <summary>
    /// Optional hooks consulted by Hit, Thunderstroke and Water; a hook returning true suppresses
    /// the default reaction and makes the caller return false.
    /// </summary>
    public static System.Func<bool>  HitHazardHandler = null;
    public static System.Func<bool>  ThunderstrokeHandler = null;
    public static System.Func<bool>  WaterHandler = null;

    /// <summary>
    /// The form currently in control. ReplaceInstance only moves it away from the form that holds
    /// it; TryDetachAll_P also assigns it directly.
    /// </summary>
    public static KPlayerMajor Instance = null;


    public override Category category
    {
        get { return Category.PlayerMajor; }
    }

    public bool isGliding
    {
        get { return _playerController.gliding; }
    }

    public bool onGround
    {
        get { return _playerController.onGround; }
    }

    public bool onCeiling
    {
        get { return _playerController.onCeiling; }
    }

    public float gravity
    {
        get { return _playerController.gravity; }
        set { _playerController.gravity = value; }
    }

    public float radius
    {
        get { return _playerController.radius; }
        set { _playerController.radius = value; }
    }

    public float sqrRadius
    {
        get { return _playerController.sqrRadius; }
    }

    public float speed
    {
        get { return _playerController.speed; }
    }

    public float speedMax
    {
        get { return _playerController.speedMax; }
        set { _playerController.speedMax = value; }
    }

    public virtual float liftInput
    {
        get { return _playerController.liftInput; }
        set { _playerController.liftInput = value; }
    }

    public Vector3 velocity
    {
        get { return _playerController.velocity; }
        set { _playerController.velocity = value; }
    }

    public Vector3 position
    {
        get { return _transform.position; }
        set { _playerController.position = value; }
    }

    public Vector3 scale
    {
        get { return _transform.localScale; }
        set { _transform.localScale = value; }
    }

    public KPlayerController playerController
    {
        get { return _playerController; }
    }

    /// <summary>
    /// True when forced, while the timer runs, or while the flame power-up is ignited; TakeDamage
    /// consults it only for hazard hits.
    /// </summary>
    public bool invulnerability
    {
        get
        {
            return alwaysInvulnerable || _invulnerabilityTimer > 0.0f 
                || (_flamePowerUpObj && _flamePowerUpObj.isIgnited);
        }
    }

    /// <summary>
    /// Setting the time also shows or hides the invulnerability effect object, when one was created
    /// in Awake.
    /// </summary>
    public float invulnerabilityTime
    {
        get { return _invulnerabilityTimer; }
        set
        {
            _invulnerabilityTimer = value;
            if(_invulnerabilityObj)
            {
                _invulnerabilityObj.SetActive(value > 0.0f);
            }
        }
    }

    /// <summary>
    /// Applies a uniform scale to this form and its followers, but not to attachers; a value of 1.5
    /// sets (1.5, 1.5, 1.5).
    /// </summary>
    public float playerScale
    {
        set
        {
            Vector3 scale = Vector3.one * value;
            this.scale = scale;//QT-8

            foreach (KPlayerMinor minor in _followers)
            {
                minor.transform.localScale = scale;

            }
        }
    }

    /// <summary>
    /// Midpoint between this form and its first follower, or this form's own position when it has
    /// no followers.
    /// </summary>
    public Vector3 centerPosition
    {
        get
        {
            return _followers.Count > 0 ? Vector3.Lerp(_followers[0].transform.position, _transform.position, 0.5f) : _transform.position;
        }
    }

    /// <summary>
    /// Transitions read this before and after a swap to compute KGameCamera.PlayerOffset.
    /// </summary>
    public Vector3 lookPosition
    {
        get { return _followers.Count > 0 ? _followers[0].transform.position  : _transform.position; }
    }

    /// <summary>
    /// Passed to Ignite on the new form in every swap that ignites, so those swaps request L0.
    /// </summary>
    public KFlamePowerUp.Level ignitionLevel
    {
        get { return KFlamePowerUp.Level.L0; } //预留的minLeval
    }

    /// <summary>
    /// The flame helpers delegate to the power-up child created in Awake; without one they return
    /// false or do nothing.
    /// </summary>
    public bool CanIgnite(KFlamePowerUp.Level ignitionLevel)
    {
        return _flamePowerUpObj && _flamePowerUpObj.CanIgnite(ignitionLevel);
    }

    public void PreIgnite(float ratio)
    {
        if (_flamePowerUpObj)
        {
            _flamePowerUpObj.PreIgnite(ratio);
        }
    }

    public bool Ignite(KFlamePowerUp.Level minIgnitionLevel = KFlamePowerUp.Level.L0)
    {
        return _flamePowerUpObj && _flamePowerUpObj.Ignite(minIgnitionLevel);
    }

    public bool Ignite(float duration, KFlamePowerUp.Level minIgnitionLevel)
    {
        return _flamePowerUpObj && _flamePowerUpObj.Ignite(minIgnitionLevel, duration);
    }

    public void Douse()
    {
        if (_flamePowerUpObj)
        {
            _flamePowerUpObj.Douse();
        }
    }

    /// <summary>
    /// Steps the controller, then places followers. Transitions call it right after a swap so the
    /// new form's followers are in place before the camera offset is measured.
    /// </summary>
    public void ManualUpdate()
    {
        _playerController.ManualUpdate();
        UpdateFollowers();
    }

    /// <summary>
    /// Only passes control on when this form holds it, so a form that is not in control cannot take
    /// control from another.
    /// </summary>
    public void ReplaceInstance(KPlayerMajor player)
    {
        if (this == Instance)
        {
            Instance = player;
        }
    }

    /// <summary>
    /// Default reaction to damage that causes no form swap: slows the controller by speedImpact.
    /// </summary>
    public virtual void OnTakeDamage(float speedImpact)
    {
        _playerController.ImpactSpeed(speedImpact);
    }

    /// <summary>
    /// Chooses a reaction from the flags. Piledrive hands control to a carried companion or else to
    /// the piledrive form, and returns even if neither exists. HitHazard releases a rider or
    /// follower, or switches to the tumble form. Other damage, and hazard hits that find no tumble
    /// form, end in OnTakeDamage.
    /// </summary>
    public virtual void TakeDamage(float speedImpact, DamageFlags damageFlags)
    {
        if (!active)
        {
            return;
        }

        // Raised before invulnerability is checked, so a shield learns of the hit it blocks.
        RaisePreTakeDamageEvent();

        // Piledrive damage skips the invulnerability check.
        if ((damageFlags & DamageFlags.Piledrive) != 0)
        {
            // With companions, the last attacher or follower takes over instead of this form going
            // down.
            if(TryDetachAll())
            {
                return;
            }

            KPlayerMajor piledrivePlayer = this.piledrivePlayer;
            if (piledrivePlayer)
            {
                ReplaceInstance(piledrivePlayer);

                Vector3 velocity = this.velocity;
                float speed = this.speed;
                // Unit travel direction, falling back to the facing (right) axis when nearly
                // stopped, which avoids dividing by zero.
                Vector3 direction = speed < float.Epsilon ? _transform.right : (velocity / speed);
                // Direction turned 90°; as the up vector for LookRotation it makes the new form's
                // right axis point along the direction.
                Vector3 normal = new Vector3(-direction.y, direction.x, 0.0f);
                Quaternion rotation = Quaternion.AngleAxis(collisionKickAngle, Vector3.forward);
                // Only the velocity direction is kicked; the body rotation below still uses the
                // normal of the unkicked direction.
                direction = rotation * direction;

                Vector3 position = _transform.position;
                rotation = Quaternion.LookRotation(Vector3.forward, normal);

                active = false;

                piledrivePlayer.transform.position = position;
                piledrivePlayer.transform.rotation = rotation;
                piledrivePlayer.active = true;

                // Kicked speed, floored at 0. From a hard landing at speed 10 with kick 20 and
                // impact 20 this gives 10 + 20 - 20 = 10.
                speed = Mathf.Max(0.0f, speed + collisionKickSpeed - speedImpact);
                piledrivePlayer.velocity = direction * speed;

                if (collisionFxPrefab)
                {
                    KSpawnPool.Spawn(collisionFxPrefab, position, rotation);
                }
            }
            return;
        }

        if ((damageFlags & DamageFlags.HitHazard) != 0)
        {
            if (invulnerability)
            {
                return;
            }

            // A mount's first rider takes control; the public wrapper also calls OnDetach.
            if (TryDetachAsMount())
            {
                return;
            }


            // A leader's first follower takes control and this form is already inactive
            // afterwards. The tumble form is then activated beside it without becoming Instance,
            // kicked in speed but not in angle, so its later GetUp only deactivates it.
            if (TryDetachAsLeader())
            {
                var tumblePlayer = this.tumblePlayer;
                // Without a tumble form, execution falls out of this branch to OnTakeDamage at the
                // end.
                if (tumblePlayer)
                {
                    tumblePlayer.transform.position = _transform.position;
                    tumblePlayer.transform.rotation = _transform.rotation;
                    tumblePlayer.active = true;

                    Vector3 v = this.velocity;
                    float vMag = this.speed;
                    Vector3 direction = vMag < float.Epsilon ? _transform.right : (v / vMag);

                    vMag = Mathf.Max(0.0f, vMag + collisionKickSpeed - speedImpact);
                    tumblePlayer.velocity = direction * vMag;

                    if (collisionFxPrefab)
                    {
                        KSpawnPool.Spawn(collisionFxPrefab, _transform.position, _transform.rotation);
                    }
                    return;
                }
            }
            else
            {
                // With no companions, this form goes down and the tumble form takes control.
                var tumblePlayer = this.tumblePlayer;
                if(tumblePlayer)
                {
                    ReplaceInstance(tumblePlayer);

                    // In endless mode a hazard hit also costs 20 hp and plays the widget's reduce
                    // effect.
                    if(KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
                    {
                        KGameMode.Instance.LoseHp(20.0f);

                        if(EndlessWidget.instance)
                        {
                            EndlessWidget.instance.PlayReduceFx();
                        }
                    }
					
                    Vector3 v = this.velocity;
                    float vMag = this.speed;
                    Vector3 direction = vMag < float.Epsilon ? _transform.right : (v / vMag);
                    
                    Quaternion rotation = Quaternion.AngleAxis(collisionKickAngle, Vector3.forward);
                    direction = rotation * direction;

                    // Unlike the piledrive case, the body rotation here follows the kicked
                    // direction.
                    rotation = Quaternion.LookRotation(Vector3.forward, new Vector3(-direction.y, direction.x, 0.0f));

                    Vector3 position = _transform.position;

                    tumblePlayer.transform.position = position;
                    tumblePlayer.transform.rotation = rotation;
                    tumblePlayer.active = true;

                    vMag = Mathf.Max(0.0f, vMag + collisionKickSpeed - speedImpact);
                    tumblePlayer.velocity = direction * vMag;

                    if (collisionFxPrefab)
                    {
                        KSpawnPool.Spawn(collisionFxPrefab, position, rotation);
                    }

                    // Deactivated last, after the tumble form has been set up from this form's
                    // transform and velocity.
                    active = false;
                    return;
                }
            }           
        }

        // Reached for damage without Piledrive or HitHazard, and for hazard hits that found no
        // tumble form.
        OnTakeDamage(speedImpact);
    }

    /// <summary>
    /// Installed as the controller's PreCollisonHandler. While airborne, striking a surface faster
    /// along its normal than its maxNormalSpeed counts as a hazard hit when the surface has a
    /// KHazard, and returns false even when it has none; every other case returns true.
    /// </summary>
    public virtual bool PreCollision()
    {
        if (!active)
        {
            return true;
        }

        KCollision collision = KCollision.defaultCollision;
        // The negated normalSpeed is compared, so a normalSpeed of -12 against maxNormalSpeed 10
        // triggers (12 > 10).
        if (!onGround && collision.surfaceInfo && -collision.normalSpeed > collision.surfaceInfo.maxNormalSpeed)
        {
            KHazard hazard = collision.surfaceInfo.GetComponent<KHazard>();
            if (hazard)
            {
                Hit(hazard);
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Handles every contact: a hard landing on an upward-facing surface becomes a piledrive plus a
    /// hard-land event, and any other contact raises the contact event. Only the timer, not the
    /// full invulnerability property, skips the hard-landing test.
    /// </summary>
    public virtual void OnCollision()
    {
        if(!active)
        {
            return;
        }

        if(_invulnerabilityTimer<=0.0f)
        {
		        KCollision collision = KCollision.defaultCollision;

		        // Only surfaces whose normal has an upward component count as landings; sideways
		        // or downward-facing surfaces never hard-land.
		        float normalDot = Vector3.Dot(collision.normal, Vector3.up);
		        if (normalDot > 0.0f)
		        {
		            float angle = Vector3.Angle(collision.normal, _transform.up);
		            if( angle > hardLandingAngle
		                || -collision.normalSpeed > hardLandingSpeed)
		            {
		                // Cloud surfaces absorb the hard landing: the method returns with no
		                // damage, effect or contact event.
		                if (collision.surfaceInfo != null && collision.surfaceInfo.surfaceType == KSurfaceType.kCloud)
		                {
		                    return;
		                }
		                // The prefab's own position is used as a local offset from the player, and
		                // the effect's up axis follows the surface normal.
		                if (hardLandFxPrefab)
		                {
		                    // CHANGE: QT-52
		                    KSpawnPool.Spawn(hardLandFxPrefab, _transform.TransformPoint(hardLandFxPrefab.transform.position), Quaternion.LookRotation(Vector3.forward, collision.normal));
		                }

		                // Damage comes before the event, so hard-land subscribers run after
		                // control may already have passed to the piledrive form or a companion.
		                TakeDamage(hardLandingSpeedReduction, DamageFlags.Piledrive);

		                RaiseHardLandEvent();
		                return;
		            }
		        }
        }

        // Reached for soft contacts, for any contact while the timer runs, and for upward surfaces
        // within both thresholds.
        RaiseContactEvent();
    }

    /// <summary>
    /// Raises lift-off first, then jump.
    /// </summary>
    public virtual void OnJump()
    {
         RaiseLiftOffEvent();
         RaiseJumpEvent();
    }

    public virtual void OnLand()
    {
        RaiseLandEvent();
    }

    /// <summary>
    /// Returns true only when the default reaction ran; an inactive form, or a hook returning true,
    /// gives false.
    /// </summary>
    public bool Hit(KHazard hazard)//hit hazard
    {
        if(active)
        {
            if (HitHazardHandler == null || !HitHazardHandler())
            {
                return OnHit(hazard);
            }
        }
        return false;
    }

    public virtual bool OnHit(KHazard hazard)
    {
        TakeDamage(hazard.speedImpact, DamageFlags.HitHazard);
        return true;
    }

    /// <summary>
    /// Same pattern as Hit. The default OnThunderstroke zeroes horizontal velocity and returns
    /// false, so this returns false unless a subclass overrides it.
    /// </summary>
    public bool Thunderstroke()
    {
        if (active)
        {
            if (ThunderstrokeHandler == null || !ThunderstrokeHandler())
            {
                return OnThunderstroke();
            }
        }
        return false;
    }

    public virtual bool OnThunderstroke()
    {
        Vector3 velocity = _playerController.velocity;
        velocity.x = 0;
        _playerController.velocity = velocity;
        return false;
    }
    /// <summary>
    /// Same pattern as Hit. The default OnWater clamps speed to speedLimit: velocity (6, 8) with
    /// limit 5 becomes (3, 4).
    /// </summary>
    public bool Water(float speedLimit)
    {
        if (active)
        {
            if (WaterHandler == null || !WaterHandler())
            {
                return OnWater(speedLimit);
            }
        }
        return false;
    }

    public virtual bool OnWater(float speedLimit)
    {
        Vector3 velocity = Vector3.ClampMagnitude(_playerController.velocity, speedLimit);
        _playerController.velocity = velocity;
        return false;
    }

    /// <summary>
    /// Each raise helper checks for subscribers first, since invoking a null event throws.
    /// </summary>
    protected void RaisePreTakeDamageEvent()
    {
        if (PlayerPreTakeDamageEvent != null)
        {
            PlayerPreTakeDamageEvent(this, PlayerEventArgs.Empty);
        }
    }
    
    protected void RaiseTakeDamageEvent()
    {
        if (PlayerTakeDamageEvent != null)
        {
            PlayerTakeDamageEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseLandEvent()
    {
        if (PlayerLandEvent != null)
        {
            PlayerLandEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseHardLandEvent()
    {
        if (PlayerHardLandEvent != null)
        {
            PlayerHardLandEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseLiftOffEvent()
    {
        if (PlayerLiftOffEvent != null)
        {
            PlayerLiftOffEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseContactEvent()
    {
        if (PlayerContactEvent != null)
        {
            PlayerContactEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseJumpEvent()
    {
        if (PlayerJumpEvent != null)
        {
            PlayerJumpEvent(this, PlayerEventArgs.Empty);
        }
    }

    /// <summary>
    /// Events about another form pass that form in data; the sender stays this form.
    /// </summary>
    protected void RaiseGetUpEvent(KPlayer player)
    {
        if (PlayerGetUpEvent != null)
        {
            PlayerGetUpEvent(this, new PlayerEventArgs { data = player });
        }
    }

    protected void RaiseAttachEvent(KPlayer attacher)
    {
        if (PlayerAttachEvent != null)
        {
            PlayerAttachEvent(this, new PlayerEventArgs { data = attacher });
        }
    }

    protected void RaiseFollowEvent(KPlayer leader)
    {
        if (PlayerFollowEvent != null)
        {
            PlayerFollowEvent(this, new PlayerEventArgs { data = leader });
        }
    }

    protected void RaiseMountEvent(KPlayer mount)
    {
        if (PlayerMountEvent != null)
        {
            PlayerMountEvent(this, new PlayerEventArgs { data = mount });
        }
    }

    protected void RaiseDropEvent(KPlayer droper)
    {
        if (PlayerDropEvent != null)
        {
            PlayerDropEvent(this, new PlayerEventArgs { data = droper });
        }
    }

    protected void RaiseDismountEvent(KPlayer dismount)
    {
        if (PlayerDismountEvent != null)
        {
            PlayerDismountEvent(this, new PlayerEventArgs { data = dismount });
        }
    }

    protected void RaiseIgniteEvent()
    {
        if (PlayerIgniteEvent != null)
        {
            PlayerIgniteEvent(this, PlayerEventArgs.Empty);
        }
    }

    protected void RaiseTumbleEvent()
    {
        if (PlayerTumbleEvent != null)
        {
            PlayerTumbleEvent(this, PlayerEventArgs.Empty);
        }
    }

    public int attacherCount { get { return _attachers.Count; } }
    public int followerCount { get { return _followers.Count; } }
    /// <summary>
    /// ToArray returns copies, so callers cannot change the internal lists through these.
    /// </summary>
    public KPlayerMinor[] attachPlayers { get { return _attachers.ToArray(); } }
    public KPlayerMinor[] followPlayers { get { return _followers.ToArray(); } }

    /// <summary>
    /// Any form may be followed unless a subclass overrides this.
    /// </summary>
    public virtual bool IsLeader()
    {
        return true;
    }

    /// <summary>
    /// A form is a mount when Awake found at least one KAttachNode among its children.
    /// </summary>
    public virtual bool IsMount()
    {
        return _attachNodes.Length > 0;
    }

    /// <summary>
    /// Gives the attacher to the first node that accepts it and appends it; returns false when no
    /// node accepts. Used when riders move onto a horse, which keeps their order.
    /// </summary>
    private bool Attach_P(KPlayerMinor attacher)
    {
        if (_attachNodes.Length > 0)
        {
            foreach(KAttachNode attachNode in _attachNodes)
            {
                if(attachNode.TryAttach(attacher))
                {
                    PushAttacher(attacher);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same as Attach_P but inserts at the front, so a newly attached minor becomes index 0, the
    /// first one TryDetachAsMount_P releases.
    /// </summary>
    private bool TryAttach_P(KPlayerMinor attacher)
    {
        if (_attachNodes.Length > 0)
        {
            foreach(KAttachNode attachNode in _attachNodes)
            {
                if (attachNode.TryAttach(attacher))
                {
                    InsertAttacher(attacher);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// This form becomes a follower of player, and the swap fails if it has no minor counterpart.
    /// Control moves first so player.ManualUpdate places followers. This form's look position is
    /// read before player takes over and moves this form's followers. The minor is appended to
    /// player's followers, then this form's followers after it.
    /// </summary>
    private bool TryFollow_P(KPlayerMajor player)
    {
        KPlayerMinor leader = minorPlayer;
        if (leader)
        {
            ReplaceInstance(player);

            Vector3 lookPosition = this.lookPosition;
            player.active = true;
            player.velocity = velocity;
            player.Ignite(ignitionLevel);
            player.PushFollower(leader);
            player.PushFollowers(_followers);
            player.ManualUpdate();
            KGameCamera.PlayerOffset = (player.lookPosition - lookPosition);

            // The minor body is activated in place of this form, which is then deactivated.
            leader.active = true;
            active = false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// This form rides player. Existing riders move onto player's nodes in order; otherwise this
    /// form's minor, placed where this form stands, rides first, followed by its followers.
    /// Attach_P results are ignored, so minors with no free node are left out of player's list.
    /// Always returns true.
    /// </summary>
    private bool TryMount_P(KPlayerMajor player)
    {
        ReplaceInstance(player);

        Vector3 lookPosition = this.lookPosition;
        player.active = true;
        player.velocity = velocity;
        player.Ignite(ignitionLevel);
        if (_attachers.Count > 0)
        {
            foreach (KPlayerMinor attacher in _attachers)
            {
                player.Attach_P(attacher);
            }
        }
        else
        {
            KPlayerMinor leecher = minorPlayer;
            leecher.transform.position = _transform.position;
            leecher.transform.rotation = _transform.rotation;

            leecher.active = true;
            player.Attach_P(leecher);

            foreach (KPlayerMinor other in _followers)
            {
                player.Attach_P(other);
            }
        }
        KGameCamera.PlayerOffset = (player.lookPosition - lookPosition);

        active = false;

        return true;
    }

    /// <summary>
    /// The first rider's form takes control where the mount stands, with its velocity and ignition;
    /// remaining riders become its followers in order. The rider minor and this mount are then
    /// deactivated.
    /// </summary>
    private bool TryDetachAsMount_P()//QT-32下马PLAY特效
    {
        if (_attachers.Count > 0)
        {
            KPlayerMajor attacher = _attachers[0].majorPlayer;
            if (attacher)
            {
                ReplaceInstance(attacher);

                Vector3 lookPostion = this.lookPosition;
                attacher.transform.position = _transform.position;
                attacher.transform.rotation = _transform.rotation;
                attacher.active = true;
                attacher.velocity = velocity;
                attacher.Ignite(ignitionLevel);
                for (int i = 1; i < _attachers.Count; ++i)
                {
                    attacher.PushFollower(_attachers[i]);
                }
                attacher.ManualUpdate();
                _attachers[0].active = false;
                active = false;

                KGameCamera.PlayerOffset = (attacher.lookPosition - lookPostion);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same hand-over as TryDetachAsMount_P using the first follower; the remaining followers keep
    /// following the new leader.
    /// </summary>
    private bool TryDetachAsLeader_P()    //QT-27带小瓢虫下车
    {
        if (_followers.Count > 0)
        {
            KPlayerMajor follower = _followers[0].majorPlayer;
            if (follower)
            {
                ReplaceInstance(follower);


                Vector3 lookPosition = this.lookPosition;
                follower.transform.position = _transform.position;
                follower.transform.rotation = _transform.rotation;
                follower.active = true;
                follower.velocity = velocity;
                follower.Ignite(ignitionLevel);
                for (int i = 1; i < _followers.Count; ++i)
                {
                    follower.PushFollower(_followers[i]);
                }
                follower.ManualUpdate();
                _followers[0].active = false;
                active = false;

                KGameCamera.PlayerOffset = (follower.lookPosition - lookPosition);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tries releasing a rider before a follower.
    /// </summary>
    private bool TryDetach_P()
    {
        if (TryDetachAsMount_P())
        {
            return true;
        }

        if (TryDetachAsLeader_P())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Releases the last attacher's form, or, when there are no attachers, the last follower's
    /// form, with no ignition and no carried companions. Every minor in that list and this form are
    /// deactivated. The attacher branch also assigns Instance directly, so that form takes control
    /// even when this form did not hold it.
    /// </summary>
    private bool TryDetachAll_P()
    {
        if (_attachers.Count > 0)
        {
            KPlayerMajor attacher = _attachers[_attachers.Count - 1].majorPlayer;
            if (attacher)
            {
                ReplaceInstance(attacher);
                Instance = attacher;

                Vector3 lookPostion = this.lookPosition;
                attacher.transform.position = _transform.position;
                attacher.transform.rotation = _transform.rotation;
                attacher.active = true;
                attacher.velocity = velocity;
                attacher.ManualUpdate();
                KGameCamera.PlayerOffset = (attacher.lookPosition - lookPostion);

                foreach (KPlayerMinor other in _attachers)
                {
                    other.active = false;
                }
                
                active = false;

                return true;
            }
        }

        if (_followers.Count > 0)
        {
            KPlayerMajor follower = _followers[_followers.Count - 1].majorPlayer;
            if (follower)
            {
                ReplaceInstance(follower);

                Vector3 lookPosition = this.lookPosition;
                follower.transform.position = _transform.position;
                follower.transform.rotation = _transform.rotation;
                follower.active = true;
                follower.velocity = velocity;
                follower.ManualUpdate();
                KGameCamera.PlayerOffset = (follower.lookPosition - lookPosition);

                foreach (KPlayerMinor other in _followers)
                {
                    other.active = false;
                }

                active = false;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds a rider to this mount. The count is read from Instance, not this form; at four or more
    /// riders the four-player effect starts.
    /// </summary>
    public virtual bool TryAttach(KPlayerMinor attacher)
    {
        if (IsMount() && TryAttach_P(attacher))
        {
            RaiseAttachEvent(attacher);
            OnAttach();

            // CHANGE:QT-0
            if(Instance.attacherCount >= 4)
            {
                fourPlayersBoom();
            }
            // CHANGE:QT-0

            return true;
        }
        return false;
    }

    // CHANGE:QT-0
    void fourPlayersBoom()
    {
        // Raises the magnet's attract radius to 50 and records the time; Update restores the
        // radius once more than one second has passed.
        KFuncMagnet.Instance.RaplaceAttractRadius(50.0f);
        KPlayerManager.Instance.attractTime = Time.time;
        KPlayerManager.Instance.isSetAttractTime = true;
        // fourPlayersSkill is cleared again in TryDetachAsLeader.
        KPlayerManager.Instance.fourPlayersSkill = true;
        KPlayerManager.Instance.CreatePlayersCollections();

        //QT-58 四猫吸收动效添加
        KGameCamera.Instance.PlayCameraFx("baozouFx");

        // The clip is loaded from Resources on each call.
        KSoundManager.PlayAudio(Resources.Load("Sounds/baozou") as AudioClip);
    }
    // CHANGE:QT-0

    public virtual bool TryMount(KPlayerMajor horsePlayer)
    {
        // The horse must have attach nodes; on success the pet is switched to its mounted
        // position.
        if (horsePlayer.IsMount() && TryMount_P(horsePlayer))
        {
            if(KPet.Instance)
            {
                KPet.Instance.isInMounts = true;
                KPet.Instance.setPosType(KPet.PosType.InMounts, false);
            }

            RaiseMountEvent(horsePlayer);
            OnMount();
            return true;
        }
        return false;
    }

    /// <summary>
    /// After the swap Instance is leadPlayer, so the check below counts its followers; three of
    /// them plus the leader make four, matching the four-rider threshold in TryAttach.
    /// </summary>
    public virtual bool TryFollow(KPlayerMajor leadPlayer)
    {
        if (leadPlayer.IsLeader() && TryFollow_P(leadPlayer))
        {
            RaiseFollowEvent(leadPlayer);
            OnFollow();

            // CHANGE:QT-0
            if(Instance.followerCount >= 3)
            {
                fourPlayersBoom();
            }
            // CHANGE:QT-0
            return true;
        }
        return false;
    }

    /// <summary>
    /// The public wrappers add the OnDetach hook, and TryDetachAsLeader also clears the four-player
    /// flag; TryDetachAll does neither.
    /// </summary>
    public bool TryDetachAsMount()//QT-32.下马PLAY动效
    {
        if(TryDetachAsMount_P())
        {
            OnDetach();
            return true;
        }
        return false;
    }

    public bool TryDetachAsLeader()
    {
        if (TryDetachAsLeader_P())
        {
            OnDetach();

            if(KPlayerManager.Instance.fourPlayersSkill)
            {
                KPlayerManager.Instance.fourPlayersSkill = false;
            }
            return true;
        }
        return false;
    }

    public bool TryDetachAll()
    {
        return TryDetachAll_P();
    }

    /// <summary>
    /// Ends a knocked-down form (tumble, piledrive). If it is in control, the normal form gets up
    /// where it lies and takes over; a dropped companion's body just goes.
    /// </summary>
    protected void GetUp()
    {
        KPlayerMajor player = majorPlayer;
        if (this == Instance && player)
        {
            ReplaceInstance(player);
            player.transform.position = _transform.position;
            player.transform.rotation = _transform.rotation;
            player.active = true;
            player.velocity = velocity;
            RaiseGetUpEvent(player);
        }
        active = false;
    }

    protected virtual void OnMount() { }
    protected virtual void OnFollow() { }
    protected virtual void OnAttach() { }
    protected virtual void OnDetach() { }
    protected virtual void OnDetachAll() { }

    /// <summary>
    /// Each add tells the minor its new holder before storing it; Insert puts it at index 0, Push
    /// appends.
    /// </summary>
    private void InsertAttacher(KPlayerMinor attacher)
    {
        attacher.OnAttach(this);
        _attachers.Insert(0, attacher);
    }

    private void PushAttacher(KPlayerMinor attacher)
    {
        attacher.OnAttach(this);
        _attachers.Add(attacher);
    }

    private void PushAttachers(List<KPlayerMinor> attachers)
    {
        foreach (KPlayerMinor attacher in attachers)
        {
            attacher.OnAttach(this);
        }
        _attachers.AddRange(attachers);
    }

    private void InsertFollower(KPlayerMinor follower)
    {
        follower.OnFollow(this);
        _followers.Insert(0, follower);
    }

    private void PushFollower(KPlayerMinor follower)
    {
        follower.OnFollow(this);
        _followers.Add(follower);
    }

    /// <summary>
    /// AddRange copies the references, so the source list can be cleared afterwards without
    /// affecting this one.
    /// </summary>
    private void PushFollowers(List<KPlayerMinor> followers)
    {
        foreach (KPlayerMinor follower in followers)
        {
            follower.OnFollow(this);
        }
        _followers.AddRange(followers);
    }

    /// <summary>
    /// Only the form in control, or any form while Instance is unset, records the path and places
    /// followers.
    /// </summary>
    private void UpdateFollowers()
    {
        if (Instance && this != Instance)
        {
            return;
        }

        Vector3 p0 = _transform.position;
        Vector3 p1 = g_historyPositions.lastItem;
        // A point is recorded only after moving more than 0.2 from the newest point, so standing
        // still does not flush the trail.
        if ((p0 - p1).sqrMagnitude > kFollowSeparationSqr)
        {
            g_historyPositions.Enqueue(p0);
        }

        int count = _followers.Count;
        if (count == 0)
        {
            return;
        }

        int i = 0;
        KPlayerMinor follower = _followers[0];
        float ds = 0.0f;
        // The first follower sits 0.2 further back than its followDistance; later ones are spaced
        // by followDistance alone from the one before. With followDistance 1, the first follower
        // is 1.2 behind along the path.
        float dl = follower.followDistance + kMinFollowSeparation;

        // The walk starts at the current position and steps through the history from newest to
        // oldest, summing segment lengths in ds.
        p1 = p0;
        // Followers still unplaced when the history runs out keep their previous positions.
        for (int j = 0; j < g_historyPositions.length; ++j)
        {
            p0 = g_historyPositions[j];
            float dr = Vector3.Distance(p0, p1);
            // The target distance falls within this segment, so the code interpolates to the exact
            // point. Since ds ≤ dl < ds + dr, the factor lies in [0, 1): with ds 1.0, dr 0.5 and
            // dl 1.2 it is 0.4.
            if (ds + dr > dl)
            {
                p1 = Vector3.Lerp(p1, p0, (dl - ds)/dr);
                // Perpendicular of the segment; as LookRotation's up vector it turns the
                // follower's right axis toward the leader.
                Vector3 normal = new Vector3(p0.y - p1.y, p1.x - p0.x, 0.0f);

                follower.transform.position = p1;
                follower.transform.rotation = Quaternion.LookRotation(Vector3.forward, normal);

                if (++i < count)
                {
                    follower = _followers[i];
                    // The next follower measures from the point just placed. The walk then resumes
                    // at the next history point, so the rest of the current segment is not
                    // counted.
                    ds = 0;
                    dl = follower.followDistance;
                }
                else
                {
                    break;
                }
            }
            else
            {
                p1 = p0;
                ds += dr;
            }
        }
    }

    /// <summary>
    /// Collects attach nodes and wires controller callbacks. PreCollisonHandler returns a value and
    /// is assigned, replacing any previous one; the other callbacks are added with +=.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _attachNodes = GetComponentsInChildren<KAttachNode>();

        _playerController = GetComponent<KPlayerController>();
        if(_playerController)
        {
            _playerController.PreCollisonHandler = PreCollision;
            _playerController.OnCollisionHandler += OnCollision;
            _playerController.OnJumpHandler += OnJump;
            _playerController.OnLandHandler += OnLand;
        }

        // Optional children are instantiated under this transform; the flame power-up also
        // receives the controller.
        if (paragliderPrefab)
        {
            _paragliderObj = TransformUtils.Instantiate(paragliderPrefab, _transform).GetComponent<KParaglider>();
        }

        if (flamePowerUpPrefab)
        {
            _flamePowerUpObj = TransformUtils.Instantiate(flamePowerUpPrefab, _transform).GetComponent<KFlamePowerUp>();
            _flamePowerUpObj.playerController = _playerController;
        }

        if (invulnerabilityFxPrefab)
        {
            _invulnerabilityObj = TransformUtils.Instantiate(invulnerabilityFxPrefab, _transform);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only an active form starts with invulnerability; setting it through the property also
        // shows the effect object.
        if(active)
        {
            invulnerabilityTime = 2.0f;// CHANGE: 小白倒地时无敌2秒
        }
    }

    /// <summary>
    /// Releases every attach node and forgets all companions, so a disabled form keeps no links;
    /// transitions copy the lists to the next form before deactivating this one.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        for (int i = 0; i < _attachNodes.Length; ++i)
        {
            _attachNodes[i].Pop();
        }
        _attachers.Clear();
        _followers.Clear();
    }

    /// <summary>
    /// The timer counts down only while active, and inside FixedUpdate Unity's Time.deltaTime
    /// returns the fixed step. On the ground walk is zeroed for this form and its followers; in the
    /// air, glide.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (active)
        {
            _invulnerabilityTimer -= Time.deltaTime;
            if (onGround)
            {
                walk = 0;
                foreach (KPlayerMinor minor in _followers)
                {
                    minor.walk = 0;
                }
            }
            else
            {
                glide = 0;
                foreach (KPlayerMinor minor in _followers)
                {
                    minor.glide = 0;
                }
            }
        }
    }

protected virtual void Update()
{
	if(active){
		// Followers are placed every frame while this form is active.
		UpdateFollowers();
	}
	// Checked by every enabled form each frame: more than one second after fourPlayersBoom the
	// magnet radius is reset and the flag cleared.
	if(KPlayerManager.Instance.isSetAttractTime && Time.time - KPlayerManager.Instance.attractTime >1.0f)
	{
		KPlayerManager.Instance.isSetAttractTime = false;
		KFuncMagnet.Instance.ResetAttractRaidus();
	}
}

}
