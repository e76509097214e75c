
/// <summary>
/// Offence global buff kinds as bytes: HP 0, Damage 1 and Mana 2, where aliases share those values,
/// and Max 3 is the count.
/// </summary>
public enum GlobalBuffOffenceKind : byte
{
    HP = 0,
    Hp = HP,
    Offence = HP,
    Damage = 1,
    Atk    = Damage,
    Attack = Damage,
    Dps    = Damage,
    Defence = Damage,
    Mana = 2,
    SkillMana = Mana,
    
    Max = 3,
}
