using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_IOS
using UnityEngine.iOS;
#endif

// Table Management (such as Client-side Data Table)
public class TableMgr : MonoBehaviour
{
    public TableBuiltInString _TableBuiltInString = null;

    public TableLocalize _TableLocalize = null;
    public TableStringError _TableStringError = null;
    public TableStringBan _TableStringBan = null;
    public TableSupportLanguage _TableSupportLanguage = null;
    
    public TableShape _TableShape = null;
    public TableObject _TableObject = null;
    public TableObjectLvStat _TableObjectLvStat = null;
    public TableObjectAI _TableObjectAI = null;
    public TableHeroPieceShop _TableHeroPieceShop = null;
    public TableSoundCreature _TableSoundCreature = null;
    public TableSoundStructure _TableSoundStructure = null;
    public TableSoundRaceSkill _TableSoundRaceSkill = null;
    public TableSkill _TableSkill = null;
    public TableSkillValue _TableSkillValue = null;
    public TableMap _TableMap = null;
    public TableReward _TableReward = null;
    public TableClientSetting _TableClientSetting = null;
    public TableRace _TableRace = null;
    public TablePcLvUp _TablePcLvUp = null;
	public TableBattleOccupation _TableBattleOccupation = null;
    public TableBattleOccupationHall _TableBattleOccupationHall = null;
    public TableBattleOccupationInvasion _TableBattleOccupationInvasion = null;
    public TableBattleIntrusionEvent _TableBattleIntrusionEvent = null;
    public TableBattleSingleRaid _TableBattleSingleRaid = null;
    public TableBattleRelay _TableBattleRelay = null;
    public TableBattleStair _TableBattleStair = null;
    public TableBattleDefence _TableBattleDefence = null;
    public TableBattleDefenceWave _TableBattleDefenceWave = null;
    public TableBattleDefenceWaveShip _TableBattleDefenceWaveShip = null;
    public TableBattleRival _TableBattleRival = null;
    public TableRandomBox _TableRandomBox = null;
    public TableGBStructure _TableGBStructure = null;
    public TableGlobalBuff _TableGlobalBuff = null;
    public TableDialog _TableDialog = null;
    public TableAchieve _TableAchieve = null;
    public TableAttendance _TableAttendance = null;
    public TableMail _TableMail = null;
    public TableStructureLayout _TableStructureLayout = null;
    public TableGuildLvUp _TableGuildLvUp = null;
    public TableGuildBuff _TableGuildBuff = null;
    public TableGuildRaid _TableGuildRaid = null;
    public TableGuildRaidBase _TableGuildRaidBase = null;
    public TableTutorial _TableTutorial = null;
    public TableBullet _TableBullet = null;
    public TableRank _TableRank = null;
    public TableShop _TableShop = null;
    public TableHeroRequest _TableHeroRequest = null;
    public TablePcHallLv _TablePcHallLv = null;
    public TableBattleAncient _TableBattleAncient = null;
    public TableBattleAncientBase _TableBattleAncientBase = null;

    public bool m_bPreLoaded = false;

    public TableObjectData GetObjectData(ObjectInfo info)
    {
        if(_TableObject == null) return null;
        return _TableObject.Get(info._TID);
    }

    public TableObjectData GetObjectData(uint tid)
    {
        if (_TableObject == null) 
        {
            return null;
        }

        return _TableObject.Get(tid);
    }
    
    public TableObjectLvStatData GetObjectLvStatData(uint TID, byte lv)
    {
        if(_TableObjectLvStat == null) return null;
        return _TableObjectLvStat.Get(TID + lv);
    }

    public TableObjectLvStatData GetObjectLvStatData(ObjectInfo info)
    {
        return GetObjectLvStatData(info._TID, info._Lv);
    }

    public TableObjectLvStatData GetObjectLvStatNextData(uint TID, byte lv)
    {
        if (_TableObjectLvStat == null) return null;
        return _TableObjectLvStat.Get(TID + lv + 1);
    }

    public TableObjectLvStatData GetObjectLvStatNextData(ObjectInfo info)
    {
        return GetObjectLvStatNextData(info._TID, info._Lv);
    }

    public TablePcLvUpData GetPcLvUpData(byte lv)
    {
        if (_TablePcLvUp == null) return null;
        return _TablePcLvUp.Get(lv);
    }

