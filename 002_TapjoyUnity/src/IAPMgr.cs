using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//! 구매 정보
public class IAPMgr : MonoBehaviour
{
    private static readonly string s_FileName = "WR_IapRestore.json";

    private string m_FullPath;
    private BackupInfo m_BackupInfo = new BackupInfo();

    public bool IsRestore { get; private set; }

    public void BackupPurchase(string receipt, string payload)
    {
        if (false == string.IsNullOrEmpty(receipt))
        {
            m_BackupInfo.RECEIPT = receipt;
            m_BackupInfo.PAYLOAD = payload;

            SaveJson();
        }
    }

    public void CheckBackup()
    {
        if (true == LoadJson())
        {
            Debug.Log("Trying to restore IAP");
            IsRestore = true;
            ReqPurchaseIAP(m_BackupInfo.RECEIPT, m_BackupInfo.PAYLOAD);
        }
        else
            ClearBackup();
    }

    public void ClearBackup()
    {
        IsRestore = false;
        m_BackupInfo = new BackupInfo();
        SaveJson();
    }

    private bool LoadJson()
    {
        if (File.Exists(m_FullPath))
        {
            using (StreamReader sr = new StreamReader(m_FullPath))
            {
                try
                {
                    string json = sr.ReadToEnd();
                    m_BackupInfo = JsonUtility.FromJson<BackupInfo>(json);

                    Debug.Log("Loading IAP Info.");
                    Debug.LogFormat("Receipt : {0}", m_BackupInfo.RECEIPT);
                    Debug.LogFormat("Payload : {0}", m_BackupInfo.PAYLOAD);
                }
                catch (Exception)
                {
                    Debug.Log("Error occurs during restore.");
                    m_BackupInfo = new BackupInfo();
                }
                sr.Close();
            }
        }
        else
            Debug.Log("There is no restore info.");

        return (false == string.IsNullOrEmpty(m_BackupInfo.RECEIPT) ? true : false);
    }

    private void SaveJson()
    {
        if (false == string.IsNullOrEmpty(m_FullPath))
        {
            File.WriteAllText(m_FullPath, JsonUtility.ToJson(m_BackupInfo));
        }
    }

    [Serializable]
    public class BackupInfo
    {
        public string RECEIPT = string.Empty;
        public string PAYLOAD = string.Empty;
    }

    #region 마켓 아이템 정보
    public class ItemBase
    {
        public ItemBase() { }

        protected double m_Price = 0.0;
        public double Price { get { return m_Price; } }

        protected long m_Amount = 0;
        public long Amount { get { return m_Amount; } }

        protected string m_Currency = null;
        public string Currency { get { return m_Currency; } }
    }

    public class ItemStove : ItemBase
    {
        public ItemStove() { }
        public ItemStove(Dictionary<string, object> data)
        {
            SetItemInfo<double>(data, "price", ref m_Price);
            SetItemInfo<long>(data, "amount", ref m_Amount);
            SetItemInfo<string>(data, "currency", ref m_Currency);

            SetItemInfo<long>(data, "price_tier", ref m_PriceTier);
            SetItemInfo<string>(data, "item_id", ref m_ItemID);
            SetItemInfo<string>(data, "market_id", ref m_MarketItemID);
            SetItemInfo<string>(data, "name", ref m_Name);
            SetItemInfo<string>(data, "market_id", ref m_MarketID);
            SetItemInfo<string>(data, "game_id", ref m_GameID);
        }

        protected long m_PriceTier = 0;
        public long PriceTier { get { return m_PriceTier; } }

        protected string m_ItemID = null;
        public string ItemID { get { return m_ItemID; } }

        protected string m_MarketItemID = null;
        public string MarketItemID { get { return m_MarketItemID; } }

        protected string m_Name = null;
        public string Name { get { return m_Name; } }

        protected string m_MarketID = null;
        public string MarketID { get { return m_MarketID; } }

        protected string m_GameID = null;
        public string GameID { get { return m_GameID; } }

        void SetItemInfo<T>(Dictionary<string, object> data, string key, ref T value)
        {
            if (data.ContainsKey(key))
            {
                try
                {
                    if (data[key].GetType() != typeof(T))
                        data[key] = Convert.ChangeType(data[key], typeof(T));

                    value = (T)data[key];
                }
                catch (Exception) { Debug.LogFormat("({0}, {1}) 타입 오류!!! data : {2}, valuetype : {3}", key, data[key].ToString(), data[key].GetType().ToString(), value.GetType().ToString()); }
            }
        }
    }

    private Dictionary<string, ItemBase> m_MarketItemList = new Dictionary<string, ItemBase>();
    #endregion

    public bool Purchasing { get; private set; }

