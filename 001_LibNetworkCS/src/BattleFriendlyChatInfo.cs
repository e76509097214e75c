/*
 * Holds one battle setup: a race, a buff, defence heroes, history rows and up to 512 structures,
 * all in fixed-size arrays. The constructor creates every slot once, and the slots are then
 * reused. Clear resets each slot in place and CopyMember fills this instance from another one slot
 * by slot, so neither call allocates, and both rely on the arrays the constructor built.
 */
using System.Runtime.CompilerServices;

public class BattleFriendlyChatInfo
{
    public byte _Race;
    public BattleBuff _Buff = new BattleBuff();
    public byte _DefenceHeroCnt;
    /// <summary>
    /// The hero count is kept in _DefenceHeroCnt; the array length stays DEFENCE_HERO_MAX whatever
    /// that count is.
    /// </summary>
    public HeroInfo[] _DefenceHeroes = new HeroInfo[ServerCommon.DEFENCE_HERO_MAX];  
    public BattleFriendlyChatHistory[] _Histories = new BattleFriendlyChatHistory[ServerCommon.BATTLE_HISTORY_MAX_CNT]; 
    public ushort _StructureCnt;
    public StructureInfo[] _Structures = new StructureInfo[512];

    /// <summary>
    /// Every slot is filled here so Clear and CopyMember can call into each element without null
    /// checks.
    /// </summary>
    public BattleFriendlyChatInfo()
    {
        for (int i = 0; i < _DefenceHeroes.Length; ++i)
            _DefenceHeroes[i] = new HeroInfo();
        for (int i = 0; i < _Histories.Length; ++i)
            _Histories[i] = new BattleFriendlyChatHistory();
        for (int i = 0; i < _Structures.Length; ++i)
            _Structures[i] = new StructureInfo();
    }

    public void Clear()
    {
        _Race = (byte)ClientDefine.eRace.eNone;
        _Buff.Clear();
        _DefenceHeroCnt = 0;
        for (int i = 0; i < ServerCommon.DEFENCE_HERO_MAX; ++i)
            _DefenceHeroes[i].Clear();
        for (int i = 0; i < ServerCommon.BATTLE_HISTORY_MAX_CNT; ++i)
            _Histories[i].Clear();        
        _StructureCnt = 0;
        for (int i = 0; i < 512; ++i)
            _Structures[i].Clear();
    }

    /// <summary>
    /// Nested objects are copied through their own CopyMember, so no element is shared with o. All
    /// 512 structure slots are copied whatever _StructureCnt holds.
    /// </summary>
    public void CopyMember(BattleFriendlyChatInfo o)
    {
        _Race = o._Race;
        _Buff.CopyMember(o._Buff);
        _DefenceHeroCnt = o._DefenceHeroCnt;
        for (int i = 0; i < ServerCommon.DEFENCE_HERO_MAX; ++i)
            _DefenceHeroes[i].CopyMember(o._DefenceHeroes[i]);
        for (int i = 0; i < ServerCommon.BATTLE_HISTORY_MAX_CNT; ++i)
            _Histories[i].CopyMember(o._Histories[i]);
        _StructureCnt = o._StructureCnt;
        for (int i = 0; i < 512; ++i)
            _Structures[i].CopyMember(o._Structures[i]);
    }
}
