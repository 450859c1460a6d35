/// <summary>
/// On starts a sound (or a loop for its target), Off ends the target's loop.
/// </summary>
public enum AudioEventToggle
{
    On,
    Off,
}

/// <summary>
/// How a listener picks a source when all are in use; Oldest is the round-robin reuse of the oldest
/// source.
/// </summary>
public enum AudioStealingMode
{
    Oldest,
}

public enum AudioPlayMode
{
    Random,
    Shuffle,
    Sequence,
}

public enum AudioThemeTransitionType
{
    Crossfade,
}
