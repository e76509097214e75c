/*
 * A timed popup that shows one reward: an icon, a count or name line, and a localized message.
 * Open attaches it under the first available scene UI root, fills it from the Param subclass
 * passed as the first argument, and starts a 3-second timer that closes it. The Set methods can
 * also be called directly. Each Set method replaces CloseEvent, which Close fires once and then
 * clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardPopupUI : WrapUIBase
{
    public enum Type { Resource = 0, HeroBuy, Max }
    public delegate void OnRewardPopup();
    public OnRewardPopup CloseEvent;

    #region UIValue
    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private UILabel m_Count;
    [SerializeField]
    private UILabel m_Text;
    #endregion

    /// <summary>
    /// Open picks its branch from the runtime subclass of the object passed, not from m_Type.
    /// </summary>
    public class Param
    {
        public OnRewardPopup m_Callback;
        public Type m_Type = Type.Max;
    }

    public class ResourceParam : Param
    {
        public IconResourceKind m_Kind;
        public uint m_Count;
    }

    public class MailParam : Param
    {
        public MailInfoClient m_MailInfoClient;
    }

    public class CashShopParam : Param
    {
        public IconResourceKind m_Kind;
        public uint m_Count;
    }

    public class HeroBuyParam : Param
    {
        public TableObjectData m_TblObject;
    }
    
    private bool m_bFadeout = false;
    
    void Awake()
    {
        // UI 설정
        Init("UIRewardPopup", false);

        m_Icon = transform.Find("Frame/ItemArea/Icon").GetComponent<UISprite>();
        m_Count = m_Icon.transform.Find("Count").GetComponent<UILabel>();
        m_Text = transform.Find("Frame/Label").GetComponent<UILabel>();
    }

    public override bool Open(params object[] param)
    {
        if (false == base.Open(param))
            return false;

        // Game's root is preferred, then RaceCreate's, then Login's; if none is set, the parent is
        // unchanged.
        if (GameMgr.ProcGame)
            transform.parent = GameMgr.ProcGame.m_MainUIRoot.transform;
        else if (GameMgr.ProcRaceCreate)
            transform.parent = GameMgr.ProcRaceCreate.m_MainUIRoot.transform;
        else if (GameMgr.ProcLogin)
            transform.parent = GameMgr.ProcLogin.m_MainUIRoot.transform;

        transform.localScale = Vector3.one;
        // param[0] must be present; a value of none of these subclasses leaves the content as it
        // was but still starts the close timer.
        if (param[0] is ResourceParam)
        {
            ResourceParam resParam = param[0] as ResourceParam;
            SetResourceReward(resParam.m_Kind, resParam.m_Count, resParam.m_Callback);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Reward);
        }
        else if (param[0] is CashShopParam)
        {
            CashShopParam cshopParam = param[0] as CashShopParam;
            SetCashShopBuy(cshopParam.m_Kind, cshopParam.m_Count, cshopParam.m_Callback);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Reward);
        }
        else if (param[0] is MailParam)
        {
            MailParam MailInfotemp = param[0] as MailParam;
            SetReward(MailInfotemp.m_MailInfoClient, MailInfotemp.m_Callback);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Reward);
        }
        else if (param[0] is HeroBuyParam)
        {
            HeroBuyParam heroParam = param[0] as HeroBuyParam;
            // No reward sound is played for a hero purchase.
            SetHeroBuyReward(heroParam.m_TblObject, heroParam.m_Callback);
        }

        StartCoroutine(CoTimeClose());

        return true;
    }

    public override bool Close()
    {
        if (false == base.Close())
            return false;

        // Fired only after the base close succeeds, then cleared so a later Close does not call it
        // again.
        if (CloseEvent != null)
            CloseEvent();

        CloseEvent = null;

        return true;
    }

    public void SetResourceReward(IconResourceKind eKind, uint uCount, OnRewardPopup Callback = null)
    {
        GameMgr.Icon.SetIcon(m_Icon, eKind);
        m_Count.text = UIMgr.MakeCommaNum(uCount);
        m_Text.text = UIMgr.GetString("MSG_RECEIVE_REWARD_ACHIEVE");
        CloseEvent = Callback;
    }

    public void SetCashShopBuy(IconResourceKind eKind, uint uCount, OnRewardPopup callback = null)
    {
        GameMgr.Icon.SetIcon(m_Icon, eKind);
        string kindStr = string.Empty;
        // Only gem kinds get a word for the message; any other kind passes an empty string.
        switch (eKind)
        {
            case IconResourceKind.GemAccount:
            case IconResourceKind.GemPC:
                kindStr = UIMgr.GetString("MSG_WORD_CASH");
                break;
        }
        m_Count.text = UIMgr.MakeCommaNum(uCount);
        m_Text.text = UIMgr.GetString("&(UI_SHOP_CRISTALRECEIVE)", kindStr, uCount);
        CloseEvent = callback;
    }

    public void SetReward(MailInfoClient mailInfoClient, OnRewardPopup Callback = null)
    {
        // Both the icon and the description come from the mail's gift info through MailUI.
        MailUI.SetMailItemIcon(ref m_Icon, mailInfoClient.m_MailInfo._GiftInfo);
        m_Count.text = MailUI.GetItemDesc(mailInfoClient.m_MailInfo);
        m_Text.text = UIMgr.GetString("&(UI_MAIL_USEITEM)", UIMgr.GetString(mailInfoClient.m_MailInfo._GiftInfo._Name));
        CloseEvent = Callback;
    }

    public void SetHeroBuyReward(TableObjectData tblObject, OnRewardPopup Callback = null)
    {
        GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, tblObject.Icon);
        m_Count.text = UIMgr.GetString(tblObject.Name);
        m_Text.text = UIMgr.GetString("MSG_HERO_OPEN_OK");
        CloseEvent = Callback;

        
        // Starts the 3-second close here as well, so a hero popup filled directly, as MessageMgr
        // does, still closes on its own.
        StartCoroutine(CoTimeClose());

        // Invoke calls the method of that name on this component after 2 s, which is before the 3
        // s close.
        Invoke("invokePlayFadeout", 2f);
    }

    public void Callback_Close()
    {
        Close();
    }

    IEnumerator CoTimeClose()
    {
        yield return new WaitForSeconds(3.0f);

        // Goes through Close, so CloseEvent fires when the timer ends.
        Callback_Close();
    }

}
