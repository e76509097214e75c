/// <summary>
/// Values are positional from Hall = 0, so new kinds belong only just before Max. Max is 19.
/// </summary>
public enum StructureKind : byte
{
    /// <summary>
    /// Hall must remain 0, because later kinds count up from it.
    /// </summary>
    Hall = 0,                   //건설센터(마을본부)
    Builder,
    Produce,                    //생산건물
    Storage,                    //저장고
    Barrack,                    //병영
    Camp,                       //야영지
    Hero,                       //영웅관
    Guild,                      //길드시설
    Defence,
    DefenceSpecial,             //특수방어시설( 기획보안때문에 넣어놓음 )
    GlobalBuff,                 //지역버프시설
    Reward,                     //보상 시설
    Gather,                     //수금실
    RaceSkill,
    Mine,
    HeroCamp,
    HeroDefence,
    AncientTowerLab,
    AncientTower,
    Max
}
