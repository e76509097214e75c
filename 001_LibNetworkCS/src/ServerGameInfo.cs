/*
 * Holds a game server's load snapshot: busy levels for network, database, log and AI threads,
 * per-race counts, and counts of NPCs, entities, summons, party units, groups and matches, guilds,
 * trades, dungeons, race wars and team wars. There is no constructor; the field initializers give
 * 0 and Clear resets all nineteen fields for reuse.
 */
using System;

public class ServerGameInfo
{
    /// <summary>
    /// Most fields are Int16 and top out at 32767; the race counts and GameNpc are Int32.
    /// </summary>
    public Int16 ThdNetworkBusy = 0;
    public Int16 ThdDbBusy = 0;
    public Int16 ThdLogBusy = 0;
    public Int16 ThdAIBusy = 0;
    public Int32 RaceHumanCnt = 0;
    public Int32 RaceElfCnt = 0;
    public Int32 RaceUndeadCnt = 0;
    public Int32 RaceOrcCnt = 0;
    public Int32 GameNpc = 0;
    public Int16 GameEntity = 0;
    public Int16 GameSummon = 0;
    public Int16 GamePartyUnit = 0;
    public Int16 GamePartyGroup = 0;
    public Int16 GamePartyMatch = 0;
    public Int16 GameGuild = 0;
    public Int16 GameTrade = 0;
    public Int16 GameDungeon = 0;
    public Int16 GameRacewar = 0;
    public Int16 GameTeamwar = 0;

    public void Clear()
    {
        ThdNetworkBusy = 0;
        ThdDbBusy = 0;
        ThdLogBusy = 0;
        ThdAIBusy = 0;
        RaceHumanCnt = 0;
        RaceElfCnt = 0;
        RaceUndeadCnt = 0;
        RaceOrcCnt = 0;
        GameNpc = 0;
        GameEntity = 0;
        GameSummon = 0;
        GamePartyUnit = 0;
        GamePartyGroup = 0;
        GamePartyMatch = 0;
        GameGuild = 0;
        GameTrade = 0;
        GameDungeon = 0;
        GameRacewar = 0;
        GameTeamwar = 0;
    }

    /// <summary>
    /// Copies the same nineteen fields Clear resets, in the same order.
    /// </summary>
    public void CopyMember(ServerGameInfo o)
    {
        ThdNetworkBusy = o.ThdNetworkBusy;
        ThdDbBusy = o.ThdDbBusy;
        ThdLogBusy = o.ThdLogBusy;
        ThdAIBusy = o.ThdAIBusy;
        RaceHumanCnt = o.RaceHumanCnt;
        RaceElfCnt = o.RaceElfCnt;
        RaceUndeadCnt = o.RaceUndeadCnt;
        RaceOrcCnt = o.RaceOrcCnt;
        GameNpc = o.GameNpc;
        GameEntity = o.GameEntity;
        GameSummon = o.GameSummon;
        GamePartyUnit = o.GamePartyUnit;
        GamePartyGroup = o.GamePartyGroup;
        GamePartyMatch = o.GamePartyMatch;
        GameGuild = o.GameGuild;
        GameTrade = o.GameTrade;
        GameDungeon = o.GameDungeon;
        GameRacewar = o.GameRacewar;
        GameTeamwar = o.GameTeamwar;
    }
}
