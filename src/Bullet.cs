/*
 * A projectile with two modes. With positive speed it moves a fixed distance each physics step
 * until the next step would reach its range. With zero or negative speed it hits everything within
 * its range at once. Touching any trigger destroys it, but only colliders on the damage layers
 * take damage, optionally scaled by a falloff curve. Fire relies on the body cached in OnEnable,
 * so it must follow activation.
 */
using Fenvovia;
using UnityEngine;

public class Bullet : MonoBehaviour {
	[CategoryHeader("Settings")]
	public BulletData data;

	[CategoryHeader("SFX")]
	public AudioData shoot;

	[CategoryHeader("VFX")]
	public GameObject deathSystem;

	private Collider2D _collider;
	private Rigidbody2D _body;

	private Vector2 _start;
	private Vector2 _direction;

	public Collider2D bodyCollider { get {return _collider;} }
	public Rigidbody2D body { get {return _body;} }

	public void Fire(Vector2 position_, Vector2 direction_) {
		_start = position_;
		_direction = direction_;
		_body.position = position_;
		transform.position = position_;

		if (AudioManager.HasInstance) {
			AudioManager.Instance.Trigger(gameObject, shoot);
		}

		if (data.speed <= 0f) {
			// Instant mode: a circle of radius range swept a distance of 1 collects every
			// damage-layer collider around the firing point.
			var hits = Physics2D.CircleCastAll(position_, data.range, Vector2.right, 1f, data.damageLayers);

			foreach (var hit in hits) {
				_DealDamage(hit.collider);
			}

			// Dies at the firing point on the same call, with no travel.
			_Die(position_);
		}
	}

	private void OnEnable() {
		_collider = gameObject.GetComponentOrDie<Collider2D>();
		_body = gameObject.GetComponentOrDie<Rigidbody2D>();
	}

	private void OnDisable() {
		
	}

	private void FixedUpdate() {
		var position = _body.position;
		// Speed is distance per physics step, not per second; with speed 0.5 and range 10 the
		// bullet dies on the step that would take it 10 units from its start.
		var next_position = position + (_direction * data.speed);

		if (Vector2.Distance(_start, next_position) >= data.range) {
			_Die(next_position);
		} else {
			_body.MovePosition(next_position);
		}
	}

	private void OnTriggerEnter2D(Collider2D collider_) {
		// Layer index to bit, e.g. layer 8 gives 256, then tested against the damage mask.
		var layer_mask = 1 << collider_.gameObject.layer;

		if ((layer_mask & data.damageLayers.value) > 0) {
			_DealDamage(collider_);
		}

		// Any trigger contact ends the bullet, damaging or not.
		_Die(_body.position);
	}

	private void _DealDamage(Collider2D collider_) {
		var health = collider_.GetComponent<Health>();

		if (health) {
			var damage = data.damage;

			if (data.falloffDamage) {
				var distance = Vector2.Distance(_body.position, collider_.attachedRigidbody.position);
				// Falloff input is the bullet-to-body distance, placed within the span from 2 to 2
				// plus range.
				var normal_value = Math.NormalizeClamped(distance, 2f, 2f + data.range);
				
				damage *= data.falloffCurve.Evaluate(normal_value);
			}

			health.Damage(damage);
		}
	}

	private void _Die(Vector2 position_) {
		var parent = Utils.FindGameObjectOrDie("Dynamic Objects").transform;

		ParticleSystemUtils.Spawn(deathSystem, parent, position_, Quaternion.identity, VFXDestroyType.Destroy);
		GameObject.Destroy(gameObject);
	}
}
