/// <summary>
/// Index values from Hero = 0. The trailing comments list per-unit positions. Max is 11.
/// </summary>
public enum StructureStorageGroupIdx : byte
{
    Hero = 0,
    Unit_1,         //Tr=0, Def=1,Los=2,Sup=3
    Unit_2,         //Tr=1, Def=2,Los=3,Sup=4
    Unit_3,         //Tr=2, Def=3,Los=4,Sup=5
    Unit_4,         //Tr=3, Def=4,Los=5,Sup=6
    Unit_5,         //Tr=4, Def=5,Los=6,Sup=7
    Unit_6,         //Tr=5, Def=6,Los=7,Sup=8
    Unit_7,         //Tr=6, Def=7,Los=8,Sup=9
    Unit_GuildTw,
    Unit_Summon,
    Boss,
    
    Max
}