    public TableShapeData GetShapeData(ObjectInfo info)
    {
        TableObjectLvStatData lvStatData = GetObjectLvStatData(info);
        if(lvStatData == null) return null;
        return _TableShape.Get(lvStatData.ShapeTID);
    }
    public TableClientSettingData GetClientSettingData(GameSettingMgr.Type type)
    {
        if (_TableClientSetting == null) return null;
        return _TableClientSetting.Get(type.ToString());
    }

    public TableRandomBoxData[] GetRandomBoxDatas(ObjectInfo info)
    {
        TableObjectLvStatData lvStatData = GetObjectLvStatData(info);
        if (lvStatData == null) return null;

        int cnt = lvStatData.RandomBox.Count;
        if (cnt <= 0) return null;

        if(_TableRandomBox == null) return null;

        TableRandomBoxData[] datas = new TableRandomBoxData[cnt];
        for (int i = 0; i < cnt; i++)
        {
            uint TID = lvStatData.RandomBox[i];
            datas[i] = _TableRandomBox.Get(TID);
        }

        return datas;
    }

	public TableRewardData GetRewardData(uint tid)
	{
		if (_TableReward == null) return null;
		return _TableReward.Get(tid);
	}

    public List<uint> ConvertRandomBoxUsedItemToList(TableRandomBoxData data)
    {
        List<uint> reward = new List<uint>();
        if (data.Reward_01 != 0) reward.Add(data.Reward_01);
        if (data.Reward_02 != 0) reward.Add(data.Reward_02);
        if (data.Reward_03 != 0) reward.Add(data.Reward_03);
        if (data.Reward_04 != 0) reward.Add(data.Reward_04);
        if (data.Reward_05 != 0) reward.Add(data.Reward_05);
        if (data.Reward_06 != 0) reward.Add(data.Reward_06);
        if (data.Reward_07 != 0) reward.Add(data.Reward_07);
        if (data.Reward_08 != 0) reward.Add(data.Reward_08);
        if (data.Reward_09 != 0) reward.Add(data.Reward_09);
        if (data.Reward_10 != 0) reward.Add(data.Reward_10);
        return reward;
    }
    public Dictionary<ShopProductType, object> GetRewardUsedItemDatas(TableRewardData data)
    {
        Dictionary<ShopProductType, object> UsedItem = new Dictionary<ShopProductType, object>();
        Dictionary<MoneyType, ulong> Money = null;
        Dictionary<RuneType, uint> Rune = null;
        Dictionary<uint, uint> HeroPiece = null;

        if (data.Cash != 0) UsedItem.Add(ShopProductType.Cash, data.Cash);
        if (data.Gold != 0 || data.Wood != 0 || data.Stone != 0)
        {
            if (Money == null) Money = new Dictionary<MoneyType, ulong>();
            Money.Add(MoneyType.Gold, data.Gold);
            Money.Add(MoneyType.Wood, data.Wood);
            Money.Add(MoneyType.Stone, data.Stone);
        }
        if (data.FireRune != 0 || data.WaterRune != 0 || data.WindRune != 0 || data.EarthRune != 0 || data.LightRune != 0)
        {
            if (Rune == null) Rune = new Dictionary<RuneType, uint>();
            Rune.Add(RuneType.Fire, data.FireRune);
            Rune.Add(RuneType.Water, data.WaterRune);
            Rune.Add(RuneType.Wind, data.WindRune);
            Rune.Add(RuneType.Earth, data.EarthRune);
            Rune.Add(RuneType.Light, data.LightRune);
        }
        if (data.BattleStone != 0) UsedItem.Add(ShopProductType.BattleStone, data.BattleStone);
        if (data.Exp != 0) UsedItem.Add(ShopProductType.Exp, data.Exp);
        if (data.HeroPiece != 0 && data.HeroPieceCnt > 0)
        {
            if (HeroPiece == null) HeroPiece = new Dictionary<uint, uint>();
            if (HeroPiece.ContainsKey(data.HeroPiece)) // work around for equal HeroPieceTID
                HeroPiece[data.HeroPiece] += data.HeroPieceCnt;
            else
                HeroPiece.Add(data.HeroPiece, data.HeroPieceCnt);
        }

        if (Money != null && Money.Count > 0) UsedItem.Add(ShopProductType.Package_Money, Money);
        if (Rune != null && Rune.Count > 0) UsedItem.Add(ShopProductType.Package_Rune, Rune);
        if (HeroPiece != null && HeroPiece.Count > 0) UsedItem.Add(ShopProductType.HeroPiece, HeroPiece);

        return UsedItem;
    }