    public string MarketNation { get; private set; }
    public uint MarketVersion { get; private set; }
    public int CurrentCategoryIdx { get; set; }
    public List<CashShopCategory> CashCategoryList { get; private set; }
    public List<CashShopItem> CashItemList { get; private set; }

    void Awake()
    {
        CashCategoryList = new List<CashShopCategory>();
        CashItemList = new List<CashShopItem>();

        Purchasing = false;

        m_FullPath = string.Format("{0}/{1}", Application.temporaryCachePath, s_FileName);
    }

    #region 캐시아이템 리스트 요청
    public void RequestCategoryInfo(int categoryIdx = -1)
    {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
        CurrentCategoryIdx = categoryIdx;
        GameMgr.Network.SendCashShopCategory(SubGameServerSendProtocol.CASHSHOP_BUY);
    }

    public void RecvCategory(CashShopCategory[] category)
    {
        CashCategoryList.Clear();
        for (int i = 0; i < category.Length; ++i)
            CashCategoryList.Add(category[i]);

        CashCategoryList.Sort(delegate (CashShopCategory x, CashShopCategory y)
        {
            return x._Order.CompareTo(y._Order);
        });

        RequestItemInfo(CurrentCategoryIdx);
    }

    public void RequestItemInfo(int categoryIdx)
    {
        Purchasing = false;

        if (categoryIdx >= CashCategoryList.Count)
        {
            GameMgr.UI.CloseWaitIndicator();
            GameMgr.Message.SimpleMsgBox("오류", "카테고리 요청 오류 : {0}", categoryIdx);
            return;
        }

        if (0 > categoryIdx)
        {
            categoryIdx = 0;
            for (int i = 0; i < CashCategoryList.Count; ++i)
            {
                if (CashCategoryList[i]._Type == (byte)CashCategoryType.SPECIAL_PACKAGE)
                {
                    categoryIdx = i;
                    break;
                }
            }
        }

        CurrentCategoryIdx = categoryIdx;

        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);

