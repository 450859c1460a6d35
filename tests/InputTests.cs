/*
 * Exercises PlayerInput against attached joysticks and Rewired player 0, covering stick shaping,
 * input locks, pad identification and vibration routing. Each test sets axes or buttons, advances
 * frames with Run, then reads the results back through PlayerInput.
 */
using Rewired;
using UnityEngine;
using Xunit;
using B = Builders;

public class InputTests : World
{
    [Fact]
    public void PadDeadzoneCurveSnap()
    {
        B.Dynamic();
        ReInput.AttachJoystick(0, "Sony DualShock 4", true);
        // The -0.04f value lies inside the deadzone, so the second fire component comes out 0.
        B.Axes(0, 0, 0.5f, -0.04f);
        PlayerController player = Object.Instantiate(B.Player());
        PlayerInput input = player.GetComponent<PlayerInput>();
        Run(1);
        Assert.True(player.fireAxis == new Vector2(0.28027681f, 0) && input.joystickId == JoystickID.PlayStation4);
        // Expected values fit sign(x)·((|x|−0.05)/0.85)²; for example, 0.5 gives (0.45/0.85)² ≈
        // 0.2803, 0.05 and below give 0, and 0.91 snaps to 1.
        float[] raw = { 0.05f, 0.06f, -0.5f, 0.8f, 0.91f, -1 }, cooked = { 0, 0.00013841f, -0.28027681f, 0.77854671f, 1, -1 };
        for (int i = 0; i < raw.Length; ++i)
        {
            ReInput.players.GetPlayer(0).SetAxis(0, raw[i]);
            Assert.Equal(cooked[i], input.GetAxis(0), 6);
        }
    }

    [Fact]
    public void LocksAndButtons()
    {
        PlayerInput input = new GameObject().AddComponent<PlayerInput>();
        Player pad = ReInput.players.GetPlayer(0);
        B.Axes(1, -1, 0, 0);
        pad.SetButton(5, true);
        Run(1);
        B.Set(input, "_lock_input", PlayerInputLock.Axis);
        // The axis lock zeroes the stick vector but leaves button 5 reporting both
        // pressed-this-frame and held.
        Assert.True(input.GetAxisVector(0, 1) == Vector2.zero && input.IsActionActivated(5) && input.IsActionActive(5));
        B.Set(input, "_lock_input", PlayerInputLock.Action);
        Assert.True(input.GetAxisVector(0, 1) == new Vector2(1, -1) && !input.IsActionActivated(5) && !input.IsActionActive(5));
        pad.SetButton(5, false);
        Run(1);
        // A release made under the action lock is held back and is only reported once the lock is
        // lifted.
        Assert.False(input.IsActionDeactivated(5));
        B.Set(input, "_lock_input", PlayerInputLock.None);
        Assert.True(input.IsActionDeactivated(5) && !input.IsActionActive(5));
    }

    [Fact]
    public void PadTypeAndVibration()
    {
        Joystick xbox = ReInput.AttachJoystick(1, "XInput Gamepad 1", true);
        ReInput.AttachJoystick(2, "Generic USB Pad", false);
        PlayerInput input = new GameObject().AddComponent<PlayerInput>();
        input.SetRewiredID((RewiredID)1);
        input.SetVibration(0.3f, 0.7f);
        Assert.True(input.joystickId == JoystickID.XboxOne && input.GetVibration(1) == 0.7f);
        input.SetRewiredID((RewiredID)2);
        input.SetVibration(1, 1);
        // After the switch, the earlier XInput pad's motor is back at 0, and the unidentified pad
        // takes no vibration.
        Assert.True(input.joystickId == JoystickID.Unknown && xbox.GetVibration(1) == 0 && input.vibrationStrength == 0);
        input.enabled = false;
        // Disabling the component drops the pad identity to None.
        Assert.Equal(JoystickID.None, input.joystickId);
    }
}
