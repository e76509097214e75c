/// <summary>
/// Positional from 0. Max is 3.
/// </summary>
public enum UpgradeType : byte
{
    Object,
    RaceSkill,
    UpgradeBuff,

    Max
}