    public RewardInfo GetRewardInfo(uint uTID)
    {
        if (uTID == 0) return null;

        RewardInfo typeReward = new RewardInfo();
        TableRewardData rewardData = GetRewardData(uTID);
        if (rewardData == null) return typeReward;
        Dictionary<ShopProductType, object> UsedItems = GetRewardUsedItemDatas(rewardData);
        if (UsedItems.ContainsKey(ShopProductType.Cash)) typeReward._Cash = (uint)(UsedItems[ShopProductType.Cash]);
        if (UsedItems.ContainsKey(ShopProductType.Exp)) typeReward._Exp = (int)(UsedItems[ShopProductType.Exp]);
        if (UsedItems.ContainsKey(ShopProductType.BattleStone)) typeReward._BattleStone = (uint)(UsedItems[ShopProductType.BattleStone]);
        if (UsedItems.ContainsKey(ShopProductType.Package_Money))
        {
            for (byte i = 0; i < 3; ++i)
                typeReward._Money[i] = ((UsedItems[ShopProductType.Package_Money] as Dictionary<MoneyType, ulong>).TryGetValue((MoneyType)i, out typeReward._Money[i]) == true)? typeReward._Money[i] : 0;
        }
        if (UsedItems.ContainsKey(ShopProductType.Package_Rune))
        {
            for (byte i = 0; i < 5; ++i)
                typeReward._Rune[i] = ((UsedItems[ShopProductType.Package_Rune] as Dictionary<RuneType, uint>).TryGetValue((RuneType)i, out typeReward._Rune[i]) == true)? typeReward._Rune[i] : 0;
        }

        return typeReward;
    }

    public ulong[] ConvertRewardDataToInt64Array(TableRewardData data)
    {
        int i = 0;
        ulong[] reward = new ulong[21];
        reward[i++] = (data == null)? 0 : data.Cash;
        reward[i++] = 0;
        reward[i++] = (data == null) ? 0 : data.Gold;
        reward[i++] = (data == null) ? 0 : data.Wood;
        reward[i++] = (data == null) ? 0 : data.Stone;
        reward[i++] = (data == null) ? 0 : data.FireRune;
        reward[i++] = (data == null) ? 0 : data.WaterRune;
        reward[i++] = (data == null) ? 0 : data.WindRune;
        reward[i++] = (data == null) ? 0 : data.EarthRune;
        reward[i++] = (data == null) ? 0 : data.LightRune;
        reward[i++] = (data == null) ? 0 : data.BattleStone;
        reward[i++] = (data == null) ? 0 : (ulong)data.Exp;
        reward[i++] = 0;

        return reward;
    }
    public void GetOpenRaceLimitLevels(ref List<byte> levels)
    {
        // 처음 Lv1에선 모두가 1종족
        byte nRaceCount = 1;
        var pcLvUpDics = _TablePcLvUp.GetEnumerator();
        while (pcLvUpDics.MoveNext())
        {
            TablePcLvUpData data = pcLvUpDics.Current.Value;
            if (nRaceCount != data.OpenRace)
            {
                levels.Add((byte)data.TID);
                nRaceCount = data.OpenRace;
            }
        }
    }

    void Awake()
    {
        LoadBuiltInTable();
    }

    void LoadBuiltInTable()
    {
        try
        {
            _TableBuiltInString = GetBuiltInTableAsset<TableBuiltInString>($"TableBuiltInString_{GetLanguage()}", Encoding.UTF8);
        }
        catch (System.Exception)
        {
            Debug.LogFormat("Device's language({0}) is not supported. Set to default. (English)", GetLanguage());
            _TableBuiltInString = GetBuiltInTableAsset<TableBuiltInString>($"TableBuiltInString_English", Encoding.UTF8);
        }

        foreach (var data in _TableBuiltInString)
        {
            data.Value.Local = data.Value.Local.Replace("\\n", "\n");
            data.Value.Local = data.Value.Local.Replace("/n", "\n");

            if (data.Value.Local.Contains("&"))
                data.Value.Local = data.Value.Local.Replace("&#44;", ",");
        }
    }

