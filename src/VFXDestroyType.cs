/// <summary>
/// What ParticleSystemUtils.Spawn destroys once the system's duration is over.
/// </summary>
public enum VFXDestroyType
{
    None,
    Destroy,
    DestroyContainer,
}
