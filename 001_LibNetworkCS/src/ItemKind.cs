
/// <summary>
/// Item kind, which has only Skill 0 below Max 1.
/// </summary>
public enum ItemKind : byte
{
    Skill = 0,

    Max = 1,
}
