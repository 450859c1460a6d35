/*
 * Tracks hit points. Enabling copies the configured health into a private counter, each Damage
 * subtracts, optionally shakes the camera and plays a sound, and isDead is read by other
 * components.
 */
using Fenvovia;
using UnityEngine;

public class Health : MonoBehaviour {
	public float health = 1f;
	public bool shake;
	public AudioData takeDamage;

	private float _health;

	public bool isDead { get {return _health <= 0f;} }

	public void Damage(float amount_) {
		// Not clamped; the counter may go below zero.
		_health -= amount_;

		if (shake && CameraController.HasInstance) {
			CameraController.Instance.Shake(0.05f);
		}

		if (AudioManager.HasInstance) {
			AudioManager.Instance.Trigger(gameObject, takeDamage);
		}
	}

	private void OnEnable() {
		_health = health;
	}

	private void OnDisable() {
		
	}

	private void Update() {
		
	}
}