        OSType osType = OSType.None;
#if UNITY_ANDROID
        osType = OSType.Android;
#elif UNITY_IOS
            osType = OSType.iOS;
#endif
        GameMgr.Network.SendCashShopInfo(
            SubGameServerSendProtocol.CASHSHOP_BUY,
            CashCategoryList[categoryIdx]._TID, (byte)osType
        );
    }

    public void RecvItemList(uint version, CashShopItem[] items)
    {
        MarketVersion = version;
        CashItemList.Clear();

        for (int i = 0; i < items.Length; ++i)
        {
            if ((byte)OnOffType.OFF == items[i]._SellFlag)
                continue;

            if ((byte)RaceType.NONE != items[i]._Race &&
                items[i]._Race != (byte)GameMgr.PcOwn.Race)
                continue;

            DateTime startDateTime = TimeUtil.FileTimeToDateTimeUtc(items[i]._SalesStartTime);
            DateTime endDateTime = TimeUtil.FileTimeToDateTimeUtc(items[i]._SalesEndTime);
            if (startDateTime != endDateTime)
            {
                if (DateTime.UtcNow < startDateTime)
                    continue;

                if (DateTime.UtcNow > endDateTime)
                    continue;
            }

            CashItemList.Add(items[i]);
        }

        CashItemList.Sort(delegate (CashShopItem x, CashShopItem y)
        {
            return x._Order.CompareTo(y._Order);
        });

        CashShopUI cashShopUI = GameMgr.UI.Get("UICashShop") as CashShopUI;
        if (null == cashShopUI)
        {
            GameMgr.Message.SimpleMsgBox("오류", "UICashShop is null.");
            GameMgr.UI.CloseWaitIndicator();
            return;
        }

        if (true == cashShopUI.IsOpen())
            cashShopUI.RefreshItem();
        else
            GameMgr.UI.Open("UICashShop");

        GameMgr.UI.CloseWaitIndicator();
    }
    #endregion

    public bool GetPriceInfo(string itemID, ref double price, ref string currency)
    {
        if (m_MarketItemList.ContainsKey(itemID))
        {
            price = m_MarketItemList[itemID].Price;
            currency = m_MarketItemList[itemID].Currency;
            return true;
        }

        return false;
    }

    public void SetStoveMarketItemList(List<object> list)
    {
        m_MarketItemList.Clear();

        foreach (var data in list)
        {
            ItemStove item = new ItemStove(data as Dictionary<string, object>);
            {
                if (m_MarketItemList.ContainsKey(item.ItemID))
                {
                    Debug.LogFormat("Duplicated key : {0}", item.ItemID);
                    m_MarketItemList[item.ItemID] = item;
                }
                else
                    m_MarketItemList.Add(item.ItemID, item);
            }
        }
    }

    public void SetMarketNation(string nation)
    {
        MarketNation = nation;

        switch (nation)
        {
            default: break;
        }
    }

    #region 선물하기
    public void ReqGiftRecieverName(string name)
    {

    }

    public void ReqSendGift()
    {

    }
    #endregion

    #region 구매하기
    public void ReqPurchase(int itemIdx, bool iap)
    {
        if (0 > itemIdx || itemIdx >= CashItemList.Count)
        {
            GameMgr.Message.SimpleMsgBox("오류", "구매 아이템 인덱스 오류 : {0}", itemIdx);
            return;
        }

        OSType osType = OSType.None;
#if UNITY_ANDROID
        osType = OSType.Android;
#elif UNITY_IOS
        osType = OSType.iOS;
#endif

        if (iap)
        {
            switch (GameMgr.Auth.ActivatedAuthType)
            {
                case PublisherType.STOVE:
                    {
                        Dictionary<string, object> json = new Dictionary<string, object>();
                        json.Add("item_id", CashItemList[itemIdx]._ID);

						if (CashItemList[itemIdx]._ProductType != (byte) CashShopProductType.Server || CashItemList[itemIdx]._ProductKind != (byte) CashShopProductKind.Normal)
							json.Add("nickname_no", GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._PublisherCharNo);

                        json.Add("payload", string.Format("{0}|{1}|{2}|{3}|{4}", CashItemList[itemIdx]._TID, (byte)osType, CashItemList[itemIdx]._ID, MarketVersion, CashCategoryList[CurrentCategoryIdx]._TID));
                        foreach (var pair in json)
                        {
                            LogMgr.Message("IAPMgr", "{0} : {1}", pair.Key, pair.Value);
                        }

                        string param = StoveMiniJSON.Json.Serialize(json);
                        StoveSDK.invoke(StoveSDK.StoveAPI.PurchaseItem, param);
                        Purchasing = true;
                    }
                    break;

                default:
                    GameMgr.Message.SimpleMsgBox("오류", "구매할 수 없는 환경입니다.");
                    break;
            }
        }
        else
        {
            if (GameMgr.Money.IsHavingEnoughCash(CashItemList[itemIdx]._Price))
            {
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
                GameMgr.Network.SendCashShopBuy(SubGameServerSendProtocol.CASHSHOP_BUY,
                                                MarketVersion,
                                                CashCategoryList[CurrentCategoryIdx]._TID,
                                                CashItemList[itemIdx]._TID,
                                                (byte)osType,
                                                CashItemList[itemIdx]._ID,
                                                string.Empty);
                Purchasing = true;


                mItemBuy.item = CashItemList[itemIdx]._ID;
                mItemBuy.user = GameMgr.Auth.GetUserNo().ToString();
                mItemBuy.currency = "Crystal";
                mItemBuy.sum = CashItemList[itemIdx]._Price;
            }
            else
            {
                GameMgr.UI.Close("UICashShop");
                GameMgr.ProcGame.OpenCashshopUI(true, true);
            }
        }
    }

    const int STOVE_PAYLOAD_COUNT = 5;
    public class ItemBuy
    {
        public string item;
        public string user;
        public string currency;
        public double sum;
    }

    public ItemBuy mItemBuy = new ItemBuy();
    public void ReqPurchaseIAP(string receipt, string payload)
    {
        string[] payloadArray = payload.Split(new char[] { '|' });
        if (STOVE_PAYLOAD_COUNT != payloadArray.Length)
        {
            Debug.LogFormat("ReqPurchaseIAP payload 정보 오류 : {0}", payload);
            GameMgr.Message.SimpleMsgBox("오류", "payload 정보 오류 : {0}", payload);
            return;
        }

        Debug.Log("ReqPurchaseIAP 정상 진입");
        BackupPurchase(receipt, payload);

        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
        uint itemTID = Convert.ToUInt32(payloadArray[0]);
        byte os = Convert.ToByte(payloadArray[1]);
        string itemID = payloadArray[2];
        uint version = Convert.ToUInt32(payloadArray[3]);
        uint categoryTID = Convert.ToUInt32(payloadArray[4]);

        GameMgr.Network.SendCashShopBuy(SubGameServerSendProtocol.CASHSHOP_BUY,
                                        version,
                                        categoryTID,
                                        itemTID,
                                        os,
                                        itemID,
                                        receipt);

        ItemBase iap = null;
        if (m_MarketItemList.TryGetValue(itemID, out iap))
        {
            mItemBuy.item = itemID;
            mItemBuy.user = GameMgr.Auth.GetUserNo().ToString();
            mItemBuy.currency = iap.Currency;
            mItemBuy.sum = iap.Price;
        }
    }
    #endregion
}
