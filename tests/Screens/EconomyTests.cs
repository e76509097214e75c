// Economy: time shop (money and rune goods), free box (a random box draw, refilled each day), cash shop, coupon,
// attendance and its month's calendar, achievements and daily quests, each from its screen's callback to the server's
// reply; an operator's event as the client prices with it and the server charges a finish; then a market purchase, which
// the unpaid billing stand-in refuses.
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class EconomyTests : ScreenTestBase
{
    static GameObject Slot(int index, uint id = 0)
    {
        GameObject go = new GameObject("Slot");
        UI_Data data = go.AddComponent<UI_Data>();
        data.m_Int32 = index;
        data.m_UInt32 = id;
        return go;
    }

    [Fact]
    public void TimeShopFreeBoxAndCashShop_BuyAndUpdateMoney()
    {
        Assert.True(EnterVillage(p => p.FreeBoxOpened = 1));              // yesterday's box, opened: it refilled at midnight (TableShop: hour 0)
        Pc pc = ServerPc;
        ulong gold = pc.Money[0];
        uint cash = pc.Account.Cash;

        TimeShopUI shop = Screen<TimeShopUI>("UITimeShop");
        GameMgr.ProcGame.OpenTimeShop(ShopType.TimeShop);
        Assert.True(Run(() => Field<ShopSlotInfo[]>(shop, "m_slotInfos") != null));
        shop.Callback_ShopListBuyClick(Slot(0));                          // the shop row's slot 1: 100 gold for 5 cash
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + 100));
        Assert.Equal(cash - 5, pc.Account.Cash);
        shop.Callback_ShopListBuyClick(Slot(3));                          // slot 4: 10 fire runes for 200 gold
        Assert.True(Run(() => GameMgr.PcOwn.CurrentRune[0] == 10));
        Assert.Equal(gold - 100, pc.Money[0]);

        ulong goldAndWood = pc.Money[0] + pc.Money[1];
        shop.Callback_OpenFreeBox();                                      // a draw from the row's random box: 100 gold or 100 wood
        Assert.True(Run(() => Field<uint>(shop, "m_uFreeBoxCoolTime") > 0 && GameMgr.PcOwn.CurrentMoney[0] + GameMgr.PcOwn.CurrentMoney[1] == goldAndWood + 100));   // the reply follows the money notice
        Assert.Equal(goldAndWood + 100, pc.Money[0] + pc.Money[1]);
        Assert.InRange(Field<uint>(shop, "m_uFreeBoxCoolTime"), 3595u, 3600u);                       // the row's cool time
        uint toMidnight = (uint)(System.DateTime.UtcNow.Date.AddDays(1) - System.DateTime.UtcNow).TotalSeconds;
        Assert.InRange(Field<uint>(shop, "m_uFreeBoxRefreshRemainTime"), toMidnight - 5, toMidnight + 2);   // and its next refill (the server rounds up)
        gold = pc.Money[0];

        GameMgr.ProcGame.OpenCashshopUI(false);
        Assert.True(Run(() => Screen<CashShopUI>("UICashShop").IsOpen()));
        GameMgr.IAP.RequestItemInfo(GameMgr.IAP.CashCategoryList.FindIndex(c => c._TID == 2));
        Assert.True(Run(() => GameMgr.IAP.CashItemList.Any(i => i._TID == 201)));
        GameMgr.IAP.ReqPurchase(GameMgr.IAP.CashItemList.FindIndex(i => i._TID == 201), false);   // gold x1000 for 50 cash
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + 1000));
        Assert.Equal(cash - 55, GameMgr.PcOwn.CurrentCash);
    }

    [Fact]
    public void CouponAttendanceAndQuests_GiveTheirRewards()
    {
        Assert.True(EnterVillage());
        Pc pc = ServerPc;
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash));   // the cash the client shows and spends is the server's
        lock (m_Server.World.Lock)
        {
            Economy.Of(m_Server.World).Coupons["WELCOME"] = 30;
            pc.DailyQuests[9101] = (false, 1);                            // TableAchieve: a daily quest needing 1, and an achievement's
            pc.Achieves[9001] = (0, 1);                                    // first step needing 1; both give reward 96100 (10 cash, 100 gold)
        }
        ulong gold = pc.Money[0];

        UILabel code = new GameObject("Code").AddComponent<UILabel>();
        code.text = "WELCOME";
        Screen<CouponUI>("UICoupon").Callback_ConfirmBtnClicked(code);
        Assert.True(Run(() => GameMgr.PcOwn.m_MailInfoMap.Values.Any(m => m.m_MailInfo._GiftInfo._Value == 30)));
        uint before = pc.Account.Cash;
        GameMgr.UI.Open("UIMail");
        Screen<MailUI>("UIMail").Callback_RecieveMail(Slot(0, GameMgr.PcOwn.m_MailInfoMap.Values.Single(m => m.m_MailInfo._GiftInfo._Value == 30).m_MailInfo._MailNo));
        Assert.True(Run(() => GameMgr.PcOwn.m_MailInfoMap.Count == 1 && GameMgr.PcOwn.CurrentCash == before + 30));   // the gift, told to the client
        Assert.Equal(before + 30, pc.Account.Cash);

        Screen<MainUI>("UIMain").Callback_ClickSevenAttendance();
        Assert.True(Run(() => Screen<AttendanceUI>("UIAttendance").m_CurrDay == 1));
        Screen<AttendanceUI>("UIAttendance").Callback_GetItem();
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + Economy.AttendanceGold));

        AchieveUI achieve = Screen<AchieveUI>("UIAchieve");
        var mode = typeof(AchieveUI).GetField("m_bAchieveMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        mode.SetValue(achieve, false);
        achieve.Callback_Recive(Slot(0, 9101));                           // the daily quest tab
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + Economy.AttendanceGold + 100));
        Assert.True(pc.DailyQuests[9101].complete);
        uint cash = pc.Account.Cash;
        mode.SetValue(achieve, true);
        achieve.Callback_Recive(Slot(0, 9001));                           // the achievement tab
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + Economy.AttendanceGold + 200 && GameMgr.PcOwn.CurrentCash == cash + 10));
        Assert.Equal(1, pc.Achieves[9001].step);
    }

    [Fact]
    public void FreeTimeEvent_MakesShortFinishesFree()
    {
        m_Server.World.ContentsOptions[220] = 3600;                       // finishing price: 1 cash a minute up to an hour
        m_Server.World.ContentsOptions[221] = 60;
        Assert.True(EnterVillage());
        GameMgr.Money.GetNeedCashAmountTime(200, 600, out uint cash, out uint price);
        Assert.True(price > 0);

        lock (m_Server.World.Lock) Assert.Equal(1, Economy.SetEvent(m_Server, 5, GameEventType.FreeTime, 300));   // 5 minutes free
        Assert.True(Run(() => GameMgr.Event.GetEventInfos(GameEventType.FreeTime, out _)));
        GameMgr.Money.GetNeedCashAmountTime(200, 600, out cash, out price);
        Assert.Equal(0u, price);
        GameMgr.Money.GetNeedCashAmountTime(400, 600, out cash, out price);
        Assert.Equal(cash, price);                                        // longer than the event's time: full price

        Pc pc = ServerPc;                                                 // a gold mine's 10 s build, boosted: free, as the box priced it
        uint before = pc.Account.Cash;
        Assert.True(Run(() => GameMgr.Worker.m_DicWorkerInfo.Count == pc.Workers.Count));
        Structure first = BuildAndBoost(pc, 4, 4);
        Assert.True(Run(() => first.Lv == 1 && GameMgr.Worker.GetAvailableWorkerCount(0) == 1));
        Assert.Equal(before, pc.Account.Cash);

        lock (m_Server.World.Lock) Economy.SetEvent(m_Server, 5, GameEventType.FreeTime, 300, run: false);
        Assert.True(Run(() => !GameMgr.Event.GetEventInfos(GameEventType.FreeTime, out _)));
        Structure second = BuildAndBoost(pc, 10, 4);                      // after the event: charged, and the client told its cash
        Assert.True(Run(() => second.Lv == 1 && GameMgr.PcOwn.CurrentCash == pc.Account.Cash));
        Assert.Equal(before - 1, pc.Account.Cash);
    }

    /// <summary>A gold mine placed at (x, z) through BuildMgr, then its boost box's confirm button.</summary>
    Structure BuildAndBoost(Pc pc, byte x, byte z)
    {
        GameMgr.Build.SetLastBuiltPos(x, z);
        GameMgr.Build.BuildReadyStructure(61000);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();
        Structure s = null;
        StructureBase b = null;
        Assert.True(Run(() => (s = pc.Structures.Find(k => k.Tid == 61000 && k.X == x && k.Z == z)) != null && GameMgr.PcOwn.GetStructure(s.Id, out b)));
        b.DoBoost();
        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        return s;
    }

    [Fact]
    public void EventCalendar_ALoginCountsTheDayAndMailsItsReward()
    {
        Assert.True(EnterVillage());                                      // a new PC's first login: day 1 of the month
        Screen<MainUI>("UIMain").Callback_ClickEventAttendance();
        EventAttendanceUI calendar = Screen<EventAttendanceUI>("UIEventAttendance");
        Assert.True(calendar.IsOpen());
        Assert.False(GameMgr.PcOwn.m_IsCheckedAttendance);
        Assert.Equal(UIMgr.GetString("MSG_EVENTATTENDANCE_SENDMAIL", 1, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"), 100u), Field<UILabel>(calendar, "m_NotifyMailMsg").text);
        System.Collections.Generic.List<Transform> days = Field<UITable>(calendar, "m_Table").GetChildList();
        Assert.Equal(28, days.Count);
        Assert.Equal("100", days[0].Find("Amount").GetComponent<UILabel>().text);     // TableMail 101: 100 gold
        Assert.Equal("10", days[6].Find("Amount").GetComponent<UILabel>().text);      // every seventh day, 102: 10 crystals
        Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, 27)), days.Select(d => d.Find("Stamp").gameObject.activeSelf));   // the day counted, stamped

        ulong gold = GameMgr.PcOwn.CurrentMoney[0];                       // the day's reward, in the mail box and taken
        Assert.True(Run(() => GameMgr.PcOwn.m_MailInfoMap.Count == 1));
        GiftInfo gift = GameMgr.PcOwn.m_MailInfoMap.Values.Single().m_MailInfo._GiftInfo;
        Assert.Equal(((byte)RewardType.Money, 0u, 100u), (gift._Type, gift._Kind, gift._Value));
        GameMgr.UI.Open("UIMail");
        Screen<MailUI>("UIMail").Callback_RecieveMail(Slot(0, GameMgr.PcOwn.m_MailInfoMap.Keys.Single()));
        Assert.True(Run(() => GameMgr.PcOwn.m_MailInfoMap.Count == 0 && GameMgr.PcOwn.CurrentMoney[0] == gold + 100));
    }

    [Fact]
    public void MarketPurchase_RefusedAsUnpaid()
    {
        Assert.True(EnterVillage());
        Pc pc = ServerPc;
        uint cash = pc.Account.Cash;
        GameMgr.ProcGame.OpenCashshopUI(false);
        Assert.True(Run(() => GameMgr.IAP.CashItemList.Any(i => i._TID == 101)));
        CashShopItem crystals = GameMgr.IAP.CashItemList.First(i => i._TID == 101);

        GameMgr.IAP.ReqPurchase(GameMgr.IAP.CashItemList.IndexOf(crystals), true);      // the billing answers "not paid"
        Run(() => false, 2);
        Assert.Equal(cash, pc.Account.Cash);

        // An order forwarded anyway (as the listener does for a paid one) is refused by the server: nothing was paid.
        GameMgr.IAP.ReqPurchaseIAP("order-1", string.Format("{0}|0|{1}|{2}|1", crystals._TID, crystals._ID, GameMgr.IAP.MarketVersion));
        Run(() => false, 2);
        Assert.Equal(cash, pc.Account.Cash);
        Assert.Equal(cash, GameMgr.PcOwn.CurrentCash);
    }
}
