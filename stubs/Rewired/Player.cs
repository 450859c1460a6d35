// Stand-in for Rewired's Player and Joystick (the controller library, not to be had here): action values the host sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        private struct Button { public bool pressed; public int frame; }

        private readonly Dictionary<int, float> _axes = new Dictionary<int, float>();
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player(int id_) { }

        // ---
        /// <summary>While all of the player's maps are off, axes read zero and buttons released.</summary>
        public float GetAxis(int actionId_) => controllers.maps._AnyEnabled() && _axes.TryGetValue(actionId_, out float value) ? value : 0f;
        public bool GetButton(int actionId_) => _Button(actionId_).pressed;

        /// <summary>
        /// Only in the first frame after the change (Rewired reads the pads as a frame starts): a button the host
        /// presses between frames reads down in the next frame (Time.frameCount + 1) and until another starts.
        /// </summary>
        public bool GetButtonDown(int actionId_) => _Button(actionId_) is { pressed: true } button && button.frame + 1 == Time.frameCount;

        /// <summary>Only in the first frame after the release, as GetButtonDown.</summary>
        public bool GetButtonUp(int actionId_) => _Button(actionId_) is { pressed: false } button && button.frame + 1 == Time.frameCount;

        // ---
        /// <summary>Host API (not Rewired's): the action's axis value, -1..1.</summary>
        public void SetAxis(int actionId_, float value_) { _axes[actionId_] = Math.Clamp(value_, -1f, 1f); }

        /// <summary>Host API (not Rewired's): presses or releases the action's button; a change marks the frame.</summary>
        public void SetButton(int actionId_, bool pressed_)
        {
            _buttons.TryGetValue(actionId_, out Button button);
            if (button.pressed != pressed_)
                _buttons[actionId_] = new Button { pressed = pressed_, frame = Time.frameCount };
        }

        private Button _Button(int actionId_)
        {
            if (!controllers.maps._AnyEnabled() || !_buttons.TryGetValue(actionId_, out Button button))
                return new Button { pressed = false, frame = int.MinValue };
            return button;
        }

        // ---
        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> _joysticks = new List<Joystick>();

            public int joystickCount { get { return _joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return _joysticks.AsReadOnly(); } }
            public MapHelper maps { get; } = new MapHelper();

            // ---
            /// <summary>Map on/off states by controller type and category; every type starts with category 0 on.</summary>
            public sealed class MapHelper
            {
                private static readonly ControllerType[] _types = (ControllerType[]) Enum.GetValues(typeof(ControllerType));
                private readonly Dictionary<(ControllerType, int), bool> _enabled = new Dictionary<(ControllerType, int), bool>();

                internal MapHelper()
                {
                    foreach (ControllerType type in _types)
                        _enabled[(type, 0)] = true;
                }

                public void SetMapsEnabled(bool state_, int categoryId_)
                {
                    foreach (ControllerType type in _types)
                        _enabled[(type, categoryId_)] = state_;
                }

                public void SetMapsEnabled(bool state_, ControllerType controllerType_, int categoryId_)
                {
                    _enabled[(controllerType_, categoryId_)] = state_;
                }

                internal bool _AnyEnabled() { return _enabled.ContainsValue(true); }
            }
        }
    }

    // ---
    public sealed class Joystick
    {
        private readonly float[] _motors = new float[2];

        public string name { get; }
        public bool supportsVibration { get; }
        public int vibrationMotorCount { get { return supportsVibration ? _motors.Length : 0; } }

        internal Joystick(string name_, bool supportsVibration_)
        {
            name = name_;
            supportsVibration = supportsVibration_;
        }

        /// <summary>Motor levels 0..1 (ignored by a pad without vibration).</summary>
        public void SetVibration(float leftMotorLevel_, float rightMotorLevel_)
        {
            if (!supportsVibration)
                return;
            _motors[0] = Math.Clamp(leftMotorLevel_, 0f, 1f);
            _motors[1] = Math.Clamp(rightMotorLevel_, 0f, 1f);
        }

        public void StopVibration() { Array.Clear(_motors); }

        public float GetVibration(int motorIndex_)
        {
            return motorIndex_ >= 0 && motorIndex_ < vibrationMotorCount ? _motors[motorIndex_] : 0f;
        }
    }
}