    public IEnumerator CoPreLoad()
    {
        m_bPreLoaded = false;

        if (Application.isEditor == true)
        {
            yield return StartCoroutine(LoadTableFile());
        }
        else
        {
            yield return StartCoroutine(LoadTableAsset());
        }

        PostParsing();

        m_bPreLoaded = true;
    }

    IEnumerator LoadTableFile()
    {
        try
        {
            _TableLocalize = GetTableFile<TableLocalize>($"TableLocalize_{GetLanguage()}", Encoding.UTF8);
        }
        catch (System.Exception)
        {
            Debug.LogFormat("Device's language({0}) is not supported. Set to default. (English)", GetLanguage());
            _TableLocalize = GetTableFile<TableLocalize>($"TableLocalize_English", Encoding.UTF8);
        }

        try
        {
            _TableStringError = GetTableFile<TableStringError>(Encoding.UTF8);
            _TableStringBan = GetTableFile<TableStringBan>(Encoding.UTF8);
            _TableSupportLanguage = GetTableFile<TableSupportLanguage>(Encoding.UTF8);

            _TableShape = GetTableFile<TableShape>();
            _TableObject = GetTableFile<TableObject>();
            _TableObjectLvStat = GetTableFile<TableObjectLvStat>();
            _TableObjectAI = GetTableFile<TableObjectAI>();
            _TableHeroPieceShop = GetTableFile<TableHeroPieceShop>();
            _TableSoundCreature = GetTableFile<TableSoundCreature>();
            _TableSoundStructure = GetTableFile<TableSoundStructure>();
            _TableSoundRaceSkill = GetTableFile<TableSoundRaceSkill>();
            _TableSkill = GetTableFile<TableSkill>();
            _TableSkillValue = GetTableFile<TableSkillValue>();
            _TableMap = GetTableFile<TableMap>();
            _TableReward = GetTableFile<TableReward>();
            _TableClientSetting = GetTableFile<TableClientSetting>();
            _TableRace = GetTableFile<TableRace>();
            _TablePcLvUp = GetTableFile<TablePcLvUp>();
			_TableBattleOccupation = GetTableFile<TableBattleOccupation>();
            _TableBattleOccupationHall = GetTableFile<TableBattleOccupationHall>();
            _TableBattleOccupationInvasion = GetTableFile<TableBattleOccupationInvasion>();
            _TableBattleIntrusionEvent = GetTableFile<TableBattleIntrusionEvent>();
            _TableBattleSingleRaid = GetTableFile<TableBattleSingleRaid>();
            _TableBattleRelay = GetTableFile<TableBattleRelay>();
            _TableBattleStair = GetTableFile<TableBattleStair>();
            _TableBattleDefence = GetTableFile<TableBattleDefence>();
            _TableBattleDefenceWave = GetTableFile<TableBattleDefenceWave>();
            _TableBattleDefenceWaveShip = GetTableFile<TableBattleDefenceWaveShip>();
            _TableBattleRival = GetTableFile<TableBattleRival>();
            _TableRandomBox = GetTableFile<TableRandomBox>();
            _TableGBStructure = GetTableFile<TableGBStructure>();
            _TableGlobalBuff = GetTableFile<TableGlobalBuff>();
            _TableDialog = GetTableFile<TableDialog>();
            _TableAchieve = GetTableFile<TableAchieve>();
            _TableAttendance = GetTableFile<TableAttendance>();
            _TableMail = GetTableFile<TableMail>();
            _TableStructureLayout = GetTableFile<TableStructureLayout>();
            _TableGuildLvUp = GetTableFile<TableGuildLvUp>();
            _TableGuildBuff = GetTableFile<TableGuildBuff>();
            _TableGuildRaid = GetTableFile<TableGuildRaid>();
            _TableGuildRaidBase = GetTableFile<TableGuildRaidBase>();
            _TableTutorial = GetTableFile<TableTutorial>();
            _TableBullet = GetTableFile<TableBullet>();
            _TableRank = GetTableFile<TableRank>();
            _TableShop = GetTableFile<TableShop>();
            _TableHeroRequest = GetTableFile<TableHeroRequest>();
            _TablePcHallLv = GetTableFile<TablePcHallLv>();
            _TableBattleAncient = GetTableFile<TableBattleAncient>();
            _TableBattleAncientBase = GetTableFile<TableBattleAncientBase>();
        }
        catch (Exception)
        {
            Singleton<GameMgr>.Instance.m_bPreLoadError = true;
        }
        yield break;
    }

