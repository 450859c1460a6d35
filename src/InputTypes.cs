using System;

/// <summary>
/// Rewired action ids of the axes PlayerController reads.
/// </summary>
public enum ActionID
{
    Move_X = 0,
    Move_Y = 1,
    Fire_X = 2,
    Fire_Y = 3,
}

/// <summary>
/// Rewired player id; the default is the first player.
/// </summary>
public enum RewiredID
{
    Player1 = 0,
}

/// <summary>
/// Pad type of the player's first joystick; None while no player is resolved.
/// </summary>
public enum JoystickID
{
    None,
    Unknown,
    PlayStation4,
    XboxOne,
}

/// <summary>
/// Which kinds of input PlayerInput reads as idle.
/// </summary>
[Flags]
public enum PlayerInputLock
{
    None = 0,
    Axis = 1 << 0,
    Action = 1 << 1,
}

/// <summary>
/// Implemented by PlayerInput.
/// </summary>
public interface IInput
{
}
