/*
 * Drives the player from twin-stick input. Update reads the move and fire axes, handles death,
 * then fires on a cooldown. FixedUpdate integrates the move vector and writes the position
 * directly, clamped to a circle of arenaRange around the origin. Bullets spawn offset along the
 * aim direction and ignore the player's collider. Death spawns the effect, queues destruction,
 * invokes OnDeath and shakes the camera hard.
 */
using DG.Tweening;
using Fenvovia;
using UnityEngine;

[RequireComponent(typeof(Collider2D))][RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour {
	public ActorData actor;
	public PlayerData player;

	public SpriteRenderer[] renderers;
	public float fadeDuration = 1f;
	public Bullet bulletBlueprint;

	public GameObject deathSystem;

	public EventHook OnDeath;

	private Collider2D _collider;
	private Rigidbody2D _body;
	private PlayerInput _input;
	private Health _health;

	private Vector2 _move_axis;
	private Vector2 _fire_axis;

	private Vector2 _move_vector;

	private Transform _container;

	/// <summary>
	/// Seconds left before the next shot, never below zero.
	/// </summary>
	private float _cooldown;

	public Rigidbody2D body { get {return _body;} }

	public Vector2 fireAxis { get {return _fire_axis;} }

	public void Teleport(Vector2 position_) {
		_body.position = position_;
		transform.position = position_;
	}

	private void OnEnable() {
		_collider = gameObject.GetComponentOrDie<Collider2D>();
		_body = gameObject.GetComponentOrDie<Rigidbody2D>();
		_input = gameObject.GetComponentOrDie<PlayerInput>();
		_health = gameObject.GetComponentOrDie<Health>();
		_container = Utils.FindGameObjectOrDie("Dynamic Objects").transform;

		foreach (var renderer in renderers) {
			renderer.color = renderer.color.WithAlpha(0f);
			renderer.DOFade(1f, fadeDuration);
		}

		if (AudioManager.HasInstance) {
			AudioManager.Instance.Trigger(gameObject, actor.spawnSFX);
		}
	}

	private void OnDisable() {
		
	}

	private void Update() {
		_move_axis = _input.GetAxisVector((int) ActionID.Move_X, (int) ActionID.Move_Y);
		_fire_axis = _input.GetAxisVector((int) ActionID.Fire_X, (int) ActionID.Fire_Y);

		if (_health.isDead) {
			// Death is checked before firing, and a dead player fires no more.
			Die(_body.position);
			return;
		}

		_Fire();

		Draw.Arrow(_body.position, _body.position + _fire_axis, Color.red, 0.2f);
	}

	private void FixedUpdate() {
		_CalculateMovement();

		// Faces the fire direction while the fire stick is held, otherwise the direction of
		// motion.
		_body.rotation = Geometry.AngleFromVector(_IsFireing() ? _fire_axis : _move_vector);
		// Assigning position moves the body instantly, instead of sweeping it as MovePosition does
		// in Enemy.
		_body.position = Vector2.ClampMagnitude(_body.position + (_move_vector * actor.speed), actor.arenaRange);
	}

	private void OnDrawGizmos() {
		if (actor) {
			DrawGizmo.Circle(Vector2.zero, actor.arenaRange, Color.black, 32);
		}		
	}

	public void Die(Vector2 position_) {
		var parent = Utils.FindGameObjectOrDie("Dynamic Objects").transform;

		ParticleSystemUtils.Spawn(deathSystem, parent, position_, Quaternion.identity, VFXDestroyType.Destroy);
		// Destroy takes effect at frame end, so the callbacks below still run.
		GameObject.Destroy(gameObject);

		if (OnDeath != null) {
			// Listeners receive a null event.
			OnDeath.Invoke(null);
		}

		if (CameraController.HasInstance) {
			CameraController.Instance.Shake(1f);
		}
	}

	private bool _IsFireing() {
		// A threshold of 0.1 on squared length means a stick deflection of about 0.32.
		return _fire_axis.sqrMagnitude >= 0.1f;
	}

	private void _Fire() {
		// The cooldown runs down every frame, even while not firing.
		_cooldown = Mathf.Max(_cooldown - Chronos.deltaTime, 0f);

		if (_IsFireing() == false) {
			return;
		}

		if (_cooldown > 0f) {
			return;
		}

		if (CameraController.HasInstance) {
			CameraController.Instance.Shake(0.05f);
		}

		// The cooldown is zero here, so the next shot waits exactly fireRate.
		_cooldown = player.fireRate - Mathf.Abs(_cooldown);

		var aim_offset = (_fire_axis.normalized * player.aimOffset);
		var bullet = Instantiate(bulletBlueprint);
	
		bullet.transform.parent = _container;

		Physics2D.IgnoreCollision(_collider, bullet.bodyCollider);

		bullet.Fire(_body.position + aim_offset, _fire_axis.normalized);
	}

	private void _CalculateMovement() {
		// --- friction ---
		_move_vector *= actor.friction;

		// --- input ---
		_move_vector += (_move_axis * actor.acceleration);

		// --- clamp speed ---
		if (_move_vector.sqrMagnitude > 1f) {
			_move_vector.Normalize();
		}

		Draw.Arrow(_body.position, _body.position + _move_axis, Color.gray, 0.2f);
		Draw.Arrow(_body.position, _body.position + _move_vector, Color.white, 0.2f);
	}
}
