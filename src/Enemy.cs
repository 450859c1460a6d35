/*
 * Runs an enemy as a Search/Pursue state machine re-evaluated on a randomised update timer.
 * Searching takes the first body found on the pursue layers, otherwise heading back to its spawn
 * point. Pursuing approaches, circles inside the target distance, backs away inside the close
 * distance, and drops the target beyond the search distance. Every physics step it may fire at an
 * in-range target with clear sight, then applies friction, acceleration and the arena clamp. Bomb
 * types die on reaching range and fire once as they die; zero health and game reset also kill it.
 */
using DG.Tweening;
using Fenvovia;
using UnityEngine;

public class Enemy : MonoBehaviour {
	private enum EnemyState {
		None,
		Search,
		Pursue,
	}

	[CategoryHeader("Debug")]
	public bool drawDebug;

	[CategoryHeader("Data")]
	public ActorData actor;
	public EnemyData enemy;
	public Bullet bulletBlueprint;

	[CategoryHeader("Sensor")]
	public ActorSensor avoidSensor;

	public SpriteRenderer[] renderers;
	public float fadeDuration = 1f;

	[CategoryHeader("VFX")]
	public GameObject deathSystem;

	private CircleCollider2D _collider;
	private Rigidbody2D _body;
	private Health _health;

	private EnumState<EnemyState> _state;

	private Transform _container;

	private float _update_timer;

	private Vector2 _move_axis;
	private Vector2 _move_vector;

	private Vector2 _spawn_point;

	private Vector2 _aim_vector;
	/// <summary>
	/// Seeded with a random fire-rate value, so the first shot waits a full interval.
	/// </summary>
	private float _fire_time;

	private Rigidbody2D _target;

	public CircleCollider2D bodyCollider { get {return _collider;} }
	public Rigidbody2D body { get {return _body;} }

	public bool hasTarget { get {return _target != null;} }

	public void Spawn(Vector2 position_) {
		transform.position = position_;
		_body.position = position_;
		_spawn_point = position_;
	}

	private void OnEnable() {
		_collider = gameObject.GetComponentOrDie<CircleCollider2D>();
		_body = gameObject.GetComponentOrDie<Rigidbody2D>();
		_health = gameObject.GetComponentOrDie<Health>();

		_state = new EnumState<EnemyState>(EnemyState.Search);
		_container = Utils.FindGameObjectOrDie("Dynamic Objects").transform;
		// A later Spawn call overwrites this with the given position.
		_spawn_point = _body.position;
		_fire_time = enemy.fireRate.random;

		foreach (var renderer in renderers) {
			renderer.color = renderer.color.WithAlpha(0f);
			renderer.DOFade(1f, fadeDuration);
		}

		if (AudioManager.HasInstance) {
			AudioManager.Instance.Trigger(gameObject, actor.spawnSFX);
		}

		if (GameManager.HasInstance) {
			// Removed again in OnDisable so a destroyed enemy is not called on reset.
			GameManager.Instance.OnGameReset += _OnGameReset;
		}
	}

	private void OnDisable() {
		if (GameManager.HasInstance) {
			GameManager.Instance.OnGameReset -= _OnGameReset;
		}
	}

	private void Update() {
		if (_health.isDead) {
			_Die(_body.position);
		}
	}

	private void FixedUpdate() {
		if (_TimerTick(ref _update_timer, ref enemy.updateRate)) {
			if (_state.Is(EnemyState.Search)) {
				_target = _FindTarget();

				if (hasTarget) {
					_state.Set(EnemyState.Pursue);
				} else if (Vector2.Distance(_body.position, _spawn_point) > enemy.pointThreshold) {
					_move_axis = (_spawn_point - _body.position).normalized;

					_Avoid();
				} else {
					_move_axis = Vector2.zero;
				}
			}

			if (_state.Is(EnemyState.Pursue)) {
				if (_LostSightOfTarget()) {
					_state.Set(EnemyState.Search);
					_target = null;
					_move_axis = Vector2.zero;
				} else {
					_Pursue();
					_Avoid();
				}
			}
		}

		if (_CanFire()) {
			// A bomb never shoots while alive; dying fires its single bullet.
			if (enemy.type == EnemyType.Bomb) {
				_Die(_body.position);
			} else {
				_aim_vector = (_target.position - _body.position).normalized;

				if (_TimerTick(ref _fire_time, ref enemy.fireRate) && _CheckSight()) {
					_Fire();
				}
			}
		} else {
			// With no target in range it faces and aims along its own motion.
			_aim_vector = _move_vector;
		}

		_CalculateMovement();

		// --- final movement ---
		_body.velocity *= actor.friction;
		_body.rotation = Geometry.AngleFromVector(_CanFire() ? _aim_vector : _move_vector);
		// ClampMagnitude keeps the position inside a circle around the world origin: with
		// arenaRange 10, a target of (12, 0) becomes (10, 0).
		_body.MovePosition(Vector2.ClampMagnitude(_body.position + (_move_vector * actor.speed), actor.arenaRange));
	}

	private void OnCollisionStay2D(Collision2D collision_) {
		if (collision_.gameObject.layer != enemy.wallLayer.index) {
			return;
		}

		if (collision_.contacts.Length > 0) {
			// On wall contact the steering axis becomes the first contact normal turned by 90,
			// steering along the wall rather than into it.
			_move_axis = Geometry.RotateVector2(collision_.contacts[0].normal, 90f);
		}
	}

