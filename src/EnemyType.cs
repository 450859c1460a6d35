/// <summary>
/// A Shooter fires at its target; a Bomb dies in a blast when in range.
/// </summary>
public enum EnemyType
{
    Shooter,
    Bomb,
}
