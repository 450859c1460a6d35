using System;

/// <summary>
/// A scene picked in the inspector, kept by its path.
/// </summary>
[Serializable]
public struct UnityScene
{
    public string path;
}
