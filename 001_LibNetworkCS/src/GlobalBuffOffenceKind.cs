
public enum GlobalBuffOffenceKind : byte
{
    HP = 0,
    Damage = 1,
    Mana = 2,
    
    /// <summary>
    /// Max equals the kind count (3), usable as an array length or loop bound.
    /// </summary>
    Max = 3,
}
