
/// <summary>
/// Game object kinds Creature 0, Structure 1 and Item 2, with Max 3 counting them. HERO 4 and NONE
/// 5 lie beyond Max.
/// </summary>
public enum ObjectType : byte
{
    Creature        = 0,
    CREATURE        = Creature,
    UNIT_MONSTER    = Creature,
    Structure       = 1,
    STRUCTURE       = Structure,
    Build           = Structure,
    STRUCTURE_GATHER = Structure,
    Item            = 2,

    Max             = 3,
    MAX             = Max,
    HERO            = 4,
    NONE            = 5,
}