    IEnumerator LoadTableAsset()
    {
        string url = UtilUnity.GetAssetBundlePathForWWW(Singleton<GameMgr>.Instance._BuildSetting.m_StreamingAssetsTables) + "tables.unity3d";
        ResourceMgr resource = GameMgr.Resource;
        AssetBundleProxy proxy = resource.PreLoadAssetBundleProxy("tables", url, false);
        IEnumerator ret = proxy.CoLoadAssetBundle();
        while (ret.MoveNext())
        {
            yield return ret.Current;
        }

        AssetBundle bundle = ret.Current as AssetBundle;

        try
        {
            _TableLocalize = GetTableAsset<TableLocalize>(bundle, $"TableLocalize_{GetLanguage()}", Encoding.UTF8);
        }
        catch (System.Exception)
        {
            Debug.LogFormat("Device's language({0}) is not supported. Set to default. (English)", GetLanguage());
            _TableLocalize = GetTableAsset<TableLocalize>(bundle, $"TableLocalize_English", Encoding.UTF8);
        }

        try
        {
            _TableStringError = GetTableAsset<TableStringError>(bundle, Encoding.UTF8);
            _TableStringBan = GetTableAsset<TableStringBan>(bundle, Encoding.UTF8);
            _TableSupportLanguage = GetTableAsset<TableSupportLanguage>(bundle, Encoding.UTF8);

            _TableShape = GetTableAsset<TableShape>(bundle);
            _TableMap = GetTableAsset<TableMap>(bundle);
            _TableSkill = GetTableAsset<TableSkill>(bundle);
            _TableSkillValue = GetTableAsset<TableSkillValue>(bundle);
            _TableObject = GetTableAsset<TableObject>(bundle);
            _TableObjectLvStat = GetTableAsset<TableObjectLvStat>(bundle);
            _TableObjectAI = GetTableAsset<TableObjectAI>(bundle);
            _TableHeroPieceShop = GetTableAsset<TableHeroPieceShop>(bundle);
            _TableSoundCreature = GetTableAsset<TableSoundCreature>(bundle);
            _TableSoundStructure = GetTableAsset<TableSoundStructure>(bundle);
            _TableSoundRaceSkill = GetTableAsset<TableSoundRaceSkill>(bundle);
            _TableReward = GetTableAsset<TableReward>(bundle);
            _TableClientSetting = GetTableAsset<TableClientSetting>(bundle);
            _TableRace = GetTableAsset<TableRace>(bundle);
            _TablePcLvUp = GetTableAsset<TablePcLvUp>(bundle);
			_TableBattleOccupation = GetTableAsset<TableBattleOccupation>(bundle);
            _TableBattleOccupationHall = GetTableAsset<TableBattleOccupationHall>(bundle);
            _TableBattleOccupationInvasion = GetTableAsset<TableBattleOccupationInvasion>(bundle);
            _TableBattleIntrusionEvent = GetTableAsset<TableBattleIntrusionEvent>(bundle);
            _TableBattleSingleRaid = GetTableAsset<TableBattleSingleRaid>(bundle);
            _TableBattleRelay = GetTableAsset<TableBattleRelay>(bundle);
            _TableBattleStair = GetTableAsset<TableBattleStair>(bundle);
            _TableBattleDefence = GetTableAsset<TableBattleDefence>(bundle);
            _TableBattleDefenceWave = GetTableAsset<TableBattleDefenceWave>(bundle);
            _TableBattleDefenceWaveShip = GetTableAsset<TableBattleDefenceWaveShip>(bundle);
            _TableBattleRival = GetTableAsset<TableBattleRival>(bundle);
            _TableRandomBox = GetTableAsset<TableRandomBox>(bundle);
            _TableGBStructure = GetTableAsset<TableGBStructure>(bundle);
            _TableGlobalBuff = GetTableAsset<TableGlobalBuff>(bundle);
            _TableDialog = GetTableAsset<TableDialog>(bundle);
            _TableAchieve = GetTableAsset<TableAchieve>(bundle);
            _TableAttendance = GetTableAsset<TableAttendance>(bundle);
            _TableMail = GetTableAsset<TableMail>(bundle);
            _TableStructureLayout = GetTableAsset<TableStructureLayout>(bundle);
            _TableGuildLvUp = GetTableAsset<TableGuildLvUp>(bundle);
            _TableGuildBuff = GetTableAsset<TableGuildBuff>(bundle);
            _TableGuildRaid = GetTableAsset<TableGuildRaid>(bundle);
            _TableGuildRaidBase = GetTableAsset<TableGuildRaidBase>(bundle);
            _TableTutorial = GetTableAsset<TableTutorial>(bundle);
            _TableBullet = GetTableAsset<TableBullet>(bundle);
            _TableRank = GetTableAsset<TableRank>(bundle);
            _TableShop = GetTableAsset<TableShop>(bundle);
            _TableHeroRequest = GetTableAsset<TableHeroRequest>(bundle);
            _TablePcHallLv = GetTableAsset<TablePcHallLv>(bundle);
            _TableBattleAncient = GetTableAsset<TableBattleAncient>(bundle);
            _TableBattleAncientBase = GetTableAsset<TableBattleAncientBase>(bundle);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Singleton<GameMgr>.Instance.m_bPreLoadError = true;
        }

        LogMgr.Message("TableMgr::LoadTableAsset", "End");
    }

