/*
 * After Track, the ghost waits 0.2 s, flies to a target transform and parents itself there;
 * KickOff spawns an effect and returns it to the pool. Track and KickOff set the state field
 * directly, so only the state property updates the animator.
 */
using UnityEngine;

public class Ghost : MonoBehaviour {
	
	enum State {
		None,
		Kick,
		Track
	}
	
	public float trackspeed = 20.0f;
	public float minKickSpeed = 20.0f;
	public float maxKickSpeed = 30.0f;
	public Vector3 kickFxOffset = Vector3.zero;
	public GameObject kickFxPrefab = null;

	private State _state = State.None;
	private float _stateTime = 0.0f;
	private Vector3 _velocity = Vector3.zero;
	private Vector3 _trackPoint = Vector3.zero;

	private Animator _animatorObj = null;
	private Transform _trackTransform = null;
	
	private State state {
		get {
			return _state;
		}
		
		set {
			_state = value;
			_stateTime = Time.time;

			if (_animatorObj) {
				_animatorObj.SetInteger(KDefine.StateHash, (int)value);
				if (value != State.None) {
					if (value == State.Kick)
						_animatorObj.SetInteger("TapState", Random.Range(0, 3));
				}
			}
		}
	}
	
	public void Track(Vector3 position, Transform transform) {
		_state = State.Track;
		_stateTime = Time.time;
		_trackPoint = position;
		_velocity = new Vector3(trackspeed, 0.0f, 0.0f);
		_trackTransform = transform;
	}
	
	public void KickOff() {
		_state = State.Kick;
		_stateTime = Time.time;
		transform.parent = null;
		
		if (kickFxPrefab)
			KSpawnPool.Spawn(kickFxPrefab, transform.position, transform.rotation);
		
		Despawn();
	}
	
	public void Despawn() {
		KSpawnPool.Despawn(gameObject);
	}

	void Awake() {
	}

	void OnEnable() {
		_state = State.None;
		_stateTime = 0.0f;
		_trackTransform = null;
	}

	void Start() {
	}
	
	void Update() {
		if (_state == State.Kick) {
			if ((Time.time - _stateTime) > 1.0f) {
				Despawn();
			}
			else {
				// Kick flight applies a downward pull of 10 per second squared to the velocity for
				// one second, then despawns.
				_velocity.y += -10.0f * Time.deltaTime;
				transform.position += _velocity * Time.deltaTime;
			}
		}
		else if (_state == State.Track) {
			if ((Time.time - _stateTime) < 0.2f)
				return;
		
			// Gap from the tracked transform to _trackPoint, read as a point in the ghost's own
			// local space.
			Vector3 toTrack = _trackTransform.position - transform.TransformPoint(_trackPoint);
			float distanceToTrack = toTrack.magnitude;
			
			if (distanceToTrack > 0.1f) {
				Vector3 toTrackDirection = toTrack * (1.0f / distanceToTrack);
				// Speed grows with distance: 5 units away with trackspeed 20 gives 25 units per
				// second, so distant ghosts catch up faster.
				float trackSpeed = distanceToTrack + _velocity.x;
				float trackDistance = trackSpeed * Time.deltaTime;
				transform.position += toTrackDirection * trackDistance;
			}
			else {
				// Within 0.1 units it snaps by parenting to the target at local offset _trackPoint
				// and stops tracking.
				transform.parent = _trackTransform;
				transform.localPosition = _trackPoint;
				_state = State.None;
				_stateTime = Time.time;
			}
		}
	}
}
