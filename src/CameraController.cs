/*
 * Follows the player each late update with smoothed motion and leads the view toward the fire
 * direction. This object's transform tracks the player at a fixed depth, while the main camera's
 * local position is eased back to zero after a shake moves it.
 */
using UnityEngine;
using Rewired;
using Fenvovia;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;


public class CameraController : Singleton<CameraController>
{
	public         float     duration;

	private Transform _transform;
	private Transform _cam_transform;

	private Vector3   _move_velocity;
	private Vector3   _cam_move_velocity;

	private Vector3   _aim_offset;
	private Vector3   _aim_velocity;

	public float distance        = 100f;
	public float smoothTime      = 0.2f;
	public float maxSpeed        = 1f;
	public float aimOffsetDistance = 1f;

	public float strength   = 3f;
	public int   vibrato    = 10;
	public float randomness = 90f;


	public CameraController()	{}

	/// <summary>
	/// Shake strength scales with factor_, so 0.5 gives half of strength; duration, vibrato and
	/// randomness stay fixed.
	/// </summary>
	public void Shake(float factor_)
	{
		Camera.main.DOShakePosition(duration, strength * factor_, vibrato, randomness, true);
	}


	void OnEnable()
	{
		_transform     = transform;
		_cam_transform = Camera.main.transform;
	}

	void OnDisable()
	{
	}


	void Update()
	{		
	}

	void LateUpdate()
	{
	    PlayerController player = GameManager.Instance.player;
		// With no player the aim offset eases to zero and the follow target becomes the origin at
		// the same depth.
		Vector2 fireAxis = player ? player.fireAxis : Vector2.zero;

		_aim_offset = Vector3.SmoothDamp(_aim_offset, fireAxis, ref _aim_velocity, smoothTime, maxSpeed, Chronos.deltaTime);

		Vector3 pos = _transform.position;
		Vector3 follow_position = player ? player.body.position.WithZ(-distance) : new Vector3(0, 0, -distance); 
		// The target is the player position pushed along the aim offset by aimOffsetDistance,
		// reached with the same smoothing and speed cap.
		_transform.position = Vector3.SmoothDamp(pos, follow_position + _aim_offset * aimOffsetDistance, ref _move_velocity, smoothTime, maxSpeed, Chronos.deltaTime);


		 // Eases any leftover local offset of the camera back to zero.
		 pos = _cam_transform.localPosition;
		_cam_transform.localPosition = Vector3.SmoothDamp(pos, Vector3.zero, ref _cam_move_velocity, smoothTime, maxSpeed, Chronos.deltaTime);
	}
}
