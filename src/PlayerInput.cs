/*
 * Wraps one Rewired player slot. Enabling looks up the player by its serialized id, takes its
 * first joystick and labels it PlayStation or Xbox by name. Axis reads pass through a deadzone
 * curve; axis and button reads return zero or false while the matching lock flag is set. Vibration
 * calls pass through only to a joystick that supports vibration.
 */
using Rewired;
using UnityEngine;

[System.Serializable]
public class PlayerInput : MonoBehaviour, IInput {
	private const float AXIS_DEADZONE = 0.05f;
	private const float AXIS_EDGEZONE = 0.1f;

	[SerializeField]
	private RewiredID _rewired_id;

	private JoystickID _joystick_id;
	private Player _player;
	private Joystick _joystick;
	private PlayerInputLock _lock_input;

	public JoystickID joystickId { get {return _joystick_id;} }
	/// <summary>
	/// Reads motor 0.
	/// </summary>
	public float vibrationStrength { get {return GetVibration(0);} }

	public void SetMapsEnabled(int category_id_, bool enabled_) {
		_player.controllers.maps.SetMapsEnabled(enabled_, category_id_);
	}

	public void SetMapsEnabled(int category_id_, ControllerType controller_type_, bool enabled_) {
		_player.controllers.maps.SetMapsEnabled(enabled_, controller_type_, category_id_);
	}

	public float GetAxis(int action_id_) {
		return _AdjustForDeadzone(_GetAxis(action_id_));
	}

	public Vector2 GetAxisVector(int action_id_x_, int action_id_y_) {
		var locked = _lock_input.HasFlag(PlayerInputLock.Axis);

		// When locked, both axes are zero, not just one.
		return locked ? Vector2.zero : new Vector2(GetAxis(action_id_x_), GetAxis(action_id_y_));
	}

	public void SetVibration(float left_, float right_) {
		if (_joystick != null && _joystick.supportsVibration) {
			_joystick.SetVibration(left_, right_);
		}
	}

	public void StopVibration() {
		if (_joystick != null && _joystick.supportsVibration) {
			_joystick.StopVibration();
		}
	}

	public float GetVibration(int motor_) {
		if (_joystick != null && _joystick.supportsVibration) {
			return _joystick.GetVibration(motor_);
		}

		return 0f;
	}

	public bool IsActionActivated(int action_id_) {
		var locked = _lock_input.HasFlag(PlayerInputLock.Action);

		return locked ? false : _player.GetButtonDown(action_id_);
	}

	public bool IsActionDeactivated(int action_id_) {
		var locked = _lock_input.HasFlag(PlayerInputLock.Action);

		return locked ? false : _player.GetButtonUp(action_id_);
	}

	public bool IsActionActive(int action_id_) {
		var locked = _lock_input.HasFlag(PlayerInputLock.Action);

		return locked ? false : _player.GetButton(action_id_);
	}

	public void SetRewiredID(RewiredID id_) {
		// Stops the old joystick before it is replaced.
		StopVibration();

		_rewired_id = id_;
		_player = ReInput.players.GetPlayer((int) _rewired_id);

		if (_player == null) {
			D.LogError("No player found for rewired id: " + _rewired_id);
			// The previous joystick and its id stay in place.
			return;
		}

		if (_player.controllers.joystickCount > 0) {
			// Only the first joystick is considered.
			_joystick = _player.controllers.Joysticks[0];

			// The match is case-insensitive, and "sony" is checked before "xinput".
			if (_joystick.name.IndexOf("sony", System.StringComparison.OrdinalIgnoreCase) >= 0) {
				_joystick_id = JoystickID.PlayStation4;
			} else if (_joystick.name.IndexOf("xinput", System.StringComparison.OrdinalIgnoreCase) >= 0) {
				_joystick_id = JoystickID.XboxOne;
			} else {
				_joystick_id = JoystickID.Unknown;
			}
		} else {
			// The joystick id keeps its previous value here.
			_joystick = null;
		}
	}

	private void OnEnable() {
		SetRewiredID(_rewired_id);
	}

	private void OnDisable() {
		StopVibration();

		_joystick = null;
		_player = null;
		_joystick_id = JoystickID.None;
	}

	private float _GetAxis(int action_id_) {
		return _player.GetAxis(action_id_);
	}

	private float _AdjustForDeadzone(float axis_) {
		var abs = Mathf.Abs(axis_);

		// Example: 0.05 or less gives 0; above 0.9 gives ±1; 0.5 maps to 0.45 / 0.85 ≈ 0.53,
		// squared ≈ 0.28.
		if (abs <= AXIS_DEADZONE) {
			return 0f;
		}

		var sign = Mathf.Sign(axis_);

		if (abs > 0.9f) {
			return sign;
		}

		// Rescales 0.05 to 0.9 onto 0 to 1, so the curve has no jump at either edge.
		axis_ = (abs - AXIS_DEADZONE) / (1f - AXIS_DEADZONE - AXIS_EDGEZONE);

		// Squaring flattens small deflections and gives finer control near centre; the sign is put
		// back afterwards.
		axis_ = Mathf.Pow(axis_, 2f) * sign;
		axis_ = Mathf.Clamp(axis_, -1f, 1f);

		return axis_;
	}
}