	private void OnDrawGizmos() {
		if (drawDebug && enemy) {
			Draw.Circle(transform.position, enemy.searchDistance, Color.grey, 16f);
			Draw.Circle(transform.position, enemy.targetDistance, Color.white, 16f);
			Draw.Circle(transform.position, enemy.targetCloseDistance, Color.black, 16f);
		}
	}

	// ------------------------------------------------------------------------
	// private...
	// ------------------------------------------------------------------------

	private bool _TimerTick(ref float time_, ref FloatRange range_) {
		// Counts down by Chronos time; on expiry the overshoot carries over: 0.01 left minus 0.03
		// gives -0.02, and a drawn 0.5 becomes 0.48.
		time_ -= Chronos.deltaTime;

		if (time_ <= 0f) {
			time_ = range_.random - Mathf.Abs(time_);
			return true;
		}

		return false;
	}

	private bool _CanFire() {
		if (hasTarget) {
			var distance = Vector2.Distance(_target.position, _body.position);

			if (distance <= enemy.targetDistance) {
				return true;
			}
		}

		return false;
	}

	private bool _CheckSight() {
		// The ray starts at the muzzle offset and spans the full centre-to-centre distance;
		// anything on the dontShoot layers blocks the shot.
		var start = _body.position + (_aim_vector * enemy.fireOffset);
		var dist = Vector2.Distance(_target.position, _body.position);
		var hit = Physics2D.Raycast(start, _aim_vector, dist, enemy.dontShoot);
		
		Draw.Line(start, start + (_aim_vector * dist), Color.red);

		if (hit.collider == null) {
			return true;
		}

		return false;
	}

	private void _Fire() {
		var offset = _aim_vector * enemy.fireOffset;
		var start = _body.position + offset;
		var bullet = Instantiate(bulletBlueprint);
		
		bullet.transform.parent = _container;

		// Stops the new bullet from immediately hitting its shooter.
		Physics2D.IgnoreCollision(_collider, bullet.bodyCollider);

		bullet.Fire(start, _aim_vector);

		if (enemy.type == EnemyType.Bomb && CameraController.HasInstance) {
			CameraController.Instance.Shake(0.8f);
		}
	}

	private void _Avoid() {
		if (avoidSensor.hasTargets == false) {
			return;
		}

		var axis = _move_axis;

		foreach (var entry in avoidSensor.list) {
			if (entry == null) {
				continue;
			}

			var body = entry.GetComponent<Rigidbody2D>();

			if (body == null) {
				continue;
			}

			// Each neighbour adds a unit vector perpendicular to the line toward it, pushing the
			// steering sideways around it.
			var normal = (body.position - _body.position);
			var axis_vector = normal.normalized;

			axis_vector = Geometry.RotateVector2(axis_vector, 90f);

			Draw.Line(_body.position, _body.position + axis_vector, Color.cyan);
			
			axis += axis_vector;
		}

		axis /= avoidSensor.list.Count;
		_move_axis = axis.normalized;
	}

	private Rigidbody2D _FindTarget() {
		// A zero-distance circle cast acts as an overlap test; the first hit is taken, and its
		// rigidbody may be null, which keeps the state at Search.
		var hits = Physics2D.CircleCastAll(_body.position, enemy.searchDistance, Vector2.right, 0f, enemy.pursueLayers);

		if (hits == null || hits.Length == 0) {
			return null;
		}

		var hit = hits[0];

		return hit.collider.GetComponent<Rigidbody2D>();
	}

	private bool _LostSightOfTarget() {
		if (hasTarget) {
			var distance = Vector2.Distance(_target.position, _body.position);

			return distance > enemy.searchDistance;
		}

		return true;
	}

	private bool _Pursue() {
		var axis = (_target.position - _body.position).normalized;
		var distance = Vector2.Distance(_target.position, _body.position);

		if (distance <= enemy.targetDistance) {
			// Too close: reverse and back off. In range: turn perpendicular and circle. Beyond
			// range: head straight in.
			if (distance < enemy.targetCloseDistance) {
				_move_axis = Geometry.RotateVector2(axis, 180f);
			} else {
				_move_axis = Geometry.RotateVector2(axis, 90f);
			}
		} else {
			_move_axis = axis;
		}

		return true;
	}

	private void _Die(Vector2 position_) {
		if (enemy.type == EnemyType.Bomb) {
			// A bomb fires its bullet as it dies, including deaths from health or reset.
			_Fire();
		}

		var parent = Utils.FindGameObjectOrDie("Dynamic Objects").transform;

		ParticleSystemUtils.Spawn(deathSystem, parent, position_, Quaternion.identity, VFXDestroyType.Destroy);
		GameObject.Destroy(gameObject);
		// Destroy waits for the frame's end; disabled now, the physics steps left in this frame
		// do not kill it again.
		enabled = false;
	}

	private void _CalculateMovement() {
		// --- friction ---
		_move_vector *= actor.friction;

		// --- input ---
		_move_vector += (_move_axis * actor.acceleration);

		// --- clamp speed ---
		if (_move_vector.sqrMagnitude > 1f) {
			// Friction then acceleration, capped at unit length: with friction 0.9, acceleration
			// 0.2 and a full axis, speed goes 0.2, 0.38, 0.54 and reaches the cap of 1 on the
			// seventh step.
			_move_vector.Normalize();
		}

		Draw.Arrow(_body.position, _body.position + _move_axis, Color.gray, 0.2f);
		Draw.Arrow(_body.position, _body.position + _move_vector, Color.white, 0.2f);
	}

	private void _OnGameReset(EventBase e_) {
		_Die(_body.position);
	}
}
