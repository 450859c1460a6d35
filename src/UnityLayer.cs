using System;

/// <summary>
/// A single physics layer picked in the inspector; unset it is layer 0 (Default).
/// </summary>
[Serializable]
public struct UnityLayer
{
    public int index;
}