    T GetTableFile<T>() where T : TableBase
    {
        return GetTableFile<T>(Encoding.Default);
    }

    T GetTableFile<T>(Encoding Encoding) where T : TableBase
    {
        return GetTableFile<T>(typeof(T).Name, Encoding);
    }

    T GetTableFile<T>(string tblName, Encoding Encoding) where T : TableBase
    {
        string filename = $"Assets/Tables/{tblName}.csv";
        object obj = Activator.CreateInstance(typeof(T), new object[] { UtilUnity.GetFilename(filename), Encoding });
        return (T)obj;
    }

    T GetBuiltInTableAsset<T>(string tblName) where T : TableBase
    {
        return GetBuiltInTableAsset<T>(tblName, Encoding.Default);
    }

    T GetBuiltInTableAsset<T>(string tblName, Encoding Encoding) where T : TableBase
    {
        string filename = $"BuiltInTable/{tblName}";
        var textAsset = Resources.Load(filename) as TextAsset;
        object obj = Activator.CreateInstance(typeof(T), new object[] { textAsset.bytes, textAsset.bytes.Length, Encoding });
        return (T)obj;
    }

    T GetTableAsset<T>(AssetBundle bundle) where T : TableBase
    {
        return GetTableAsset<T>(bundle, Encoding.Default);
    }

    T GetTableAsset<T>(AssetBundle bundle, Encoding Encoding) where T : TableBase
    {
        return GetTableAsset<T>(bundle, typeof(T).ToString(), Encoding);
    }

    T GetTableAsset<T>(AssetBundle bundle, string tblName, Encoding Encoding) where T : TableBase
    {
        TextAsset asset = bundle.LoadAsset<TextAsset>(tblName);
        object obj = Activator.CreateInstance(typeof(T), new object[] { asset.bytes, asset.bytes.Length, Encoding });
        return (T)obj;
    }

    SystemLanguage GetLanguage()
    {
        if(GameMgr.InGameOption.m_Localization == SystemLanguage.Chinese)
        {
            return SystemLanguage.ChineseSimplified;
        }

        return GameMgr.InGameOption.m_Localization;
    }

    void PostParsing()
    {
        foreach (var data in _TableLocalize)
        {
            data.Value.Local = data.Value.Local.Replace("\\n", "\n");
            data.Value.Local = data.Value.Local.Replace("/n", "\n");

            if (data.Value.Local.Contains("&"))
                data.Value.Local = data.Value.Local.Replace("&#44;", ",");
        }

        foreach (var data in _TableStringError)
        {
            data.Value.Message = data.Value.Message.Replace("\\n", "\n");
            data.Value.Message = data.Value.Message.Replace("/n", "\n");

            if (data.Value.Message.Contains("&"))
                data.Value.Message = data.Value.Message.Replace("&#44;", ",");
        }
    }

    #region CheckTable
    public void CheckTable()
    {
        CheckTableTutorial();    
    }

