/*
 * Client-side request layer for a game protocol: it keeps a table of TCP sessions keyed by integer
 * id and turns each game request into a packet sent over one of them. Every public sender builds a
 * fresh PacketWriter, writes a packet ID with its declared payload byte count, appends the fields
 * in a fixed order, and passes it to the private Send. Send looks up the session, encrypts by
 * default, and for acknowledged requests refuses to resend a packet ID the session still reports
 * as locked. Sessions must be created with Connect or ConnectURL before anything is sent to that
 * id, and Update must be called repeatedly to run each session's receive handler. The DEBUG symbol
 * defined here keeps the Debug.Assert in Send compiled in.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Diagnostics;
using System.Net;
using SuperSocket.ClientEngine;


/// <summary>
/// Every request goes out through one of the sessions in m_dicTcpSession. Methods taking a
/// ServerType cast it to int, so they address the same table as the methods taking a plain int id,
/// and the session must have been connected under that numeric value.
/// </summary>
public class NetworkMgr : Error
{
    /// <summary>
    /// A request with no payload: the size argument 0 means only the packet ID is sent. needAck
    /// true means a second call is dropped while the session still reports this ID as locked.
    /// </summary>
    public void SendBattleTargetList(int id)
    {
        PacketWriter packet = new PacketWriter();
        // Write(id, size) receives the packet ID and the byte count of the payload that the
        // following _Writer calls add. Across this class that count is the sum of the fields
        // written after it, so adding, removing or retyping a field means updating the size
        // expression too.
        packet.Write(PacketID.Protocol_Battle_OnBattleTargetList, 0);
        Send(id, packet, true);
    }

    public void SendBattleSearchTarget(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleSearch, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// The payload is written as type, value and revengeInfoKey, giving 1 + 8 + 8 = 17 bytes, which
    /// matches the sizeof sum in the size argument.
    /// </summary>
    public void SendBattleScoutTarget(int id, byte type, Int64 value, UInt64 revengeInfoKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleScout, sizeof(byte) + sizeof(Int64)+ sizeof(UInt64));
        packet._Writer.Write(type);
        packet._Writer.Write(value);
        packet._Writer.Write(revengeInfoKey);
        Send(id, packet, true);
    }

    public void SendBattleScoutEnd(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleScoutEnd, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// The payload is a single Int64 player number, so the size is 8.
    /// </summary>
    public void SendBattleVisit(int id, Int64 pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleVisit, sizeof(Int64));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 1 + 1 + 8 + 8 + 4 = 22 bytes. The sum counts isScoutState with sizeof(bool),
    /// so it relies on the bool being written as one byte. The write order must stay type,
    /// isScoutState, value, revengeInfoKey, randSeed, because the size expression lists the fields
    /// in that same order.
    /// </summary>
    public void SendBattleReady(int id, byte type, bool isScoutState, Int64 value, UInt64 revengeInfoKey, Int32 randSeed)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleReady, sizeof(byte) + sizeof(bool) + sizeof(Int64) + sizeof(UInt64) + sizeof(Int32));
        packet._Writer.Write(type);
        packet._Writer.Write(isScoutState);
        packet._Writer.Write(value);
        packet._Writer.Write(revengeInfoKey);
        packet._Writer.Write(randSeed);
        Send(id, packet, true);
    }

    /// <summary>
    /// The hash is a fixed field of AuthKey.HASH_CODE_LENGTH characters at two bytes each, hence
    /// the size HASH_CODE_LENGTH * 2. The field is the same width no matter how long hashCode
    /// actually is.
    /// </summary>
    public void SendBattleStart(int id, string hashCode)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleStart, AuthKey.HASH_CODE_LENGTH * 2);
        packet.WriteUnicodeString(hashCode, AuthKey.HASH_CODE_LENGTH);
        Send(id, packet, true);
    }

    /// <summary>
    /// Variable-length packet: a hash field, a UInt32 record count, then one fixed-size record per
    /// event. The size charges Data.SIZE_BATTLE_EVENT per record, so that constant must equal the
    /// bytes the loop writes for one event. An empty array sends only the hash and a count of zero.
    /// A null array throws on aInfo.Length before any packet exists.
    /// </summary>
    public void SendBattleEnd(int id, string hashCode, BattleEvent[] aInfo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleEnd, AuthKey.HASH_CODE_LENGTH * 2 + sizeof(UInt32) + aInfo.Length * Data.SIZE_BATTLE_EVENT);
        packet.WriteUnicodeString(hashCode, AuthKey.HASH_CODE_LENGTH);
        // The count and the loop bound both come from aInfo.Length, so the count written always
        // matches the number of records that follow.
        packet._Writer.Write((UInt32)aInfo.Length);
        for (int i = 0; i < aInfo.Length; ++i)
        {
            // Per-record order: key, type cast to Int32, elapsed time, X, Z, then the result
            // object's tid, level, structure ID and count, then index and group index. Changing
            // the order or the type of any of these changes what a record contains and how long it
            // is.
            packet._Writer.Write(aInfo[i]._Key);
            packet._Writer.Write((Int32)aInfo[i]._Type);
            packet._Writer.Write(aInfo[i]._TimeGoes);
            packet._Writer.Write(aInfo[i]._PosX);
            packet._Writer.Write(aInfo[i]._PosZ);
            packet._Writer.Write(aInfo[i]._ResultObject._Tid);
            packet._Writer.Write(aInfo[i]._ResultObject._Lv);
            packet._Writer.Write(aInfo[i]._ResultObject._StructureID);
            packet._Writer.Write(aInfo[i]._ResultObject._Cnt);
            packet._Writer.Write(aInfo[i]._Index);
            packet._Writer.Write(aInfo[i]._GroupIndex);
        }
        Send(id, packet, true);
    }

    /// <summary>
    /// Unacknowledged (needAck false), so events sent in quick succession are never suppressed by
    /// the packet-ID lock. Declared size 2 + 4 + 4 + 4 + 4 + 4 + 1 + 2 + 1 + 1 + 1 = 28 bytes. posX
    /// and posZ are Single but are counted as sizeof(UInt32), because both types are four bytes.
    /// </summary>
    public void SendBattleEvent(int id, UInt16 key, UInt32 type, UInt32 timeGoes, Single posX, Single posZ, UInt32 tid, byte lv, UInt16 structureID, byte cnt, byte index, byte groupIndex)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleEvent, sizeof(UInt16) + sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(byte) + sizeof(UInt16) + sizeof(byte) + sizeof(byte) + sizeof(byte));

        packet._Writer.Write(key);
        packet._Writer.Write(type);
        packet._Writer.Write(timeGoes);
        packet._Writer.Write(posX);
        packet._Writer.Write(posZ);
        packet._Writer.Write(tid);
        packet._Writer.Write(lv);
        packet._Writer.Write(structureID);
        packet._Writer.Write(cnt);
        packet._Writer.Write(index);
        packet._Writer.Write(groupIndex);
        Send(id, packet, false);
    }

    /// <summary>
    /// Uses the same wire order as the field-by-field overload, with the values taken from a
    /// BattleEvent and its result object. The size is a literal rather than a sum of sizeof terms,
    /// so it does not follow a change in any field's type.
    /// </summary>
    public void SendBattleEvent(int id, BattleEvent battleEvent)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleEvent, 29);

        packet._Writer.Write(battleEvent._Key);
        packet._Writer.Write((UInt32)battleEvent._Type);
        packet._Writer.Write(battleEvent._TimeGoes);
        packet._Writer.Write(battleEvent._PosX);
        packet._Writer.Write(battleEvent._PosZ);
        packet._Writer.Write(battleEvent._ResultObject._Tid);
        packet._Writer.Write(battleEvent._ResultObject._Lv);
        packet._Writer.Write(battleEvent._ResultObject._StructureID);
        packet._Writer.Write(battleEvent._ResultObject._Cnt);
        packet._Writer.Write(battleEvent._Index);
        packet._Writer.Write(battleEvent._GroupIndex);
        Send(id, packet, false);
    }

    /// <summary>
    /// The payload is a single bool chosen by the caller, counted as sizeof(Boolean), one byte.
    /// </summary>
    public void SendBattleHistoryList(int id, bool bIsAtk)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleHistoryList, sizeof(Boolean));
        packet._Writer.Write(bIsAtk);
        Send(id, packet, true);
    }

    public void SendBattleHistory(int id, Int64 pcNo, UInt64 infoKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleHistory, sizeof(Int64) + sizeof(UInt64));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(infoKey);
        Send(id, packet, true);
    }

    /// <summary>
    /// chatMsg occupies a fixed 70-character field, so the size is 8 + 1 + 70 * 2 = 149 bytes. The
    /// info key and battle type come first.
    /// </summary>
    public void SendBattleHistoryShare(int id, UInt64 infoKey, byte battleType, string chatMsg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleHistoryShare, sizeof(UInt64) + sizeof(byte) + 70 * 2);
        packet._Writer.Write(infoKey);
        packet._Writer.Write(battleType);
        packet.WriteUnicodeString(chatMsg, 70);
        Send(id, packet, true);
    }

    public void SendBattleOccupationInfo(int id, UInt32 tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleOccupationInfo, sizeof(UInt32));
        packet._Writer.Write(tid);
        Send(id, packet, true);
    }

    public void SendBattleOccupationInfoAll(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleOccupationInfoAll, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Sent without acknowledgement, unlike the neighbouring occupation requests, so it neither
    /// checks nor sets the session's lock for its packet ID.
    /// </summary>
    public void SendBattleOccupationEvent(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleOccupationEvent, 0);
        Send(id, packet, false);
    }

    public void SendBattleDefenceInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleDefenceInfo, 0);
        Send(id, packet, true);
    }

    public void SendBattleRivalInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleRivalInfo, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 8 + 1 + 8 = 17. The byte-sized battleType sits between the two 64-bit values,
    /// in the same order as the sizeof terms.
    /// </summary>
    public void SendBattleReplay(int id, Int64 pcNo, byte battleType, UInt64 infoKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleReplay, sizeof(Int64) + sizeof(byte) + sizeof(UInt64));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(battleType);
        packet._Writer.Write(infoKey);
        Send(id, packet, true);
    }

    public void SendBattleOccupationCollect(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleOccupationCollect, 0);
        Send(id, packet, true);
    }

    public void SendBattleOccupationInvasion(int id, UInt32 tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleOccupationInvasion, sizeof(UInt32));
        packet._Writer.Write(tid);
        Send(id, packet, true);
    }

    public void SendBattleSingleRaidInfo(int id, UInt32 eventTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleSingleRaidInfo, sizeof(UInt32));
        packet._Writer.Write(eventTid);
        Send(id, packet, true);
    }

    /// <summary>
    /// The count is a UInt16 and each object takes Data.SIZE_BATTLE_DAMAGE_OBJECT bytes, so the
    /// size is 1 + 2 + n * SIZE. The packet is unacknowledged, so repeated saves are not blocked by
    /// the lock.
    /// </summary>
    public void SendBattleDamageObjectSave(int id, byte battleType, BattleDamageObject[] aInfo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleDamageObjectSave, sizeof(byte) + sizeof(UInt16) + aInfo.Length * Data.SIZE_BATTLE_DAMAGE_OBJECT);
        packet._Writer.Write(battleType);
        // The cast keeps only the low 16 bits, so the count field can describe at most 65535
        // objects. The loop itself still walks the whole array.
        packet._Writer.Write((UInt16)aInfo.Length);
        for (int i = 0; i < aInfo.Length; ++i)
        {
            // Each object is written as type, kind, ID and HP, and these four writes together must
            // total Data.SIZE_BATTLE_DAMAGE_OBJECT bytes.
            packet._Writer.Write(aInfo[i]._Type);
            packet._Writer.Write(aInfo[i]._Kind);
            packet._Writer.Write(aInfo[i]._ID);
            packet._Writer.Write(aInfo[i]._HP);
        }
        Send(id, packet, false);
    }

    /// <summary>
    /// Declared size 4 + 1 = 5: the event TID followed by the slot byte.
    /// </summary>
    public void SendBattleSingleRaidGiveUp(int id, UInt32 eventTid, byte slot)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleSingleRaidGiveUp, sizeof(UInt32) + sizeof(byte));
        packet._Writer.Write(eventTid);
        packet._Writer.Write(slot);
        Send(id, packet, true);
    }

    public void SendBattleSearchInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleSearchInfo, 0);
        Send(id, packet, true);
    }

    public void SendBattleRelayInfo(int id, UInt32 eventTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleRelayInfo, sizeof(UInt32));
        packet._Writer.Write(eventTid);
        Send(id, packet, true);
    }

    public void SendBattleStairInfo(int id, UInt32 eventTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleStairInfo, sizeof(UInt32));
        packet._Writer.Write(eventTid);
        Send(id, packet, true);
    }

    /// <summary>
    /// Like SendBattleOccupationEvent, this is a payload-free request sent with needAck false, so
    /// it can be repeated without waiting on the lock.
    /// </summary>
    public void SendBattleDefenceEvent(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleDefenceEvent, 0);
        Send(id, packet, false);
    }

    /// <summary>
    /// Declared size 8 + 8 + BATTLE_HACK_REPORT_REASON_LEN_MAX * 2. The reason text always fills a
    /// fixed field of that many characters, whatever its length.
    /// </summary>
    public void SendBattleReportHack(int id, Int64 pcNo, UInt64 uBattleInfoKey, string reportReason)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleReportHack, sizeof(Int64) + sizeof(UInt64) + (Define.BATTLE_HACK_REPORT_REASON_LEN_MAX * 2));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(uBattleInfoKey);
        packet.WriteUnicodeString(reportReason, Define.BATTLE_HACK_REPORT_REASON_LEN_MAX);
        Send(id, packet, true);
    }

    public void SendBattlePvPReward(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattlePvPReward, 0);
        Send(id, packet, true);
    }

    public void SendBattleTargetListBuff(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleTargetListBuff, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 1 = 5, with the size written using uint to match eventTid's type.
    /// </summary>
    public void SendBattleAncientDifficulty(int id, uint eventTid, byte difficulty)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleAncientDifficulty, sizeof(uint) + sizeof(byte));
        packet._Writer.Write(eventTid);
        packet._Writer.Write(difficulty);
        Send(id, packet, true);
    }

    public void SendBattleAncientInfo(int id, UInt32 eventTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Battle_OnBattleAncientInfo, sizeof(uint));
        packet._Writer.Write(eventTid);
        Send(id, packet, true);
    }

    public void SendCashShopCategory(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_CashShop_OnCashShopCategory, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 1 = 5: the category TID, then OSType as a single byte.
    /// </summary>
    public void SendCashShopInfo(int id, UInt32 categoryTID, byte OSType)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_CashShop_OnCashShopInfo, sizeof(UInt32) + sizeof(byte));
        packet._Writer.Write(categoryTID);
        packet._Writer.Write(OSType);

        Send(id, packet, true);
    }

    /// <summary>
    /// The product ID and receipt are fixed-width character fields whose lengths come from Const.
    /// An omitted receipt defaults to the empty string but is still counted as the full RECEIPT_LEN
    /// field. The numeric header is 4 + 4 + 4 + 1 = 13 bytes.
    /// </summary>
    public void SendCashShopBuy(int id, UInt32 version, UInt32 categoryTID, UInt32 tid, byte osType, string shopID, string receipt = "")
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_CashShop_OnCashShopBuy, sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(byte) + Const.MARKET_PRODUCT_ID_LEN * 2 + Const.RECEIPT_LEN * 2);
        packet._Writer.Write(version);
        packet._Writer.Write(categoryTID);
        packet._Writer.Write(tid);
        packet._Writer.Write(osType);
        packet.WriteUnicodeString(shopID, Const.MARKET_PRODUCT_ID_LEN);
        packet.WriteUnicodeString(receipt, Const.RECEIPT_LEN);
        Send(id, packet, true);
    }

    public void SendCashShopGiftCheck(int id, string name)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_CashShop_OnCashShopGiftCheck, Define.PC_NAME_LEN_MAX * 2);
        packet.WriteUnicodeString(name, Define.PC_NAME_LEN_MAX);
        Send(id, packet, true);
    }

    /// <summary>
    /// Same layout as SendCashShopBuy with the receiving player's Int64 number put first, so the
    /// size grows by eight bytes.
    /// </summary>
    public void SendCashShopGift(int id, Int64 receivePcNo, UInt32 version, UInt32 categoryTID, UInt32 tid, byte osType, string shopID, string receipt = "")
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_CashShop_OnCashShopGift, sizeof(Int64) + sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(byte) + Const.MARKET_PRODUCT_ID_LEN * 2 + Const.RECEIPT_LEN * 2);
        packet._Writer.Write(receivePcNo);
        packet._Writer.Write(version);
        packet._Writer.Write(categoryTID);
        packet._Writer.Write(tid);
        packet._Writer.Write(osType);
        packet.WriteUnicodeString(shopID, Const.MARKET_PRODUCT_ID_LEN);
        packet.WriteUnicodeString(receipt, Const.RECEIPT_LEN);
        Send(id, packet, true);
    }

    /// <summary>
    /// Chat is unacknowledged, so consecutive messages are not dropped by the lock. A UInt16
    /// language code precedes a fixed CHAT_MSG_LEN-character message field.
    /// </summary>
    public void SendChat(int id, UInt16 language, string msg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Chat_OnChat, sizeof(UInt16) + Const.CHAT_MSG_LEN * 2);

        packet._Writer.Write(language);
        packet.WriteUnicodeString(msg, Const.CHAT_MSG_LEN);
        Send(id, packet, false);
    }

    /// <summary>
    /// Also unacknowledged. The payload is the target channel number as a UInt32.
    /// </summary>
    public void SendChatChannelMove(int id, UInt32 channelNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Chat_OnChannelMove, sizeof(UInt32));

        packet._Writer.Write(channelNo);
        Send(id, packet, false);
    }

    public void SendChatGuildList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Chat_OnReqGuildChatList, 0);
        Send(id, packet, false);
    }

    /// <summary>
    /// Same layout and acknowledgement setting as SendChat; only the packet ID differs.
    /// </summary>
    public void SendChatGuild(int id, UInt16 language, string msg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Chat_OnGuildChat, sizeof(UInt16) + Const.CHAT_MSG_LEN * 2);

        packet._Writer.Write(language);
        packet.WriteUnicodeString(msg, Const.CHAT_MSG_LEN);
        Send(id, packet, false);
    }

    public void SendEventList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Event_OnProtocol_Event_List, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// workerNo defaults to 0 but is always written, so the payload is a fixed 2 + 1 + 4 = 7 bytes
    /// whether or not a worker is given. The request is sent unacknowledged.
    /// </summary>
    public void SendGatherBegin(int id, UInt16 structureNo, byte cashFlag, UInt32 workerNo = 0)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Gather_OnProtocol_Gather_Begin, sizeof(UInt16) + sizeof(byte) + sizeof(UInt32));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(cashFlag);
        packet._Writer.Write(workerNo);

        Send(id, packet, false);
    }

    /// <summary>
    /// Declared size 2 + 1 = 3 and unacknowledged. SendGatherCancel, by contrast, is acknowledged.
    /// </summary>
    public void SendGatherEnd(int id, UInt16 structureNo, bool useCash)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Gather_OnProtocol_Gather_End, sizeof(UInt16) + sizeof(bool));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(useCash); // 캐쉬 사용

        Send(id, packet, false);
    }

    public void SendGatherCancel(int id, UInt16 structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Gather_OnProtocol_Gather_Cancel, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    public void SendSpawnSlotAll(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Spawn_OnProtocol_Spawn_Slot_All, 0);
        Send(id, packet, true);
    }

    public void SendSpawn(int id, byte slotIdx)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Spawn_OnProtocol_Spawn, sizeof(byte));

        packet._Writer.Write(slotIdx);

        Send(id, packet, true);
    }

    public void SendWorkerDonateInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_Info, 0);
        Send(id, packet, true);
    }

    public void SendUniqueCreatureInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_UniqueCreature_OnProtocol_UniqueCreature_Info, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// The structure number is followed by a fixed WORKER_DONATE_MSG_MAX-character message field,
    /// so the size is 2 + WORKER_DONATE_MSG_MAX * 2.
    /// </summary>
    public void SendWorkerDonateRequest(int id, UInt16 structureNo, string msg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_Request, sizeof(UInt16) + Const.WORKER_DONATE_MSG_MAX * 2);

        packet._Writer.Write(structureNo);
        packet.WriteUnicodeString(msg, Const.WORKER_DONATE_MSG_MAX);

        Send(id, packet, true);
    }

    public void SendWorkerDonateRequestCancel(int id, UInt16 structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_Request_Cancel, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    /// <summary>
    /// The donate, end and cancel requests below all carry just the owner's Int64 player number,
    /// eight bytes, and differ only by packet ID.
    /// </summary>
    public void SendWorkerDonate(int id, Int64 ownerPcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate, sizeof(Int64));

        packet._Writer.Write(ownerPcNo);

        Send(id, packet, true);
    }

    public void SendWorkerDonateEnd(int id, Int64 ownerPcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_End, sizeof(Int64));

        packet._Writer.Write(ownerPcNo);

        Send(id, packet, true);
    }

    public void SendWorkerDonateCancel(int id, Int64 ownerPcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_Cancel, sizeof(Int64));

        packet._Writer.Write(ownerPcNo);

        Send(id, packet, true);
    }

    public void SendUniqueCreatureExtinct(int id, UInt16 structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_UniqueCreature_OnProtocol_UniqueCreature_Extinct, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    /// <summary>
    /// The guild raid methods address the session by ServerType cast to int, so the session must
    /// have been connected under that same numeric id.
    /// </summary>
    public void SendGuildRaidState(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidState, 0);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidField(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidField, 0);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// The only unacknowledged guild raid request besides the marking set, so repeated starts are
    /// not held back by the lock.
    /// </summary>
    public void SendGuildRaidStart(ServerType id, uint tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidStart, sizeof(uint));
        packet._Writer.Write(tid);
        Send((int)id, packet, false);
    }

    public void SendGuildRaidMemoInfo(ServerType id, uint baseTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidMemoInfo, sizeof(uint));
        packet._Writer.Write(baseTid);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + GUILD_RAID_MEMO_MSG_MAX * 2: the base TID, then the memo as a fixed-width
    /// character field.
    /// </summary>
    public void SendGuildRaidMemoModify(ServerType id, uint baseTid, string msg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidMemoModify, sizeof(uint) + Define.GUILD_RAID_MEMO_MSG_MAX * 2);
        packet._Writer.Write(baseTid);
        packet.WriteUnicodeString(msg, Define.GUILD_RAID_MEMO_MSG_MAX);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidHistory(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidHistory, 0);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidBattleHistory(ServerType id, ulong raidKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidBattleHistory, sizeof(ulong));
        packet._Writer.Write(raidKey);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidRewardInfo(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidRewardInfo, 0);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidRewardReceive(ServerType id, byte slot)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidRewardReceive, sizeof(byte));
        packet._Writer.Write(slot);
        Send((int)id, packet, true);
    }

    public void SendGuildRaidRecord(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidRecord, 0);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// The enum is narrowed to one byte on the wire, matching the sizeof(byte) in the size. Values
    /// above 255 would lose their high bits.
    /// </summary>
    public void SendGuildRaidStats(ServerType id, GuildRaidStatsType type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidStats, sizeof(byte));
        packet._Writer.Write((byte)type);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// Each marking is a ushort structure number plus a byte mark, three bytes, so four markings
    /// give 4 + 2 + 4 * 3 = 18 bytes. The count is cast to ushort, so it can describe at most 65535
    /// markings. The request is sent unacknowledged.
    /// </summary>
    public void SendGuildRaidMarkingSet(ServerType id, uint baseTid, GuildRaidMarking[] aMarking)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidMarkingSet, sizeof(uint) + sizeof(ushort) + aMarking.Length * (sizeof(ushort) + sizeof(byte)));
        packet._Writer.Write(baseTid);
        packet._Writer.Write((ushort)aMarking.Length);
        for (int i = 0; i < aMarking.Length; ++i)
        {
            packet._Writer.Write(aMarking[i]._StructureNo);
            packet._Writer.Write(aMarking[i]._Marking);
        }
        Send((int)id, packet, false);
    }

    public void SendGuildRaidMarkingGet(ServerType id, uint baseTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildRaid_OnGuildRaidMarkingGet, sizeof(uint));
        packet._Writer.Write(baseTid);
        Send((int)id, packet, true);
    }

    public void SendGuildWarState(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarState, 0);
        Send(id, packet, true);
    }

    public void SendGuildWarParticipateChange(int id, bool bParticipate)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarParticipateChange, sizeof(bool));
        packet._Writer.Write(bParticipate);
        Send(id, packet, true);
    }

    /// <summary>
    /// memberCnt, not memberList.Length, drives both the size and the loop. memberList must hold at
    /// least memberCnt entries or indexing throws, and any extra entries are ignored. For example,
    /// three members give 1 + 3 * 8 = 25 bytes.
    /// </summary>
    public void SendGuildWarApply(int id, byte memberCnt, long[] memberList)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarApply, sizeof(byte) + (sizeof(long) * memberCnt));
        packet._Writer.Write(memberCnt);
        // A byte loop index is enough here because it is bounded by the byte memberCnt, which
        // cannot exceed 255.
        for (byte i = 0; i < memberCnt; ++i)
            packet._Writer.Write(memberList[i]);
        Send(id, packet, true);
    }

    public void SendGuildWarApplyCancel(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarApplyCancel, 0);
        Send(id, packet, true);
    }

    public void SendGuildWarFieldInfo(int id, UInt64 warKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarFieldInfo, sizeof(UInt64));
        packet._Writer.Write(warKey);
        Send(id, packet, true);
    }

    /// <summary>
    /// The four ready and progress member requests below each carry one 64-bit number and differ
    /// only by packet ID.
    /// </summary>
    public void SendGuildWarReadyOurMember(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarReadyOurMember, sizeof(long));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    public void SendGuildWarReadyEnemyMember(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarReadyEnemyMember, sizeof(long));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    public void SendGuildWarProgressOurMember(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarProgressOurMember, sizeof(long));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    public void SendGuildWarProgressEnemyMember(int id, long targetNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarProgressEnemyMember, sizeof(long));
        packet._Writer.Write(targetNo);
        Send(id, packet, true);
    }

    public void SendGuildWarUnitSupportInfo(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarUnitSupportInfo, sizeof(long));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 8 + 2 + 4 + 1 + 1 = 16. unitCnt is signed (sbyte), unlike the byte unit level
    /// beside it.
    /// </summary>
    public void SendGuildWarUnitSupport(int id, long pcNo, ushort structureNo, uint unitTID, byte unitLv, sbyte unitCnt)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarUnitSupport, sizeof(long) + sizeof(ushort) + sizeof(uint) + sizeof(byte) + sizeof(sbyte));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(structureNo);
        packet._Writer.Write(unitTID);
        packet._Writer.Write(unitLv);
        packet._Writer.Write(unitCnt);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 1 = 5, addressed by ServerType like the guild raid requests.
    /// </summary>
    public void SendGuildWarUnitRemove(ServerType id, uint unitTID, byte unitLv)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarUnitRemove, sizeof(uint) + sizeof(byte));
        packet._Writer.Write(unitTID);
        packet._Writer.Write(unitLv);
        Send((int)id, packet, true);
    }

    public void SendGuildWarHistory(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarHistory, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, true);
    }

    public void SendGuildWarBattleHistory(int id, UInt64 warKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarBattleHistory, sizeof(UInt64));
        packet._Writer.Write(warKey);
        Send(id, packet, true);
    }

    public void SendGuildWarResult(int id, UInt64 warKey)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarResult, sizeof(UInt64));
        packet._Writer.Write(warKey);
        Send(id, packet, true);
    }

    public void SendGuildWarWinRewardInfo(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarWinRewardInfo, sizeof(long));
        packet._Writer.Write(pcNo);
        Send(id, packet, true);
    }

    public void SendGuildWarRewardInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarRewardInfo, 0);
        Send(id, packet, true);
    }

    public void SendGuildWarRewardReceive(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_GuildWar_OnGuildWarRewardReceive, 0);
        Send(id, packet, true);
    }

    public void SendHeroList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroList, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 1 = 5: the hero TID, then the cash flag as a one-byte bool.
    /// </summary>
    public void SendHeroBuy(int id, UInt32 uHeroTID, bool bUseCash)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroBuy, sizeof(UInt32) + sizeof(bool));
        packet._Writer.Write(uHeroTID);
        packet._Writer.Write(bUseCash);
        Send(id, packet, true);
    }

    /// <summary>
    /// The payload is the hero TID and the skill index, 4 + 1 = 5 bytes, as the size states.
    /// </summary>
    public void SendHeroSkillUp(int id, UInt32 uHeroTID, byte uSkillIdx, bool bUseCash)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroSkillUp, sizeof(UInt32) + sizeof(byte));
        packet._Writer.Write(uHeroTID);
        packet._Writer.Write(uSkillIdx);
        Send(id, packet, true);
    }

    public void SendHeroBuySp(int id, UInt32 uHeroTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnBuySp, sizeof(UInt32));
        packet._Writer.Write(uHeroTID);
        Send(id, packet, true);
    }

    public void SendHeroInitializeSp(int id, UInt32 uHeroTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnInitializeSp, sizeof(UInt32));
        packet._Writer.Write(uHeroTID);
        Send(id, packet, true);
    }

    public void SendHeroAttackSet(int id, UInt32 heroTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnAttackSet, sizeof(UInt32));
        packet._Writer.Write(heroTID);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 2 + 4 = 6: the defending structure number comes before the hero TID.
    /// </summary>
    public void SendHeroDefenceSet(int id, UInt16 structureNo, UInt32 heroTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnDefenceSet, sizeof(UInt16) + sizeof(UInt32));
        packet._Writer.Write(structureNo);
        packet._Writer.Write(heroTid);
        Send(id, packet, true);
    }

    public void SendHeroMainSet(int id, UInt32 heroTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnMainSet, sizeof(UInt32));
        packet._Writer.Write(heroTID);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 4 = 8: the shop entry TID, then the count to add.
    /// </summary>
    public void SendHeroBuyPiece(int id, UInt32 heroShopTID, UInt32 addCount)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnBuyPiece, sizeof(UInt32) + sizeof(UInt32));
        packet._Writer.Write(heroShopTID);
        packet._Writer.Write(addCount);
        Send(id, packet, true);
    }

    /// <summary>
    /// The revival start sends its cash choice as a byte flag, while SendHeroRevivalEnd and
    /// SendHeroLevelUp send theirs as a bool, and both are one byte.
    /// </summary>
    public void SendHeroRevivalStart(int id, UInt32 heroTID, byte uCashFlag)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroRevivalStart, sizeof(UInt32) + sizeof(byte));
        packet._Writer.Write(heroTID);
        packet._Writer.Write(uCashFlag);
        Send(id, packet, true);
    }

    public void SendHeroRevivalEnd(int id, UInt32 heroTID, bool useCash)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroRevivalEnd, sizeof(UInt32) + sizeof(bool));
        packet._Writer.Write(heroTID);
        packet._Writer.Write(useCash);
        Send(id, packet, true);
    }

    public void SendHeroRevivalCancel(int id, UInt32 heroTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnHeroRevivalCancel, sizeof(UInt32));
        packet._Writer.Write(heroTID);
        Send(id, packet, true);
    }

    public void SendHeroLevelUp(int id, UInt32 heroTID, bool useCash)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Hero_OnLevelUp, sizeof(UInt32) + sizeof(bool));
        packet._Writer.Write(heroTID);
        packet._Writer.Write(useCash);
        Send(id, packet, true);
    }

    /// <summary>
    /// The hero request methods below are all addressed by ServerType cast to int.
    /// </summary>
    public void SendHeroRequestList(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_HeroRequest_OnHeroRequestList, 0);
        Send((int)id, packet, true);
    }

    public void SendHeroRequestEx(ServerType id, uint tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_HeroRequest_OnHeroRequestEx, sizeof(uint));
        packet._Writer.Write(tid);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 4 = 8: the request TID, then the hero TID.
    /// </summary>
    public void SendHeroRequestStart(ServerType id, uint tid, uint heroTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_HeroRequest_OnHeroRequestStart, sizeof(uint) + sizeof(uint));
        packet._Writer.Write(tid);
        packet._Writer.Write(heroTid);
        Send((int)id, packet, true);
    }

    public void SendHeroRequestCancel(ServerType id, uint tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_HeroRequest_OnHeroRequestCancel, sizeof(uint));
        packet._Writer.Write(tid);
        Send((int)id, packet, true);
    }

    public void SendHeroRequestRewardReceive(ServerType id, uint tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_HeroRequest_OnHeroRequestRewardReceive, sizeof(uint));
        packet._Writer.Write(tid);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// The account and password go out as fixed fields of 100 and 20 characters, giving 200 + 40 =
    /// 240 bytes. The size is written with sizeof(char), which is two.
    /// </summary>
    public void SendServerLogin(int id, string account, string pw)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_Login, sizeof(char) * 100 + sizeof(char) * 20);
        packet.WriteUnicodeString(account, 100);
        packet.WriteUnicodeString(pw, 20);
        Send(id, packet, true);
    }

    /// <summary>
    /// The caller's int tick is sent as four bytes.
    /// </summary>
    public void SendServerCheck(int id, int tick)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_Check, sizeof(int));
        packet._Writer.Write(tick);
        Send(id, packet, true);
    }

    /// <summary>
    /// The literal 128 equals the 64-character notice field at two bytes per character.
    /// </summary>
    public void SendServerNotice(int id, string notice)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_Notice, 128);
        packet.WriteUnicodeString(notice, 64);
        Send(id, packet, true);
    }

    /// <summary>
    /// The service control requests pass isEncrypt false, so unlike every game request in this
    /// class they are sent without calling Encrypt. They still take the acknowledgement lock.
    /// </summary>
    public void SendServiceCheck(int id, string serviceName)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceCheck, sizeof(char) * 32);
        packet.WriteUnicodeString(serviceName, 32);
        Send(id, packet, true, false);
    }

    public void SendServiceStart(int id, string serviceName)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceStart, sizeof(char) * 32);
        packet.WriteUnicodeString(serviceName, 32);
        Send(id, packet, true, false);
    }

    public void SendServiceStop(int id, string serviceName)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceStop, sizeof(char) * 32);
        packet.WriteUnicodeString(serviceName, 32);
        Send(id, packet, true, false);
    }

    /// <summary>
    /// Declared size 4 + 64 + 4 + 4 + 10240 + 4 = 10320 bytes, with 10240 reserved for the data
    /// chunk. The write order is type, file name, index, file size, datasize, then data. That
    /// differs from the order of the terms in the size expression, but the sum is the same.
    /// </summary>
    public void SendServiceUpdate(int id, ServerType type, string filename, int fileidx, int filesize, byte[] data, int datasize)
    {
        PacketWriter packet = new PacketWriter();

        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceUpdate, sizeof(int) + sizeof(char) * 32 + sizeof(int) + sizeof(int) + 10240 + sizeof(int));
        packet._Writer.Write((int)type);
        packet.WriteUnicodeString(filename, 32);
        packet._Writer.Write(fileidx);
        packet._Writer.Write(filesize);
        packet._Writer.Write(datasize);
        // The whole data array is written here. datasize, written just before it, is the only
        // length that the payload carries for this block.
        packet._Writer.Write(data);
        Send(id, packet, true, false);
    }

    public void SendServiceMachine(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceMachine, 0);
        Send(id, packet, true, false);
    }

    public void SendRankingPc(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Ranking_OnRankingPc, 0);
        Send(id, packet, true);
    }

    public void SendRankingPcRace(int id, byte race)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Ranking_OnRankingPcRace, sizeof(byte));
        packet._Writer.Write(race);
        Send(id, packet, true);
    }

    /// <summary>
    /// The guild ranking type is a single byte chosen by the caller.
    /// </summary>
    public void SendRankingGuild(int id, byte rankingGuildType)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Ranking_OnRankingGuild, sizeof(byte));
        packet._Writer.Write(rankingGuildType);
        Send(id, packet, true);
    }

    /// <summary>
    /// The named arguments match Send's defaults, so this is the same acknowledged, encrypted send
    /// as the positional calls. The coupon code is a fixed COUPON_CODE_LEN_MAX-character field
    /// after a one-byte type.
    /// </summary>
    public void SendServiceCouponUse(int id, CouponInfo couponInfo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_CouponUse, sizeof(byte) + Define.COUPON_CODE_LEN_MAX * 2);
        packet._Writer.Write(couponInfo._Type);
        packet.WriteUnicodeString(couponInfo._Code, Define.COUPON_CODE_LEN_MAX);
        Send(id, packet, needAck : true, isEncrypt : true);
    }

    public void SendServiceAlive(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ServiceAlive, 0);
        Send(id, packet, needAck : true, isEncrypt : true);
    }

    /// <summary>
    /// The ServerType id is cast to int to find the session, and the request is sent acknowledged
    /// and encrypted.
    /// </summary>
    public void SendContentsSwitch(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Service_OnProtocol_Service_ContentsSwitch, 0);
        Send((int)id, packet, needAck: true, isEncrypt: true);
    }

    /// <summary>
    /// Only needAck is named, so encryption takes its default of true.
    /// </summary>
    public void SendReportBattleReplay(ServerType id, Int64 reportNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Report_OnProtocol_ReportBattleReplay, sizeof(Int64));
        packet._Writer.Write(reportNo);
        Send((int)id, packet, needAck: true);
    }

    public void SendShopOpen(int id, byte type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Shop_OnProtocol_Shop_Open, sizeof(byte));

        packet._Writer.Write(type);

        Send(id, packet, true);
    }

    public void SendShopUpdate(int id, byte type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Shop_OnProtocol_Shop_Update, sizeof(byte));

        packet._Writer.Write(type);

        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 1 + 1 = 2: the shop type, then the position within it.
    /// </summary>
    public void SendShopBuy(int id, byte type, byte pos)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Shop_OnProtocol_Shop_Buy, sizeof(byte) + sizeof(byte));

        packet._Writer.Write(type);
        packet._Writer.Write(pos);

        Send(id, packet, true);
    }

    public void SendOpenFreeBox(int id, byte type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Shop_OnProtocol_FreeBox_Open, sizeof(byte));

        packet._Writer.Write(type);

        Send(id, packet, true);
    }

    public void SendFreeBoxInfo(int id, byte type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Shop_OnProtocol_FreeBox_Info, sizeof(byte));

        packet._Writer.Write(type);

        Send(id, packet, true);
    }

    public void SendWorkerObjList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Worker_OnProtocol_Worker_Obj_List, 0);
        Send(id, packet, true);
    }

    public void SendTutorialList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Tutorial_OnProtocol_Tutorial_List, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Sent unacknowledged, so completing several tutorials in a row is not held back by the lock.
    /// </summary>
    public void SendTutorialComplete(int id, uint tutorialTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Tutorial_OnProtocol_Tutorial_Complete, sizeof(uint));
        packet._Writer.Write(tutorialTID);
        Send(id, packet, false);
    }

    /// <summary>
    /// Always succeeds. The session table comes from its field initializer, so Connect can be used
    /// without calling Init first.
    /// </summary>
    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// Closes every non-null session, empties the table, then sets it to null. Any later call that
    /// touches the table, including Send, Update, Connect, GetSession or DisconnectAll, would throw
    /// a NullReferenceException, so Destroy must be the last use of this instance.
    /// </summary>
    public void Destroy()
    {
        foreach (var item in m_dicTcpSession)
        {
            if (item.Value != null)
            {
                item.Value.Close();
            }
        }
        m_dicTcpSession.Clear();

        m_dicTcpSession = null;
    }

    /// <summary>
    /// Pumps each session's receive handler once per call; the handler is the ReceiveBase that
    /// Connect or ConnectURL attached. Because this enumerates the dictionary, a handler that
    /// connects a new id or calls DisconnectAll during the loop would make the enumeration throw
    /// InvalidOperationException.
    /// </summary>
    public void Update()
    {
        foreach (var item in m_dicTcpSession)
        {
            if (item.Value != null)
            {
                item.Value.m_Receive.Update();
            }
        }
    }
    /// <summary>
    /// Returns null for an id that was never connected or was removed by DisconnectAll.
    /// </summary>
    public TcpSession GetSession(int id)
    {
        return m_dicTcpSession.ContainsKey(id) == true ? m_dicTcpSession[id] : null;
    }

    /// <summary>
    /// A linear scan that compares the strings exactly as each session reports them and returns the
    /// first match; the int key plays no part. Because the comparison is ordinal string equality, a
    /// host name and its numeric address do not match each other.
    /// </summary>
    public TcpSession GetSession(string ip, string port)
    {
        foreach (var item in m_dicTcpSession)
        {
            if (ip == item.Value.GetIP() && port == item.Value.GetPort())
            {
                return item.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// Reuses any session already stored under id. In that case strIP, strPort, receiveBase and
    /// onDisConnected are ignored and the existing session is simply opened again. Only a new id
    /// builds a TcpSession, links it with the ReceiveBase and stores it, so pointing an id at a
    /// different endpoint requires DisconnectAll first.
    /// </summary>
    public TcpSession Connect(int id, string strIP, string strPort, ReceiveBase receiveBase, TcpSession.DisConnected onDisConnected = null)
    {
        TcpSession session = GetSession(id);

        if (session == null)
        {
            // Connect always passes true as the first argument, and both Connect and ConnectURL
            // pass the same 32768.
            session = new TcpSession(true, strIP, strPort, onDisConnected, 32768);
            // Linked both ways: Update reaches the receiver through m_Receive, and the receiver is
            // handed its session through SetTcpSession.
            session.m_Receive = receiveBase;
            receiveBase.SetTcpSession(session);
            // Add would throw for a duplicate key, but that cannot happen here because GetSession
            // just returned null for this id.
            m_dicTcpSession.Add(id, session);
        }

        session.Open();
        return session;
    }
    /// <summary>
    /// Follows the same reuse rule as Connect. The only difference is the first TcpSession
    /// argument, which is computed from strURL instead of being fixed at true.
    /// </summary>
    public TcpSession ConnectURL(int id, string strURL, string strPort, ReceiveBase receiveBase, TcpSession.DisConnected onDisConnected = null)
    {
        TcpSession session = GetSession(id);

        if (session == null)
        {
            IPAddress ipAddr;
            // The flag is true only when strURL parses as an address with AddressFamily
            // InterNetwork, that is, IPv4. A host name fails TryParse, and an IPv6 literal parses
            // as InterNetworkV6, so both of those yield false.
            session = new TcpSession((IPAddress.TryParse(strURL, out ipAddr) && ipAddr.AddressFamily == AddressFamily.InterNetwork) == true ? true : false, strURL, strPort, onDisConnected, 32768);
            session.m_Receive = receiveBase;
            receiveBase.SetTcpSession(session);
            m_dicTcpSession.Add(id, session);
        }

        session.Open();
        return session;
    }

    /// <summary>
    /// Returns false when no session exists for id, as well as when the session reports it is not
    /// connected.
    /// </summary>
    public bool IsConnected(int id)
    {
        TcpSession session = GetSession(id);

        return session != null ? session.IsConnected : false;
    }

    /// <summary>
    /// ConnectState.Max is returned for an unknown id, so callers can tell a missing session apart
    /// from any state the session itself reports, provided the session never returns Max.
    /// </summary>
    public TcpSession.ConnectState GetState(int id)
    {
        TcpSession session = GetSession(id);
        return session != null ? session.GetState() : TcpSession.ConnectState.Max;
    }

    /// <summary>
    /// The entry point for every public sender. An unknown id fails the Debug.Assert, which is
    /// active because DEBUG is defined at the top, and returns false without sending. Otherwise the
    /// method returns true even when the session-level Send drops the packet because of the lock,
    /// and the public senders ignore the result in any case.
    /// </summary>
    private bool Send(int id, PacketWriter packet, bool needAck = true, bool isEncrypt = true)
    {
        TcpSession session = GetSession(id);
        if (session == null)
        {
            Debug.Assert(false, "Error : NetworkMgr::Send()");
            return false;
        }

        Send(session, packet, needAck, isEncrypt);

        return true;
    }

    /// <summary>
    /// Order matters: the packet is encrypted first, then an acknowledged packet is dropped if its
    /// ID is still locked, and the ID is locked only after session.Send returns. For example, two
    /// SendPcMoney calls in a row put one packet on the wire, and the second returns false while
    /// IsLock reports that ID. Unacknowledged packets skip both the check and the lock.
    /// </summary>
    private bool Send(TcpSession session, PacketWriter packet, bool needAck = true, bool isEncrypt = true)
    {
        if (isEncrypt == true)
        {
            packet.Encrypt();
        }

        if (needAck == true)
        {
            if (session.IsLock(packet._ID) == true)
            {
                return false;
            }
        }

        session.Send(packet);
        if (needAck == true)
        {
            session.AddLock(packet._ID);
        }

        return true;
    }

    /// <summary>
    /// Joins the address and the port with an underscore, so "A" and "80" give "A_80".
    /// </summary>
    private string MakeKey(string strIP, string strPort)
    {
        string key = strIP;
        key += "_";
        key += strPort;

        return key;
    }

    /// <summary>
    /// Closes every stored session and empties the table. Unlike Destroy it keeps the table, so
    /// Connect can register ids again afterwards. TcpSession references that callers already hold
    /// still point at the closed sessions.
    /// </summary>
    public void DisconnectAll()
    {
        foreach (var item in m_dicTcpSession.Values)
        {
            item.Close();
        }

        m_dicTcpSession.Clear();
    }

    /// <summary>
    /// Holds one session per caller-chosen id. int ids and ServerType values share this key space.
    /// </summary>
    Dictionary<int, TcpSession> m_dicTcpSession = new Dictionary<int, TcpSession>();

    /// <summary>
    /// The size counts json.Length + 1 characters, one more than the text, so "{}" gives (2 + 1) *
    /// 2 = 6 bytes. A null json throws on json.Length before any packet is created.
    /// </summary>
    public void SendJson(int id, string json)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Json, (json.Length + 1) * 2);
        packet.WriteUnicodeString(json, json.Length + 1);
        Send(id, packet, true, true);
    }

    /// <summary>
    /// Declared size 4 + 4 + 4 + 1 + 200 + 64 + 510 + 8 = 795 bytes, where the sizeof terms count
    /// the three ClientVersion fields as UInt32. token and memberNo default to empty and zero but
    /// are always written, so the payload length never changes.
    /// </summary>
    public void SendAccountLogin(int id, byte publisherType, string unityID, string language, string token = "", Int64 memberNo = 0)
    {
        ClientVersion ver = new ClientVersion();
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Login, sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32) + sizeof(byte) + 100 * 2 + (32 * 2) + 255 * 2 + sizeof(Int64));
        packet._Writer.Write(ver._Season);
        packet._Writer.Write(ver._Major);
        packet._Writer.Write(ver._Minor);
        packet._Writer.Write(publisherType);
        // The fixed "RS" prefix uses two of the 100 characters, which leaves 98 for unityID
        // itself.
        packet.WriteUnicodeString("RS" + unityID, 100);
        packet.WriteUnicodeString(language, 32);
        packet.WriteUnicodeString(token, 255);
        packet._Writer.Write(memberNo);
        Send(id, packet, true);
    }

    public void SendAccountLoginByName(int id, string pcName)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Login_ByName, Define.PC_NAME_LEN_MAX * 2);
        packet.WriteUnicodeString(pcName, Define.PC_NAME_LEN_MAX);
        Send(id, packet, true);
    }

    /// <summary>
    /// Begins with the same three fixed UInt32 literals that SendPcTotalInfo sends, followed by the
    /// race and the battle flag: 12 + 1 + 1 = 14 bytes.
    /// </summary>
    public void SendAccountPlayRaceSelect(int id, byte race, bool isBattleState)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Client_PlayRaceSelect, sizeof(UInt32) * 3 + sizeof(Byte) + sizeof(bool));

        packet._Writer.Write(0u);
        packet._Writer.Write(3u);
        packet._Writer.Write(11u);
        packet._Writer.Write(race);
        packet._Writer.Write(isBattleState);
        Send(id, packet, true);
    }

    /// <summary>
    /// Five fixed 128-character fields in a set order: model, name, graphics vendor, operating
    /// system, processor. That gives 5 * 128 * 2 = 1280 bytes.
    /// </summary>
    public void SendAccountClientSystemInfo(int id, string deviceModel, string deviceName, string graphicsDeviceVendor, string operatingSystem, string processorType)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Client_SystemInfo, sizeof(char) * 128 * 5);
        packet.WriteUnicodeString(deviceModel, 128);
        packet.WriteUnicodeString(deviceName, 128);
        packet.WriteUnicodeString(graphicsDeviceVendor, 128);
        packet.WriteUnicodeString(operatingSystem, 128);
        packet.WriteUnicodeString(processorType, 128);
        Send(id, packet, true, true);
    }

    /// <summary>
    /// Sends the local clock reading (DateTime.Now, not UTC) as eight ushort fields, 16 bytes in
    /// all. The fields follow the order of the Win32 SYSTEMTIME structure.
    /// </summary>
    public void SendAccountAgreement(int id)
    {
        DateTime date = DateTime.Now;

        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Client_AgreementRealTime, sizeof(ushort) * (4 + 4));
        packet._Writer.Write((ushort)date.Year);
        packet._Writer.Write((ushort)date.Month);
        // DayOfWeek sits between Month and Day, and the cast maps Sunday to 0 through Saturday to
        // 6.
        packet._Writer.Write((ushort)date.DayOfWeek);
        packet._Writer.Write((ushort)date.Day);
        packet._Writer.Write((ushort)date.Hour);
        packet._Writer.Write((ushort)date.Minute);
        packet._Writer.Write((ushort)date.Second);
        packet._Writer.Write((ushort)date.Millisecond);
        Send(id, packet, true, true);
    }

    /// <summary>
    /// A one-byte auth type, then the SNS id and the token as fixed fields of SNS_ID_LEN_MAX and
    /// SNS_TOKEN_LEN_MAX characters. SendAccountSNSCheck uses the same layout without the token.
    /// </summary>
    public void SendAccountSNSLogin(int id, byte authType, string snsID, string token)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Login_SNS, sizeof(byte) + (Define.SNS_ID_LEN_MAX * 2) + (Define.SNS_TOKEN_LEN_MAX * 2));
        packet._Writer.Write(authType);
        packet.WriteUnicodeString(snsID, Define.SNS_ID_LEN_MAX);
        packet.WriteUnicodeString(token, Define.SNS_TOKEN_LEN_MAX);
        Send(id, packet, true, true);
    }

    public void SendAccountSNSCheck(int id, byte authType, string snsID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Login_SNSCheck, sizeof(byte) + (Define.SNS_ID_LEN_MAX * 2));
        packet._Writer.Write(authType);
        packet.WriteUnicodeString(snsID, Define.SNS_ID_LEN_MAX);
        Send(id, packet, true, true);
    }

    /// <summary>
    /// The delete and delete-cancel requests have no payload and pass needAck and isEncrypt
    /// explicitly as true, which matches the defaults.
    /// </summary>
    public void SendAccountDelete(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Account_Delete, 0);
        Send(id, packet, true, true);
    }

    public void SendAccountDeleteCancel(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Account_OnProtocol_Account_DeleteCancel, 0);
        Send(id, packet, true, true);
    }

    public void SendAchieveInfoAll(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Achieve_OnProtocol_Achieve_Info_All, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Achievement completion and daily quest completion both carry a single UInt32 TID and differ
    /// only by packet ID.
    /// </summary>
    public void SendAchieveComplete(int id, UInt32 achieveTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Achieve_OnProtocol_Achieve_Complete, sizeof(UInt32));
        packet._Writer.Write(achieveTID);
        Send(id, packet, true);
    }

    public void SendDailyQuestAllReq(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Achieve_OnProtocol_DailyQuest_All_Req, 0);
        Send(id, packet, true);
    }

    public void SendDailyQuestComplete(int id, UInt32 achieveTID)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Achieve_OnProtocol_DailyQuest_Complete, sizeof(UInt32));
        packet._Writer.Write(achieveTID);
        Send(id, packet, true);
    }

    public void SendGuildInfo(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Info, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// The name and intro are fixed-width character fields, followed by seven one-byte emblem
    /// parts, the emblem type, the join type and the trophy requirement as an int. The size counts
    /// the emblem type with sizeof(GUILD_EMBLEM_TYPE), so that term follows the enum's underlying
    /// type.
    /// </summary>
    public void SendGuildCreate(int id, string guildNm, string intro, GuildEmblem emblem, byte joinType, int needPcTrophy)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Create, (Define.GUILD_NM_LEN_MAX * 2) + (Define.GUILD_INTRO_LEN_MAX * 2) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(GUILD_EMBLEM_TYPE) + sizeof(byte) + sizeof(int));
        packet.WriteUnicodeString(guildNm, Define.GUILD_NM_LEN_MAX);
        packet.WriteUnicodeString(intro, Define.GUILD_INTRO_LEN_MAX);
        packet._Writer.Write(emblem._Sigil);
        packet._Writer.Write(emblem._SigilColorR);
        packet._Writer.Write(emblem._SigilColorG);
        packet._Writer.Write(emblem._SigilColorB);
        packet._Writer.Write(emblem._BackGround);
        packet._Writer.Write(emblem._Border);
        packet._Writer.Write(emblem._Flag);
        packet._Writer.Write(emblem._EmblemType);
        packet._Writer.Write(joinType);
        packet._Writer.Write(needPcTrophy);
        Send(id, packet, true);
    }

    public void SendGuildDelete(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Delete, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// Sent unacknowledged; many guild membership requests below also pass needAck false, while
    /// others such as kickout and upgrade keep the lock.
    /// </summary>
    public void SendGuildRecommend(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Recommend, 0);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// Declared size GUILD_NM_LEN_MAX * 2 + 1 + 4 + 1 + 1 + 1 + 1. needTrophyMin is the only
    /// four-byte field, placed between joinType and the member-count bounds.
    /// </summary>
    public void SendGuildSearch(int id, string searchNm, byte joinType, int needTrophyMin, byte memberCntMin, byte memberCntMax, byte lvMin, byte lvMax)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Search, (Define.GUILD_NM_LEN_MAX * 2) + sizeof(byte) + sizeof(int) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte));
        packet.WriteUnicodeString(searchNm, Define.GUILD_NM_LEN_MAX);
        packet._Writer.Write(joinType);
        packet._Writer.Write(needTrophyMin);
        packet._Writer.Write(memberCntMin);
        packet._Writer.Write(memberCntMax);
        packet._Writer.Write(lvMin);
        packet._Writer.Write(lvMax);
        Send(id, packet, true);
    }

    public void SendGuildMemberList(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_MemberList, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// The same layout as SendGuildCreate without the guild name field, so its size lacks the
    /// GUILD_NM_LEN_MAX * 2 term.
    /// </summary>
    public void SendGuildModifyInfo(int id, string intro, GuildEmblem emblem, byte joinType, int needPcTrophy)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_ModifyInfo, (Define.GUILD_INTRO_LEN_MAX * 2) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(GUILD_EMBLEM_TYPE) + sizeof(byte) + sizeof(int));
        packet.WriteUnicodeString(intro, Define.GUILD_INTRO_LEN_MAX);
        packet._Writer.Write(emblem._Sigil);
        packet._Writer.Write(emblem._SigilColorR);
        packet._Writer.Write(emblem._SigilColorG);
        packet._Writer.Write(emblem._SigilColorB);
        packet._Writer.Write(emblem._BackGround);
        packet._Writer.Write(emblem._Border);
        packet._Writer.Write(emblem._Flag);
        packet._Writer.Write(emblem._EmblemType);
        packet._Writer.Write(joinType);
        packet._Writer.Write(needPcTrophy);
        Send(id, packet, true);
    }

    public void SendGuildMedal(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Medal, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, needAck: false);
    }

    public void SendGuildPoint(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Point, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, needAck: false);
    }

    public void SendGuildJoin(int id, uint guildNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Join, sizeof(uint));
        packet._Writer.Write(guildNo);
        Send(id, packet, needAck: false);
    }

    public void SendGuildJoinQList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_JoinQList, 0);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// Declared size 8 + 1 = 9: the applicant's player number, then the accept flag as one byte.
    /// </summary>
    public void SendGuildJoinQResponse(int id, long pcNo, bool accept)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_JoinQResponse, sizeof(long) + sizeof(bool));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(accept);
        Send(id, packet, needAck: false);
    }

    public void SendGuildOut(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Out, 0);
        Send(id, packet, needAck: false);
    }

    public void SendGuildKickout(int id, long PcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Kickout, sizeof(long));
        packet._Writer.Write(PcNo);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 8 + 1 = 9, sent unacknowledged.
    /// </summary>
    public void SendGuildMemberGrade(int id, long PcNo, byte grade)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_MemberGrade, sizeof(long) + sizeof(byte));
        packet._Writer.Write(PcNo);
        packet._Writer.Write(grade);
        Send(id, packet, needAck: false);
    }

    public void SendGuildUpgrade(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Upgrade, 0);
        Send(id, packet, true);
    }

    public void SendGuildHistoryAll(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_HistoryAll, 0);
        Send(id, packet, true);
    }

    public void SendGuildMedalGift(int id, uint mailTid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_MedalGift, sizeof(uint));
        packet._Writer.Write(mailTid);
        Send(id, packet, true);
    }

    public void SendGuildNotice(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Notice, 0);
        Send(id, packet, true);
    }
    public void SendGuildNoticeEditStart(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Edit_Start, 0);
        Send(id, packet, true);
    }

    public void SendGuildNoticeEditCancel(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Edit_Cancel, 0);
        Send(id, packet, true);
    }
    /// <summary>
    /// The notice is a fixed GUILD_NOTICE_LEN_MAX-character field, so the size is
    /// GUILD_NOTICE_LEN_MAX * 2 whatever the notice's length.
    /// </summary>
    public void SendGuildNoticeSet(int id, string notice)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Set, (Define.GUILD_NOTICE_LEN_MAX * 2));
        packet.WriteUnicodeString(notice, Define.GUILD_NOTICE_LEN_MAX);
        Send(id, packet, true);
    }

    public void SendGuildBattleShareList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_BattleShareList, 0);
        Send(id, packet, true);
    }

    public void SendGuildUpdateName(int id, string newName)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_Guild_Update_Name, (Define.GUILD_NM_LEN_MAX * 2));
        packet.WriteUnicodeString(newName, Define.GUILD_NM_LEN_MAX);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// The message field is 100 + 1 characters, so the size is 1 + 101 * 2 = 203 bytes.
    /// </summary>
    public void SendGuildBattleFriendlyApply(ServerType id, byte layoutIdx, string chatMsg)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlyApply, sizeof(byte) + ((100 + 1) * 2));
        packet._Writer.Write(layoutIdx);
        packet.WriteUnicodeString(chatMsg, 100 + 1);
        Send((int)id, packet, needAck: true);
    }

    public void SendGuildBattleFriendlyCancel(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlyCancel, 0);
        Send((int)id, packet, needAck: true);
    }

    public void SendGuildBattleFriendlyChatInfo(ServerType id, Int64 pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlySharingChatInfo, sizeof(Int64));
        packet._Writer.Write(pcNo);
        Send((int)id, packet, needAck: true);
    }

    public void SendItemIListnfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Item_OnProtocol_Item_List, 0);
        Send(id, packet, true);
    }

    public void SendMailListInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Mail_OnProtocol_Mail_List, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 4 + 4 + MAIL_EXTRAL_LEN_MAX * 2: the mail number, the extra info's value, then
    /// its text as a fixed-width field.
    /// </summary>
    public void SendMailReceiptReq(int id, uint uMailNo, MailExtraInfo kInfo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Mail_OnProtocol_Mail_Receipt_Req, sizeof(uint) + sizeof(UInt32) + (Define.MAIL_EXTRAL_LEN_MAX * 2));
        packet._Writer.Write(uMailNo);
        packet._Writer.Write(kInfo._Value);
        packet.WriteUnicodeString(kInfo._Text, Define.MAIL_EXTRAL_LEN_MAX);

        Send(id, packet, true);
    }

    public void SendPcList(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_List, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Sends three fixed UInt32 literals, 12 bytes, which are the same values
    /// SendAccountPlayRaceSelect writes first.
    /// </summary>
    public void SendPcTotalInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_Total_Info, sizeof(UInt32) + sizeof(UInt32) + sizeof(UInt32));
        packet._Writer.Write(0u);
        packet._Writer.Write(3u);
        packet._Writer.Write(11u);
        Send(id, packet, true);
    }

    /// <summary>
    /// The name is a fixed 17-character field, giving 1 + 17 * 2 = 35 bytes.
    /// </summary>
    public void SendPcCreate(int id, byte race, string name)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_Create, sizeof(byte) + sizeof(char) * 17);

        packet._Writer.Write(race);
        packet.WriteUnicodeString(name, 17);

        Send(id, packet, true);
    }

    public void SendPcDelete(int id, byte race)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_Delete, sizeof(byte));

        packet._Writer.Write(race);

        Send(id, packet, true);
    }

    /// <summary>
    /// Uses the same 17-character name field as SendPcCreate, 34 bytes, with no race byte.
    /// </summary>
    public void SendPcNameSet(int id, string chat)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Name_Set, sizeof(char) * 17);
        packet.WriteUnicodeString(chat, 17);
        Send(id, packet, true);
    }

    public void SendPcRank(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Rank, 0);
        Send(id, packet, true);
    }

    public void SendPcRune(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Rune, 0);
        Send(id, packet, true);
    }

    public void SendPcRankReward(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Rank_Reward, 0);
        Send(id, packet, true);
    }

    public void SendPcAttendance(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Attendance, 0);
        Send(id, packet, true);
    }

    public void SendPcRewardExist(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Reward_Exist, 0);
        Send(id, packet, true);
    }

    public void SendPcLeagueInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_LeagueInfo, 0);
        Send(id, packet, true);
    }

    public void SendPcMoney(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_Money, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// The player info requests from here on are addressed by ServerType cast to int.
    /// </summary>
    public void SendPcRankRewardInfo(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_RankRewardInfo, 0);
        Send((int)id, packet, true);
    }

    public void SendPcOccupationRewardInfo(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_OccupationRewardInfo, 0);
        Send((int)id, packet, true);
    }

    public void SendPcBuffList(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_BuffList, 0);
        Send((int)id, packet, true);
    }

    public void SendPcBuffDelete(ServerType id, uint tid)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_Pc_BuffDelete, sizeof(uint));
        packet._Writer.Write(tid);
        Send((int)id, packet, true);
    }

    public void SendPcAttendanceEventInfo(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_AttendanceEventInfo, 0);
        Send((int)id, packet, true);
    }

    public void SendPcAttendanceEventReward(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_AttendanceEventReward, 0);
        Send((int)id, packet, true);
    }

    public void SendPcLogOut(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_LogOut, 0);
        Send((int)id, packet, true);
    }

    public void SendSeason(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_Season, 0);
        Send((int)id, packet, true);
    }

    public void SendAncientItem(ServerType id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Pc_OnProtocol_PC_AncientItem, 0);
        Send((int)id, packet, true);
    }

    /// <summary>
    /// The structure number is declared ushort but counted as sizeof(UInt16); both are two bytes.
    /// </summary>
    public void SendStructureInfo(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Info, sizeof(UInt16));

        packet._Writer.Write(structureNo);
        Send(id, packet, true);
    }

    public void SendStructureListInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_List_Info, 0);
        Send(id, packet, true);
    }

    /// <summary>
    /// Unacknowledged. The defaults, cashFlag 0 and structureNo ushort.MaxValue (65535), are
    /// written like any other value, so the payload is always 4 + 1 + 1 + 1 + 1 + 2 = 10 bytes.
    /// </summary>
    public void SendStructureBuildStart(int id, UInt32 type, byte posX, byte posZ, byte idx, byte cashFlag = 0, ushort structureNo = ushort.MaxValue)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Build_Start, sizeof(UInt32) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(ushort));

        packet._Writer.Write(type);
        packet._Writer.Write(posX);
        packet._Writer.Write(posZ);
        packet._Writer.Write(idx);
        packet._Writer.Write(cashFlag);
        packet._Writer.Write(structureNo);
        Send(id, packet, false);
    }

    /// <summary>
    /// Declared size 2 + 1 = 3; cashFlag defaults to 0 and is always written.
    /// </summary>
    public void SendStructureUpgrade(int id, ushort structureNo, byte cashFlag = 0)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Upgrade, sizeof(ushort) + sizeof(byte));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(cashFlag);

        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 2 + 1 = 3 and unacknowledged, so build completions are never held back by the
    /// lock. bUseCash defaults to false.
    /// </summary>
    public void SendStructureBuildEnd(int id, ushort structureNo, bool bUseCash = false)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Build_End, sizeof(ushort) + sizeof(bool));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(bUseCash);
        Send(id, packet, false);
    }

    public void SendStructureBuildCancel(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Build_Cancel, sizeof(ushort));

        packet._Writer.Write(structureNo);
        Send(id, packet, true);
    }

    public void SendStructureDestory(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Destroy, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 2 + 1 + 1 = 4: the structure number, then the new X and Y indices.
    /// </summary>
    public void SendStructureMove(int id, ushort structureNo, byte idxX, byte idxY)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Move, sizeof(UInt16) + sizeof(byte) + sizeof(byte));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(idxX);
        packet._Writer.Write(idxY);

        Send(id, packet, true);
    }

    /// <summary>
    /// Unacknowledged with a fixed 2 + 1 + 1 + 4 + 4 + 1 + 4 = 17 bytes. cashFlag and tutorialTID
    /// default to 0 but are always written.
    /// </summary>
    public void SendStructureJobUpdate(int id, ushort structureNo, byte jobType, byte jobState, uint tid, uint cnt, byte cashFlag = 0, uint tutorialTID = 0)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Job_Update, sizeof(UInt16) + sizeof(byte) + sizeof(byte) + sizeof(uint) + sizeof(uint) + sizeof(byte) + sizeof(uint));

        packet._Writer.Write(structureNo);
        packet._Writer.Write(jobType);
        packet._Writer.Write(jobState);
        packet._Writer.Write(tid);
        packet._Writer.Write(cnt);
        packet._Writer.Write(cashFlag);
        packet._Writer.Write(tutorialTID);
        Send(id, packet, false);
    }

    public void SendStructureJob(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Job, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    public void SendStructureStorage(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Storage, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, true);
    }

    /// <summary>
    /// Unlike the other single-structure requests around it, this one is sent unacknowledged, so
    /// repeated collections are not blocked.
    /// </summary>
    public void SendStructureGatherMoney(int id, ushort structureNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GatherMoney, sizeof(UInt16));

        packet._Writer.Write(structureNo);

        Send(id, packet, false);
    }
    public void SendStructureLayoutInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_LayoutInfo, 0);
        Send(id, packet, true);
    }

    public void SendStructureLayoutSelect(int id, byte layout)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_LayoutSelect, sizeof(byte));

        packet._Writer.Write(layout);

        Send(id, packet, true);
    }

    /// <summary>
    /// structureCnt, not layoutObjectList.Length, drives both the size and the loop. The list must
    /// hold at least structureCnt entries or indexing throws, and any extra entries are ignored.
    /// For example, three objects give 1 + 2 + 3 * Data.SIZE_STRUCTURE_LAYOUT_OBJECT bytes.
    /// </summary>
    public void SendStructureLayoutSave(int id, byte layout, ushort structureCnt, StructureLayoutObject[] layoutObjectList)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_LayoutSave, sizeof(byte) + sizeof(ushort) + (Data.SIZE_STRUCTURE_LAYOUT_OBJECT * structureCnt));

        packet._Writer.Write(layout);
        packet._Writer.Write(structureCnt);

        for (int i = 0; i < structureCnt; ++i)
        {
            // Each object is written as TID, number, X, Z, level, then Value1, and these writes
            // together must total Data.SIZE_STRUCTURE_LAYOUT_OBJECT bytes.
            packet._Writer.Write(layoutObjectList[i]._StructureTid);
            packet._Writer.Write(layoutObjectList[i]._StructureNo);
            packet._Writer.Write(layoutObjectList[i]._PosX);
            packet._Writer.Write(layoutObjectList[i]._PosZ);
            packet._Writer.Write(layoutObjectList[i]._Level);
            packet._Writer.Write(layoutObjectList[i]._Value1);
        }

        Send(id, packet, true);
    }

    /// <summary>
    /// Declared size 1 + 1 = 2: the source layout index, then the target.
    /// </summary>
    public void SendStructureLayoutCopy(int id, byte originIdx, byte targetIdx)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_LayoutCopy, sizeof(byte) + sizeof(byte));

        packet._Writer.Write(originIdx);
        packet._Writer.Write(targetIdx);

        Send(id, packet, true);
    }

    public void SendStructureGuildUnitInfoAll(int id, long pcNo)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitInfo, sizeof(Int64));
        packet._Writer.Write(pcNo);
        Send(id, packet, needAck: false);
    }

    public void SendStructureGuildUnitRequest(int id, string msg)
    {
        PacketWriter packet = new PacketWriter();
        // The request message is a fixed GUILD_UNIT_REQUEST_MSG_MAX-character field; the guild
        // unit and buff requests here are all unacknowledged.
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitRequest, Define.GUILD_UNIT_REQUEST_MSG_MAX * 2);
        packet.WriteUnicodeString(msg, Define.GUILD_UNIT_REQUEST_MSG_MAX);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// Declared size 8 + 2 + 4 + 1 + 4 = 19. The count is a four-byte int here, whereas
    /// SendGuildWarUnitSupport sends it as an sbyte.
    /// </summary>
    public void SendStructureGuildUnitDonate(int id, Int64 pcNo, ushort structureNo, uint unitTid, byte lv, int cnt)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitDonate, sizeof(Int64) + sizeof(ushort) + sizeof(uint) + sizeof(byte) + sizeof(int));
        packet._Writer.Write(pcNo);
        packet._Writer.Write(structureNo);
        packet._Writer.Write(unitTid);
        packet._Writer.Write(lv);
        packet._Writer.Write(cnt);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// Declared size 4 + 1 + 4 = 9: the unit TID, its level, then the int count.
    /// </summary>
    public void SendStructureGuildUnitRemove(int id, uint unitTid, byte lv, int cnt)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitRemove, sizeof(uint) + sizeof(byte) + sizeof(int));
        packet._Writer.Write(unitTid);
        packet._Writer.Write(lv);
        packet._Writer.Write(cnt);
        Send(id, packet, needAck: false);
    }

    public void SendStructureGuildBuffInfo(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildBuff_Info, 0);
        Send(id, packet, needAck: false);
    }

    public void SendStructureGuildBuffBuy(int id, byte type)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildBuff_Buy, sizeof(byte));
        packet._Writer.Write(type);
        Send(id, packet, needAck: false);
    }

    public void SendStructureGuildBuffDelete(int id)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_GuildBuff_Delete, 0);
        Send(id, packet, needAck: false);
    }

    /// <summary>
    /// Source and destination are written as number, X, Z each, 2 + 1 + 1 twice, for 8 bytes, and
    /// the request is sent unacknowledged.
    /// </summary>
    public void SendStructureSwap(int id, ushort srcStructureNo, byte srcPosX, byte srcPosZ, ushort desStructureNo, byte desPosX, byte desPosZ)
    {
        PacketWriter packet = new PacketWriter();
        packet.Write(PacketID.Protocol_Structure_OnProtocol_Structure_Swap, sizeof(ushort) + sizeof(byte) + sizeof(byte) + sizeof(ushort) + sizeof(byte) + sizeof(byte));

        packet._Writer.Write(srcStructureNo);
        packet._Writer.Write(srcPosX);
        packet._Writer.Write(srcPosZ);
        packet._Writer.Write(desStructureNo);
        packet._Writer.Write(desPosX);
        packet._Writer.Write(desPosZ);

        Send(id, packet, needAck: false);
    }

}
