
/// <summary>
/// Defence global buff kinds as bytes: HP and its aliases are 0, Damage is 1, and Max 2 counts the
/// kinds.
/// </summary>
public enum GlobalBuffDeffenceKind : byte
{
    HP				= 0,
    Hp				= HP,
    UP_Hp			= HP,
    Damage			= 1,
    UP_Atk			= Damage,
    
    Max				= 2,
}