    void CheckTableTutorial()
    {
        string info = string.Empty;
        var tblTutorial = _TableTutorial.GetEnumerator();
        while (tblTutorial.MoveNext())
        {
            var data = tblTutorial.Current.Value;
            info = string.Format("TableTutorial(TID:{0}) ", data.TID);

            if (data.StartDialog != 0 && _TableDialog.Get(data.StartDialog) == null)
                GameMgr.Message.SimpleMsgBox("Error", "{0} StartDialog({1}) is not exist in TableDialog", info, data.StartDialog);

            if (data.EndDialog != 0 && _TableDialog.Get(data.EndDialog) == null)
                GameMgr.Message.SimpleMsgBox("Error", "{0} EndDialog({1}) is not exist in TableDialog", info, data.EndDialog);

            for (int i = 0; i < data.EventDialog.Count; i++)
            {
                if (data.EventDialog[i] != 0 && _TableDialog.Get(data.EventDialog[i]) == null)
                    GameMgr.Message.SimpleMsgBox("Error", "{0} EventDialog({1}) is not exist in TableDialog", info, data.EventDialog[i]);
            }

            switch ((TutorialMgr.TutorialKind)data.Kind)
            {
                case TutorialMgr.TutorialKind.BuildStructure:
                    if (_TableObject.Get(data.TutorialTID) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.BuildStructure) but TutorialTID({1}) is not exist in TableObject", info, data.TutorialTID);
                    break;

                case TutorialMgr.TutorialKind.UnitTraining:
                    if (_TableObject.Get(data.TutorialTID) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.BuildStructure) but TutorialTID({1}) is not exist in TableObject", info, data.TutorialTID);
                    break;

                case TutorialMgr.TutorialKind.DefenceDirect:
                    if (_TableObject.Get(data.TutorialTID) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.BuildStructure) but TutorialTID({1}) is not exist in TableObject", info, data.TutorialTID);
                    break;

                case TutorialMgr.TutorialKind.BattleOccupation:
                    if (_TableBattleOccupation.Get(data.TutorialTID) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.BuildStructure) but TutorialTID({1}) is not exist in TableBattleOccupation", info, data.TutorialTID);
                    break;

                case TutorialMgr.TutorialKind.HeroSummon:
                    if (_TableObject.Get(data.TutorialTID) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.BuildStructure) but TutorialTID({1}) is not exist in TableObject", info, data.TutorialTID);
                    break;

                case TutorialMgr.TutorialKind.StructureInfo:
                    if (_TableObject.Get(data.TypeCondition) == null)
                        GameMgr.Message.SimpleMsgBox("Error", "{0} Kind(TutorialKind.StructureInfo) but TypeCondition({1}) is not exist in TableObject", info, data.TypeCondition);
                    break;
            }
        }
    }

    void CheckTableSound()
    {
        string info = string.Empty;
        var tblSoundCreature = _TableSoundCreature.GetEnumerator();
        while (tblSoundCreature.MoveNext())
        {
            var data = tblSoundCreature.Current.Value;
            info = string.Format("TableSoundCreature(TID:{0}) ", data.TID);

            if (_TableObject.Get(data.TID) == null)
                GameMgr.Message.SimpleMsgBox("Error", "{0} TID({1}) is not exist in TableObject", info, data.TID);
        }

        var tblSoundStructure = _TableSoundStructure.GetEnumerator();
        while (tblSoundStructure.MoveNext())
        {
            var data = tblSoundStructure.Current.Value;
            info = string.Format("TableSoundStructure(TID:{0}) ", data.TID);

            if (_TableObject.Get(data.TID) == null)
                GameMgr.Message.SimpleMsgBox("Error", "{0} TID({1}) is not exist in TableObject", info, data.TID);
        }

        var tblSoundRaceSkill = _TableSoundRaceSkill.GetEnumerator();
        while (tblSoundRaceSkill.MoveNext())
        {
            var data = tblSoundRaceSkill.Current.Value;
            info = string.Format("TableSoundRaceSkill(TID:{0}) ", data.TID);

            if (_TableSkill.Get(data.TID) == null)
                GameMgr.Message.SimpleMsgBox("Error", "{0} TID({1}) is not exist in TableSkill", info, data.TID);
        }
    }
    #endregion 
}
