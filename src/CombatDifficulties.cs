/// <summary>
/// Combat difficulty: Elite and Boss give node types 1 and 2, and the others give 0.
/// </summary>
public enum CombatDifficulties
{
    Normal1,
    Normal2,
    Normal3,
    Elite,
    Boss
}
