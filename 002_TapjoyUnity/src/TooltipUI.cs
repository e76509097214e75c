/*
 * Shows a single tooltip panel whose title and body are filled by several Open variants and then
 * placed beside a screen point. Each variant first closes any tooltip already open, builds its
 * strings, and passes them to OpenSimpleStringTooltip. That method stores the param, positions the
 * panel, subscribes to UICamera drag and click events and opens. Those events close the tooltip
 * unless the click lands on a registered tooltip button. Close unsubscribes them, restores the
 * background anchor and fires the param's CloseEvent. The worker variant keeps rebuilding its text
 * every frame from Update until it is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class TooltipUI : WrapUIBase
{
    public delegate void CBFunc(object[] _param = null);

    /// <summary>
    /// Position and alignment handed to the Open methods; CloseEvent, if set, is invoked with null
    /// from Close.
    /// </summary>
    public class ParamBase
    {
        public float m_fPosX;
        public float m_fPosY;
        public GlobalType.AlignType m_eAlign;
        public CBFunc CloseEvent;

        public ParamBase(float fX = 0.0f, float fY = 0.0f)
        {
            m_fPosX = fX;
            m_fPosY = fY;
        }
    }

    public class ParamSimpleString : ParamBase
    {
        public string       m_strTitle    = string.Empty;
        public string       m_strContents = string.Empty;

        public ParamSimpleString(float fX = 0.0f, float fY = 0.0f)
            : base(fX, fY)
        {
        }
    }

    public class ParamMoney : ParamBase
    {
        public MoneyType m_eMoneyType = MoneyType.POWERECO4;

        public ParamMoney(float fX = 0.0f, float fY = 0.0f)
            : base(fX, fY)
        {
            // Money tooltips start at LeftTop, while the other params keep the alignment enum's
            // zero value unless the caller sets one.
            m_eAlign = GlobalType.AlignType.LeftTop;
        }
    }

    public class ParamWorker : ParamBase
    {
        public ParamWorker(float fX = 0.0f, float fY = 0.0f)
            : base(fX, fY)
        {
        }
    }

    /// <summary>
    /// Margins used by CalcTooltipPos and as the background's top anchor; the larger one leaves
    /// room above the content for a title line.
    /// </summary>
    private const int TOOLTIP_ANCHOR_OFFSET = 20;
    private const int TOOLTIP_TITLE_OFFSET = 50;

    private Transform       m_TooltipPos;
    private UILabel         m_TooltipTitleLabel;
    private UILabel         m_TooltipContentLabel;
    private UISprite        m_TooltipBGSprite;
    private GameObject      m_TooltipBtnObject;

    /// <summary>
    /// While true, Update rebuilds the worker text every frame; OpenWorkerTooltip sets it and Close
    /// clears it.
    /// </summary>
    bool m_bOpenedWorkerTooltip = false;
    /// <summary>
    /// Start point and alignment from the last cash or worker open, reused when the string builders
    /// reposition the panel.
    /// </summary>
    float m_fStartPosX          = 0.0f;
    float m_fStartPosY          = 0.0f;
    private GlobalType.AlignType m_eAlign;
    /// <summary>
    /// Background right-anchor value captured once by a cash or worker open; Close writes it back
    /// while it is non-zero.
    /// </summary>
    private int m_BGSpriteRightAnchorAbsolute   = 0;
    private int m_BtnSpriteWidth                = 0;
    private ParamBase m_ParamBase;

    private class TooltipButtonInfo
    {
        public int              LineNo;
        public GameObject       Btn;
    }
    /// <summary>
    /// Buttons keyed by number; a click on any of them does not close the tooltip, and
    /// RemoveTooltipButton destroys and unregisters one.
    /// </summary>
    private Dictionary<long, TooltipButtonInfo> m_TooltipButtonList = new Dictionary<long, TooltipButtonInfo>();

    /// <summary>
    /// Resolves the panel hierarchy by fixed child paths, with background and title nested under
    /// the content label; a renamed child makes Find return null and the following GetComponent
    /// throw.
    /// </summary>
    private void Awake()
    {
        Init("UITooltip", false);
        m_TooltipPos            = m_Transform.Find("ScreenArea/TooltipPosition");

        m_TooltipContentLabel   = m_TooltipPos.Find("TooltipContentsLabel").GetComponent<UILabel>();
        m_TooltipBGSprite       = m_TooltipContentLabel.gameObject.transform.Find("TooltipBG").GetComponent<UISprite>();
        m_TooltipTitleLabel     = m_TooltipBGSprite.gameObject.transform.Find("TooltipTitleLabel").GetComponent<UILabel>();

        m_TooltipBtnObject      = m_TooltipPos.Find("TooltipBtn").gameObject;

        // The button object starts hidden.
        m_TooltipBtnObject.SetActive( false );

        m_BtnSpriteWidth        = m_TooltipBtnObject.GetComponent<UISprite>().width;
    }

    void Update()
    {
        if ( m_bOpenedWorkerTooltip )
        {
            UpdateWorkerTooltipContents();
        }

    }

    public override void InitData()
    {
        base.InitData();

        MuteUIOpenCloseSound(true);
    }

    public override bool Close()
    {
        // When the base refuses to close, nothing below runs and the event handlers stay
        // subscribed.
        if (base.Close()==false)
            return false;

        // Every close resets the worker state; OpenWorkerTooltip sets the flag again after its open.
        m_bOpenedWorkerTooltip = false;

        // Zero means no anchor value was ever captured, so the sprite is left alone.
        if (m_BGSpriteRightAnchorAbsolute != 0)
            m_TooltipBGSprite.rightAnchor.absolute = m_BGSpriteRightAnchorAbsolute;

        // Clearing the param after invoking its callback keeps a later Close from firing the same
        // CloseEvent again.
        if (m_ParamBase != null)
        {
            if (m_ParamBase.CloseEvent != null)
                m_ParamBase.CloseEvent(null);

            m_ParamBase = null;
        }

        // Pairs with the subscriptions in OpenSimpleStringTooltip; removing a handler that is not
        // attached does nothing for C# events.
        UICamera.onDragStart -= Callback_UICameraOnDragStart;
        UICamera.onClick -= Callback_UICameraOnClick;

        return true;
    }

    public void Callback_Close()
    {
        Close();
    }
     
    /// <summary>
    /// Closes an open tooltip instantly, with the alpha tween off for that one Close, so the panel
    /// can be refilled; this also fires the previous CloseEvent and clears worker mode.
    /// </summary>
    void CommonOpen()
    {
        if( IsOpen() )
        {
            m_UseAlphaTween = false;

            Close();

            m_UseAlphaTween = true;
        }
    }

    public void OpenSimpleStringTooltip(ParamSimpleString kParam)
    {
        CommonOpen();

        m_TooltipTitleLabel.text = m_TooltipContentLabel.text = string.Empty;
        m_ParamBase = kParam;
        m_TooltipTitleLabel.text       = kParam.m_strTitle;
        m_TooltipContentLabel.text     = kParam.m_strContents;

        // Positioning must follow the label updates because CalcTooltipPos reads the title text
        // and the content label's size.
        CalcTooltipPos(kParam.m_fPosX, kParam.m_fPosY, kParam.m_eAlign);

        // From here any drag start closes the tooltip, and so does any click outside the
        // registered buttons.
        UICamera.onDragStart += Callback_UICameraOnDragStart;
        UICamera.onClick += Callback_UICameraOnClick;

        Open();
        // The coroutine deselects the current object when the tooltip appears.
        StartCoroutine(CoOpening());
    }

    public void OpenMoneyTooltip(ParamMoney kParam)
    {
        CommonOpen();

        ulong currentStoredResource = 0;
        ulong currentProtectedMoney = 0;
        float moneyCapacity = 0;

        List<StructureBase> productionResourceTypes;
        // Production structures whose kind property has this money type's bit set, e.g. type 3
        // gives mask 8; their per-level Output values are summed as home production, and the list
        // is cleared for reuse.
        if (GameMgr.PcOwn.GetStructuresByKindProperty((byte)StructureKind.Production, (uint)(1 << (byte)(kParam.m_eMoneyType)), true, out productionResourceTypes))
        {
            currentStoredResource = (ulong)productionResourceTypes.Sum((n)=> (long)n.m_TableLvStat.Output);
            productionResourceTypes.Clear();
        }

        // Storage structures: each adds its capacity for this money type, and the largest Capacity
        // among them is kept as a percentage for the step below.
        if (GameMgr.PcOwn.GetStructuresByKindProperty((byte)StructureKind.Storage
            , (uint)KindPropertyHelper.CreateStorageKindPropertyForRss()
            , true, out productionResourceTypes))
        {
            for(int i = 0; i< productionResourceTypes.Count; ++i)
            {
                currentProtectedMoney += productionResourceTypes[i].m_TableLvStat.MoneyCapacity[(int)kParam.m_eMoneyType];
                moneyCapacity = Mathf.Max(moneyCapacity, (float)(productionResourceTypes[i].m_TableLvStat.Capacity));
            }
        }

        // The storage limit comes from MaxMoney, and the protection comparison below uses the
        // player's CurrentMoney.
        ulong maxStoredResource = (ulong)GameMgr.PcOwn.MaxMoney[(int)kParam.m_eMoneyType];
        ulong maxProtectedMoney = (ulong)GameMgr.PcOwn.CurrentMoney[(int)kParam.m_eMoneyType];

        // Adds moneyCapacity percent of the money above the stored sum, e.g. current 1000, sum
        // 200, capacity 20 gives 200 + 800 * 20 * 0.01 = 360; otherwise the value is capped at
        // current money.
        if (maxProtectedMoney > currentProtectedMoney)
            currentProtectedMoney += (ulong)((maxProtectedMoney - currentProtectedMoney) * moneyCapacity * 0.01f);
        else
            currentProtectedMoney = maxProtectedMoney;

        // A fresh simple param copies position, alignment and CloseEvent, so closing still reaches
        // the caller's callback.
        ParamSimpleString kParamTooltip = new ParamSimpleString(kParam.m_fPosX, kParam.m_fPosY)
        {
            m_eAlign = kParam.m_eAlign,
            CloseEvent = kParam.CloseEvent,
            m_strTitle = UIMgr.GetMoneyString(kParam.m_eMoneyType),
        };

        // The bonus is the home output times the global buff percent plus the guild percent, e.g.
        // 1000 with 0.1 and 0.05 gives 150; the player-buff call may then change it through ref.
        float fPcBuffPercent = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(GlobalBuffType.MoneyProduct, (byte)kParam.m_eMoneyType);
        float fAddProductionMoney = (float)currentStoredResource * fPcBuffPercent;

        fPcBuffPercent = GameMgr.PcOwn.m_GuildBuff.GetAccumulatedPercent(GuildbuffType.MoneyProductionPercent);
        fAddProductionMoney += (float)currentStoredResource * fPcBuffPercent;

        GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.ResourceProduct, (byte)PcBuffResourceProductKind.HOME
                                , (byte)kParam.m_eMoneyType, (decimal)currentStoredResource, ref fAddProductionMoney);

        string strHomeProduct = UIMgr.MakeCommaNum(currentStoredResource);
        // A positive bonus is appended after the base in the label's yellow colour markup.
        if (0 < fAddProductionMoney) strHomeProduct = string.Format("{0} + [FFFF00]{1}[-]", strHomeProduct, UIMgr.MakeCommaNum(fAddProductionMoney));

        // Occupation income gets only the player-buff bonus, starting from zero.
        ulong currentOccupationResource = GameMgr.PcOwn.GetOccupationMoney((byte)kParam.m_eMoneyType);
        float addOccupationResource = 0.0f;

        GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.ResourceProduct, (byte)PcBuffResourceProductKind.OCCUPATION
                                                        , (byte)kParam.m_eMoneyType, (decimal)currentOccupationResource, ref addOccupationResource);

        string strOccupationProduct = UIMgr.MakeCommaNum(currentOccupationResource);
        if (0 < addOccupationResource) strOccupationProduct = string.Format("{0} + [FFFF00]{1}[-]", strOccupationProduct, UIMgr.MakeCommaNum(addOccupationResource));

        StringBuilder sbPhaseContents = new StringBuilder();

        // Headers get one indent level and values two, i.e. two and four leading spaces.
        sbPhaseContents.AppendLine(IndentString(UIMgr.GetString("&(PCBUFFRESOURCEPRODUCTKIND_HOME)"), 1));
        sbPhaseContents.AppendLine(IndentString(strHomeProduct, 2));
        sbPhaseContents.AppendLine(IndentString(UIMgr.GetString("&(PCBUFFRESOURCEPRODUCTKIND_OCCUPATION)"), 1));
        sbPhaseContents.AppendLine(IndentString(strOccupationProduct, 2));
        MakeNewLineContents(
                ref kParamTooltip.m_strContents,
                UIMgr.GetString("MSGV_TOOLTIP_MONEY_PRODUCEPERHOUR", sbPhaseContents.ToString())
            );

        MakeNewLineContents(
                ref kParamTooltip.m_strContents,
                UIMgr.GetString("MSGV_TOOLTIP_MONEY_MAXSTORAGE",UIMgr.MakeCommaNum(maxStoredResource))
            );

        // Appending an empty string adds a bare line break, leaving a blank line before the
        // protection line.
        MakeNewLineContents(
                ref kParamTooltip.m_strContents,
                string.Empty
            );

        MakeNewLineContents(
                ref kParamTooltip.m_strContents,
                UIMgr.GetString("MSGV_TOOLTIP_MONEY_MAXPROTECT", UIMgr.MakeCommaNum(currentProtectedMoney))
            );

        // The nested CommonOpen finds nothing open, since this method's own CommonOpen already
        // closed it.
        OpenSimpleStringTooltip(kParamTooltip);
    }

    public void OpenCashTooltip(ParamSimpleString kParam)
    {
        CommonOpen();

        // The caller's title and contents are overwritten.
        kParam.m_strTitle = UIMgr.GetString("MSG_WORD_CASH");
        kParam.m_strContents = GetCashTooltipString();

        OpenSimpleStringTooltip(kParam);
        // Stored after opening, so the worker refresh and later rebuilds reposition from this
        // point.
        m_fStartPosX = kParam.m_fPosX;
        m_fStartPosY = kParam.m_fPosY;
        m_eAlign = kParam.m_eAlign;

        // Captured once; later opens keep the first value.
        if (m_BGSpriteRightAnchorAbsolute == 0)
            m_BGSpriteRightAnchorAbsolute = m_TooltipBGSprite.rightAnchor.absolute;
    }

    public void OpenWorkerTooltip(ParamSimpleString kParam)
    {
        CommonOpen();

        kParam.m_strTitle = UIMgr.GetString("&(COMMON_WORKER)");
        kParam.m_strContents = GetWorkerTooltipString();

        OpenSimpleStringTooltip(kParam);

        m_bOpenedWorkerTooltip = true;

        m_fStartPosX = kParam.m_fPosX;
        m_fStartPosY = kParam.m_fPosY;
        m_eAlign     = kParam.m_eAlign;

        if (m_BGSpriteRightAnchorAbsolute == 0)
            m_BGSpriteRightAnchorAbsolute = m_TooltipBGSprite.rightAnchor.absolute;
    }

    /// <summary>
    /// Builds two cash lines, a gap, and a description line, repositioning the panel from the
    /// stored start point on the way.
    /// </summary>
    string GetCashTooltipString()
    {
        string strTooltip = string.Empty;

        MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSGV_COMMON_NUMBER_COLON"
            , UIMgr.GetString("&(UI_CASHNAME_GEMACCOUNT)")
            , UIMgr.MakeCommaNum(GameMgr.PcOwn.AccountCash)
            ));

        MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSGV_COMMON_NUMBER_COLON"
            , UIMgr.GetString("&(UI_CASHNAME_GEMPC)")
            , UIMgr.MakeCommaNum(GameMgr.PcOwn.PcCash)
            ));

        // Passing a newline through MakeNewLineContents adds two breaks, so two empty lines
        // separate the cash lines from the description.
        MakeNewLineContents(ref strTooltip, "\n");

        CalcTooltipPos(m_fStartPosX, m_fStartPosY, m_eAlign);

        MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSG_TOOLTIP_FREECASH_DESC"));

        return strTooltip;
    }

    /// <summary>
    /// Lists the cash worker's remaining time, then each structure still building with its
    /// remaining time, and falls back to a full-worker message when none is building.
    /// </summary>
    string GetWorkerTooltipString()
    {
        bool bNoneWorker = true;
        string strTooltip = string.Empty;

        WorkerObj worker =GameMgr.Worker.GetWorkerInfo(WorkerProperty.CASH);
        if (worker != null)
        {
            MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSG_TOOLTIP_CASHWORKERINFO", UIMgr.SecToTimeText(worker._RemainSec)));
            MakeNewLineContents(ref strTooltip, "\n");
        }

        int i= 0;
        // i counts structures found, so a separator goes before each one after the first,
        // including structures with no remaining time, which add only the separator.
        foreach (KeyValuePair< uint, WorkerObj > pair in GameMgr.Worker.m_DicWorkerInfo)
        {
            WorkerObj kWorkerObj = pair.Value;
            StructureBase kStructure = null;
            if( GameMgr.PcOwn.GetStructure(kWorkerObj._StructureNo, out kStructure) )
            {
                if( 0 < i )
                {
                    MakeNewLineContents(ref strTooltip, "\n");
                }

                ++i;

                uint iRemainSec = kStructure.m_StructureInfo._BuildRemainSec;
                // Only structures with build time left get a title and time line, and only they
                // clear bNoneWorker.
                if ( iRemainSec != 0 )
                {
                    string strUIName = kStructure.GetUIName();

                    // A _bDefaultWorker value of zero selects the cash-worker label.
                    MakeNewLineContents(ref strTooltip, ( kWorkerObj._bDefaultWorker == 0 ) ? UIMgr.GetString("&(COMMON_CASHWORKER)") : UIMgr.GetString("&(COMMON_WORKER)"));

                    MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSGV_COMMON_NUMBER_COLON", strUIName, UIMgr.SecToTimeText(iRemainSec)));

                    bNoneWorker = false;
                }
            }
        }

        // Repositioning on every rebuild keeps the per-frame refresh anchored to the stored start
        // point.
        CalcTooltipPos(m_fStartPosX, m_fStartPosY, m_eAlign);

        if (bNoneWorker)
            MakeNewLineContents(ref strTooltip, UIMgr.GetString("MSG_TOOLTIP_FULLWORKER"));

        return strTooltip;
    }

    /// <summary>
    /// Returns false and leaves the text unchanged during battle mode; otherwise replaces only the
    /// content label, not the title.
    /// </summary>
    public bool UpdateWorkerTooltipContents()
    {
        if ( true == GameMgr.Instance.IsGameProcMode(ProcGame.Step.BattleMode) )
        {
            return false;
        }

        m_TooltipContentLabel.text = GetWorkerTooltipString();

        return true;
    }

    public void ChangeTooltipContentLabel( string content )
    {
        m_TooltipContentLabel.text = content;
    }
    
    /// <summary>
    /// Prefixes two spaces per level, e.g. indent 2 turns "x" into "    x"; indent 0 returns the
    /// value unchanged.
    /// </summary>
    protected string IndentString(string value, byte indent = 0)
    {
        for (int i = 0; i < indent; ++i)
        {
            value = string.Format("  {0}", value);
        }
        return value;
    }
    

    /// <summary>
    /// Moves the panel to world point (x, y), then shifts it by half the content size plus margins.
    /// Default alignment negates the shift on each axis whose coordinate is positive. Explicit
    /// flags negate x for Right and y for Top, or halve an axis for Center. Example: content 200 by
    /// 100 with a title gives (120, 100); at x &gt; 0, y &lt; 0 with Default it becomes (-120,
    /// 100).
    /// </summary>
    void CalcTooltipPos(float x, float y, GlobalType.AlignType eType = GlobalType.AlignType.Default)
    {
        // An empty title uses the smaller offset so the background hugs the content.
        int offset = (string.IsNullOrEmpty(m_TooltipTitleLabel.text) == true) ? TOOLTIP_ANCHOR_OFFSET : TOOLTIP_TITLE_OFFSET;
        m_TooltipBGSprite.topAnchor.absolute = offset;

        m_TooltipPos.position = new Vector3(x, y, 0.0f);

        Vector3 sizeOffset = m_TooltipContentLabel.localSize * 0.5f;
        sizeOffset.x += TOOLTIP_ANCHOR_OFFSET;
        sizeOffset.y += offset;

        if (eType == GlobalType.AlignType.Default)
        {
            if (0.0f < x) sizeOffset.x *= -1.0f;
            if (0.0f < y) sizeOffset.y *= -1.0f;
        }
        else
        {
            if (BitMask.IsSet(eType, GlobalType.AlignType.Right)) sizeOffset.x *= -1.0f;
            else if (BitMask.IsSet(eType, GlobalType.AlignType.Center)) sizeOffset.x *= 0.5f;

            if (BitMask.IsSet(eType, GlobalType.AlignType.Top)) sizeOffset.y *= -1.0f;
            else if (BitMask.IsSet(eType, GlobalType.AlignType.Center)) sizeOffset.y *= 0.5f;
        }

        m_TooltipPos.localPosition += sizeOffset;
    }

    
    /// <summary>
    /// The first line of an empty or null text gets no leading break; later lines are joined with a
    /// newline.
    /// </summary>
    void MakeNewLineContents(ref string strTooltip, string strLine)
    {
        strTooltip = (string.IsNullOrEmpty(strTooltip) == true) ? strLine : string.Format("{0}\n{1}", strTooltip, strLine);
    }

    /// <summary>
    /// Deselects the current object; the wait after that has nothing following it.
    /// </summary>
    IEnumerator CoOpening()
    {
        GameMgr.ObjectSelector.Unselect();

        yield return new WaitForSeconds(m_TweeningAlphaTime);
    }

    /// <summary>
    /// A number not in the list is ignored.
    /// </summary>
    public void RemoveTooltipButton( long pcNo )
    {
        if (m_TooltipButtonList.ContainsKey(pcNo))
        {
            TooltipButtonInfo kInfo = m_TooltipButtonList[pcNo];
            GameObject.Destroy(kInfo.Btn);

            m_TooltipButtonList.Remove(pcNo);
        }
    }

    private void Callback_UICameraOnDragStart(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Clicks on a registered tooltip button keep the tooltip open; any other click closes it.
    /// </summary>
    private void Callback_UICameraOnClick(GameObject go)
    {
        foreach (KeyValuePair<long, TooltipButtonInfo> pair in m_TooltipButtonList)
        {
            if (object.ReferenceEquals(pair.Value.Btn, go))
                return;
        }

        Close();
    }


    /// <summary>
    /// Reads the number that Callback_TooltipBtnClick stored as the button parameter; without it, 0
    /// is sent.
    /// </summary>
    void MsgCB_CancelConfrim(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        long pcNo = 0;
        object[] value;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out value) && value[0] != null)
            pcNo = (long)value[0];

        GameMgr.Network.SendWorkerDonateCancel((byte)UnitTargetType.PlayerUnit, pcNo);
    }

    /// <summary>
    /// The clicked object's name carries the number; empty or non-numeric names are ignored,
    /// otherwise a confirm box is shown whose button sends the cancel request for it.
    /// </summary>
    public void Callback_TooltipBtnClick(GameObject go)
    {
        string strName = go.name;
        if( string.IsNullOrEmpty( strName ) )
        {
            return;
        }

        long pcNo = 0;
        if( !long.TryParse( strName, out pcNo ) )
        {
            return;
        }

        string strConfirm = "&(Common_Confirm)";

        var msgBoxParam = new MessageBox.Param("MSG_UNIQUECREATURE_POPUP_SUPPORT_CANCEL_TITLE"
                        , "MSG_UNIQUECREATURE_POPUP_SUPPORT_CANCEL_BODY");

        msgBoxParam += new MessageBox.ButtonInfo(MsgCB_CancelConfrim, strConfirm, new object[] { pcNo });

        GameMgr.Message.MessageBoxUI(msgBoxParam, false);
    }


}
