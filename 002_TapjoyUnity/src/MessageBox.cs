/*
 * Builds and drives a pop-up message box under the NGUI "UI Root": a title, a body text, up to
 * three buttons and one optional content section picked by MsgBoxStyle (resources, cash,
 * reinforcement, text input, rank change, hero piece, gather, race or skill info, in-app
 * purchase). Awake hides every section and maps each style to its PostInit method, and a caller
 * then passes a Param subclass to Init. Init sets the title, text and buttons, then runs the
 * PostInit for Param.Style, which casts m_MBParam to the matching subclass and fills its section.
 * Button, close and background clicks run the callbacks stored in the Param and then usually
 * destroy the box through CloseMessageBox.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One instance is one box; it is destroyed on close rather than reused, so Init is expected once
/// per instance after Awake.
/// </summary>
public class MessageBox : MonoBehaviour
{
    #region Member values.

    #region Gather.
    [SerializeField]
    GameObject m_GatherBtnInfo;
    [SerializeField]
    UISprite m_GatherBtnReqMoneySprite;
    [SerializeField]
    UILabel m_GatherBtnReqMoneyLabel;
    [SerializeField]
    GameObject m_Gather;
    [SerializeField]
    UILabel m_GatherContentLabel;
    [SerializeField]
    UISprite m_GatherObjectSprite;
    [SerializeField]
    UISprite m_GatherResourceSprite;
    [SerializeField]
    UILabel m_GatherResourceAmountLabel;
    #endregion
    #region HeroPiece.
    [SerializeField]
    GameObject m_HeroPiece;
    [SerializeField]
    UISprite m_HeroPieceIcon;
    [SerializeField]
    UISprite m_HeroPieceBorder;
    [SerializeField]
    UILabel m_HeroPieceAmount;
    [SerializeField]
    UILabel m_HeroPieceLabel;
    #endregion
    #region IAP.
    [SerializeField]
    GameObject m_Purchase;
    [SerializeField]
    UISprite m_PurchaseIcon;
    [SerializeField]
    UILabel m_PurchaseLabel;
    [SerializeField]
    UILabel m_PurchaseDesc;
    #endregion
    #region InputBox.
    [SerializeField]
    GameObject m_InputBox;
    [SerializeField]
    UILabel m_InputBoxMsgLabel;
    [SerializeField]
    UILabel m_InputBoxInputLabel;
    [SerializeField]
    UIInput m_InputArea;
    #endregion
    #region RaceInfo.
    [SerializeField]
    GameObject m_RaceInfo;
    [SerializeField]
    UISprite m_RaceInfoIcon;
    [SerializeField]
    UILabel m_RaceInfoLabel;
    #endregion
    #region RankChange.
    [SerializeField]
    GameObject m_RankChange;
    [SerializeField]
    UISprite m_RankChangeSprite;
    [SerializeField]
    UILabel m_RankChangeLabel;
    #endregion
    #region Reinforcement.
    [SerializeField]
    GameObject m_Reinforcement;
    [SerializeField]
    GameObject m_ReinforcementUnitFrame;
    //테스트로 만든 것. 썸 프리팹을 만들어 넣을때, 세팅해주고, Inspector에서 매핑해주어야 함.
    //유닛 2종류가 넘어올때 동작 테스트 완료.
    [SerializeField]
    UIGrid m_ReinforcementGrid;
    [SerializeField]
    UISprite m_ReinforcementRecourceIcon;
    [SerializeField]
    UILabel m_ReinforcementRecourceLabel;
    #endregion
    #region Resource.
    [SerializeField]
    GameObject m_Resource;
    [SerializeField]
    UILabel m_ResourceMsgLabel;
    [SerializeField]
    UIGrid m_ResourceGrid;
    [SerializeField]
    GameObject m_ResourceItem;
    #endregion

    #region Share.
    [SerializeField]
    GameObject m_BoxContents;
    [SerializeField]
    GameObject m_CloseButton;
	[SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_MBTextLabel;
    #endregion

    #endregion
    [HideInInspector]
    public Dictionary<MessageMgr.ParamType, object[]> m_Parameters = new Dictionary<MessageMgr.ParamType, object[]>();
    [SerializeField]
    GameObject[] m_goThreeBtn = new GameObject[3];
    [SerializeField]
    UILabel[] m_labelThreeBtn = new UILabel[3];
    [SerializeField]
    UIButton[] m_ThreeBtn = new UIButton[3];
    Param m_MBParam;
    /// <summary>
    /// Indexed by (int)MsgBoxStyle; Awake fills all ten slots in enum order and Init calls the one
    /// matching Param.Style.
    /// </summary>
    System.Action[] m_PostInitByStyle = new System.Action[(int)MsgBoxStyle.Max];
    //1개가 마이 템플릿. 버튼이 3개
    public const string s_Btn_Blue_Sprite = "Btn_Big01";
    /// <summary>
    /// Button sprite names; Init sets the blue and red ones on the first two buttons only when
    /// exactly two buttons are shown.
    /// </summary>
    public const string s_Btn_Red_Sprite = "Btn_Big02";
    public const string s_Btn_Yellow_Sprite = "Btn_Big03";

    #region Cash.
    [SerializeField]
    GameObject m_CashPosition;
    void AwakeCash()
    {
        
    }
    void PostInitCash()
    {
        // Assumes Init was given a CashParam; any other Param type makes this cast null and the
        // field reads below throw.
        CashParam cashParam = m_MBParam as CashParam;

        //의도 :: 프로토 캐시 개편에 따른 라벨 처리 변경.
        if(m_labelThreeBtn[0])
        m_labelThreeBtn[0].gameObject.SetActive(false);
        if (m_CashPosition)
        {
            m_CashPosition.gameObject.SetActive(true);
        }

        if (m_GatherBtnInfo)
            m_GatherBtnInfo.SetActive(false);

        m_MBTextLabel.gameObject.SetActive(true);

        // When resource amounts are present, SetResource hides the main text label again, so the
        // message then shows through m_ResourceMsgLabel, which SetText also filled.
        if (cashParam.Amounts != null)
        {
            SetResource(cashParam.Kinds, cashParam.Amounts);
        }
        SetCashAmount(cashParam.CashAmount, cashParam.CashAmountDiscount, cashParam.LabelColor);
    }
    #endregion
    #region Gather.
    void AwakeGather()
    {
        
    }
    void PostInitGather()
    {
        // The gather section hides the cash price block and shows the gold cost panel instead, the
        // reverse of the cash and hero piece styles.
        GatherParam gatherParam = m_MBParam as GatherParam;

        if (m_Gather)
            m_Gather.SetActive(true);

        //의도 :: 프로토 캐시 개편에 따른 라벨 처리 변경.
        if (m_labelThreeBtn[0])
            m_labelThreeBtn[0].gameObject.SetActive(false);
        if (m_CashPosition)
            m_CashPosition.gameObject.SetActive(false);

        if (m_GatherBtnInfo)
            m_GatherBtnInfo.SetActive(true);

        if (m_GatherContentLabel)
            m_GatherContentLabel.text = UIMgr.GetString("MSGV_BOX_CONTENTS_GATHER", UIMgr.GetString(gatherParam.Name));

        if (m_GatherObjectSprite)
        {
            GameMgr.Icon.SetIcon(m_GatherObjectSprite, IconMgr.Type.Structure, gatherParam.IconName);
        }

        if (m_GatherResourceSprite)
        {
            GameMgr.Icon.SetIcon(m_GatherResourceSprite, gatherParam.IconKind, 0);
        }

        if (m_GatherResourceAmountLabel)
        {
            m_GatherResourceAmountLabel.text = UIMgr.MakeCommaNum(gatherParam.RewardAmount);
        }

        if (m_GatherBtnReqMoneyLabel)
        {
            m_GatherBtnReqMoneyLabel.text = UIMgr.MakeCommaNum(gatherParam.ReqMoney);
            // Required gold shows white when IsHavingEnoughMoney returns 0 and red for any other
            // result.
            m_GatherBtnReqMoneyLabel.color = GameMgr.Money.IsHavingEnoughMoney(gatherParam.ReqMoney) == 0 ? Color.white : Color.red;
        }

        if (m_GatherBtnReqMoneySprite)
        {
            GameMgr.Icon.SetIcon(m_GatherBtnReqMoneySprite, IconResourceKind.Gold, 0);
        }
    }
    #endregion
    #region HeroPiece.
    void AwakeHeroPiece()
    {

    }
    void PostInitHeroPiece()
    {
        // Like the cash style, this shows the cash price block, but hides the body text because
        // the hero piece panel carries its own message label.
        HeroPieceParam heroPieceParam = m_MBParam as HeroPieceParam;

        //의도 :: 프로토 캐시 개편에 따른 라벨 처리 변경.
        if (m_labelThreeBtn[0])
            m_labelThreeBtn[0].gameObject.SetActive(false);
        if (m_CashPosition)
            m_CashPosition.gameObject.SetActive(true);

        if (m_GatherBtnInfo)
            m_GatherBtnInfo.SetActive(false);

        m_MBTextLabel.gameObject.SetActive(false);

        m_HeroPiece.SetActive(true);

        SetHeroPiece(heroPieceParam.TID, heroPieceParam.Amount, heroPieceParam.Message);
        SetCashAmount(heroPieceParam.CashAmount, heroPieceParam.CashAmountDiscount, GlobalValue.LABEL_WHITE);
    }
    void SetHeroPiece(uint TID, uint Amount, string Message)
    {
        // A TID with no table row returns early, leaving the hero piece panel visible but
        // unfilled.
        TableObjectData objectData = GameMgr.TableObject.Get(TID);
        if (objectData == null)
            return;

        if (m_HeroPieceBorder)
            m_HeroPieceBorder.spriteName = string.Format("{0}_{1}", "HeroPieceBorder", GlobalValue.s_Prefix_Race[(int)objectData.Race]);
        if (m_HeroPieceIcon)
            GameMgr.Icon.SetIcon(m_HeroPieceIcon, IconMgr.Type.Creature, objectData.Icon);
        if (m_HeroPieceAmount)
            m_HeroPieceAmount.text = UIMgr.GetString("MSGV_COMMON_MAGNIFICATION", (int)Amount);
        if (m_HeroPieceLabel)
            m_HeroPieceLabel.text = Message;
    }

    #endregion
    #region IAP.
    void AwakeIAP()
    {
        // The purchase panel is hidden here instead of in Reset, so it stays hidden for every
        // style except IAP.
        m_Purchase.SetActive(false);
    }
    void PostInitPurchase()
    {
        if (m_Purchase)
            m_Purchase.SetActive(true);

        m_MBTextLabel.gameObject.SetActive(false);

        SetPurchase();
    }
    public void SetPurchase()
    {
        IAPParam param = m_MBParam as IAPParam;
        GameMgr.Icon.SetIcon(m_PurchaseIcon, IconMgr.Type.CashShop, param.m_IconName);
        m_PurchaseDesc.text = UIMgr.GetString(param.m_ItemDesc);
    }

    #endregion
    #region InputBox.
    void AwakeInputBox()
    {
        
    }
    void PostInitInputBox()
    {
        InputParam param = m_MBParam as InputParam;

        m_InputBox.SetActive(true);
        // Stores the input label under the Override key of m_Parameters, so code reading
        // m_Parameters can fetch the typed text from it.
        SetParameter(MessageMgr.ParamType.Override, m_InputBoxInputLabel);
        SetInputLength(param.MaxLength);
        SetDefaultInputText(param.DefaultText);
    }
    void SetInputLength(int MaxInputLength)
    {
        if (m_InputArea)
            m_InputArea.characterLimit = MaxInputLength;
    }
    void SetDefaultInputText(string DefaultInputText)
    {
        // An empty or null default text is skipped, keeping whatever default the prefab's input
        // field already has.
        if (m_InputArea != null && !string.IsNullOrEmpty(DefaultInputText))
			m_InputArea.defaultText = DefaultInputText;
    }
    #endregion
    #region RaceInfo.
    void AwakeRaceInfo()
    {

    }
    void PostInitRaceInfo()
    {
        RaceInfoParam param = m_MBParam as RaceInfoParam;

        if (m_RaceInfo)
            m_RaceInfo.SetActive(true);

        m_MBTextLabel.gameObject.SetActive(false);

        SetRaceInfo(param.m_TID, param.m_Type);
    }
    void SetRaceInfo(uint tID, RaceInfoParam.Type type)
    {
        // PostInit runs after Init has set the title, so the title written here replaces the one
        // from the Param.
        if (type == RaceInfoParam.Type.Object)
        {
            TableObjectData objectData = GameMgr.TableObject.Get(tID);
            if (objectData == null)
                return;

            if (m_TitleLabel)
                m_TitleLabel.text = UIMgr.GetString(objectData.Name);

            if (m_RaceInfoIcon)
            {
                // Object rows with Type 1 use the structure icon set; any other type uses the
                // creature set.
                if (objectData.Type == 1)
                    GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Structure, objectData.Icon);
                else
                    GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Creature, objectData.Icon);
            }

            if (m_RaceInfoLabel)
                m_RaceInfoLabel.text = UIMgr.GetString(objectData.Tooltip);
        }
        else
        {
            TableSkillData SkillData = GameMgr.TableSkill.Get(tID);
            if (SkillData == null)
                return;

            // Skill value rows sit at the skill TID plus one; a missing main row aborts, but
            // missing rows for added or child skills are only skipped.
            TableSkillValueData skillValueData = GameMgr.TableSkillValue.Get(tID + 1);
            if (skillValueData == null)
                return;

            List<TableSkillValueData> changeValue = new List<TableSkillValueData>();
            changeValue.Add(skillValueData);

            // Example: skill 1000 with AddSkillTID [2000] and ChildSkillTID 3000 collects value
            // rows 1001, 2001 and 3001, in that order, for the tooltip.
            for (int i=0; i<SkillData.AddSkillTID.Count; ++i)
            {
                skillValueData = GameMgr.TableSkillValue.Get(SkillData.AddSkillTID[i] + 1);
                if (skillValueData == null)
                    continue;

                changeValue.Add(skillValueData);
            }

            // A child TID of 0 means no child skill.
            if (SkillData.ChildSkillTID != 0)
            {
                skillValueData = GameMgr.TableSkillValue.Get(SkillData.ChildSkillTID + 1);
                if(skillValueData != null)
                    changeValue.Add(skillValueData);
            }

            if (m_TitleLabel)
                m_TitleLabel.text = UIMgr.GetString(SkillData.Name);

            if (m_RaceInfoIcon)
                GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Creature, SkillData.Icon);

            if (m_RaceInfoLabel)
                m_RaceInfoLabel.text = UIMgr.GetSkillTooltipString(changeValue, SkillData.Tooltip);
        }
    }

    #endregion
    #region RankChange.
    void AwakeRankChange()
    {

    }
    void PostInitRankChange()
    {
        RankChangeParam param = m_MBParam as RankChangeParam;

        m_RankChange.SetActive(true);

        // An unknown rank returns early, leaving the rank section shown but with the prefab's
        // sprite and text.
        TableRankData rankData = GameMgr.Table._TableRank.Get(param.Rank);
		if (rankData == null)
			return;

        UIMgr.SetMainUISprite(ref m_RankChangeSprite, string.Format("RankMedal_{0}", rankData.Icon));
        // The rank name key is built from the uppercased icon name; e.g. icon "abc" with Step 2
        // reads key "&(UI_BATTLERANKING_INFO_RANKNAME_ABC)" and passes its text followed by "2" to
        // MSG_LEAGUE_GRADEUP.
        string rankstring = UIMgr.GetString(string.Format("&(UI_BATTLERANKING_INFO_RANKNAME_{0})", rankData.Icon.ToUpper()));
        m_RankChangeLabel.text = UIMgr.GetString("MSG_LEAGUE_GRADEUP", rankstring + rankData.Step.ToString());
    }
    #endregion
    #region Reinforcement.
    void AwakeReinforcement()
    {
        // The unit frame is a hidden template; SetReinforcement clones it and activates only the
        // clones.
        m_ReinforcementUnitFrame.SetActive(false);        
    }
    void PostInitReinforcement()
    {
        ReinforcementParam param = m_MBParam as ReinforcementParam;

        m_Reinforcement.SetActive(true);

        SetReinforcement(param.Reinforcements, param.Kinds, param.Amounts, param.LabelColor);
    }
    //테스트로 만듬. 애니메이션 스케일처럼 썸을 지웠다가, 만들었다 하는 로직이 필요 없다보니, 아예 스택식으로 계속 추가해주는 형식.
    void SetReinforcement(Dictionary<uint, uint> dic, IconResourceKind[] arrKind, ulong[] arrMoney, Color labelColor)
    {
        m_Reinforcement.SetActive(true);

        // One frame is cloned per dictionary entry: key is the unit's object TID, value the unit
        // count.
        Dictionary<uint, uint>.Enumerator it = dic.GetEnumerator();

        while (it.MoveNext())
        {
            TableObjectData objData = GameMgr.TableObject.Get(it.Current.Key);
            // A missing table row logs and returns, so later entries and the gold label below are
            // not filled.
            if (objData == null)
            {
                Debug.LogErrorFormat("MessageBox:SetReinforcement() Table is null : {0}", it.Current.Key);
                return;
            }

            // Clones need child objects named "UnitIcon" and "UnitCount", which the lookups below
            // fetch.
            GameObject goFrame = Instantiate(m_ReinforcementUnitFrame);

            UISprite spriteIcon = goFrame.transform.Find("UnitIcon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(spriteIcon, IconMgr.Type.Creature, objData.Icon);

            UILabel labelCount = (goFrame.transform.Find("UnitCount")).GetComponent<UILabel>();
            labelCount.text = UIMgr.MakeCommaNum(it.Current.Value);

            // The grid parents the clone; scale is reset to one after parenting and the clone is
            // activated last.
            m_ReinforcementGrid.AddChild(goFrame.transform);
            goFrame.transform.localScale = Vector3.one;
            goFrame.SetActive(true);
        }

        // At most the first five kinds are read, and arrMoney must be at least that long; only
        // Gold entries set the label, and a later Gold entry overwrites an earlier one.
        int kindLen = Mathf.Min(arrKind.Length, 5);
        for (int i = 0; i < kindLen; ++i)
        {
            if (arrKind[i] != IconResourceKind.Gold)
                continue;

            GameMgr.Icon.SetIcon(m_ReinforcementRecourceIcon,IconResourceKind.Gold,0);
            m_ReinforcementRecourceLabel.text = UIMgr.MakeCommaNum(arrMoney[i]);
            m_ReinforcementRecourceLabel.color = labelColor;
        }
    }
    #endregion

    #region Resource.
    void AwakeResource()
    {
        // The resource item is a hidden template; SetResource clones it and activates only the
        // clones.
        m_ResourceItem.SetActive(false);
    }
    void PostInitResource()
    {
        ResourceParam resourceParam = m_MBParam as ResourceParam;

        m_MBTextLabel.gameObject.SetActive(true);

        if (resourceParam.Amounts != null)
        {
            SetResource(resourceParam.Kinds, resourceParam.Amounts);
        }
    }
    void SetResource(IconResourceKind[] arrKind, ulong[] arrMoney)
    {
        // Showing the resource grid hides both the main text label and the input box.
        m_MBTextLabel.gameObject.SetActive(false);

        m_InputBox.SetActive(false);
        m_Resource.SetActive(true);

        //의도 :: 리소스 그리드를 정렬 가능하도록, 생성된 객체들을 삭제 후 재생성 하도록 함.
        //이전 리소스 객체들이 삭제되지를 않아서 수정함.
        if(m_ResourceGrid.transform.childCount != 0)
        {
            // Old items are removed with DestroyImmediate so they are gone before the new ones are
            // added in this same call, letting the grid be rebuilt each time.
            var childs = m_ResourceGrid.GetChildList();
            for(int i=0; i<childs.Count; ++i)
            {
                GameObject.DestroyImmediate(childs[i].gameObject);
            }
            childs.Clear();
            childs = null;
        }

        // At most five entries are shown; arrMoney is indexed in step with arrKind, so it must
        // hold at least as many items as kinds are read.
        int kindLen = Mathf.Min(arrKind.Length, 5);
        for (int i = 0; i < kindLen; ++i)
        {
            // Zero amounts and Worker entries get no item; e.g. kinds [Gold, Worker, X] with
            // amounts [100, 5, 0] yield a single Gold item showing "100".
            if(arrMoney[i] == 0)
            {
                continue;
            }
            if(arrKind[i] == IconResourceKind.Worker)
            {
                continue;
            }

            GameObject goItem = Instantiate(m_ResourceItem);
            // The name carries the source index, so skipped entries leave gaps such as
            // "ResourceItem 0" then "ResourceItem 2".
            goItem.name = string.Format("ResourceItem {0}", i);
            goItem.transform.parent = m_ResourceGrid.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localScale = Vector3.one;
            UISprite icon = goItem.GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(icon, arrKind[i], 0);
            UILabel text = goItem.transform.Find("Text").GetComponent<UILabel>();
            text.text = UIMgr.MakeCommaNum(arrMoney[i]);  

            goItem.SetActive(true);
        }
    }
    #endregion    

    void Awake()
    {
        var _UIRoot = GameObject.Find("UI Root");
        // Needs an object named "UI Root" in the scene; the box is reparented under it with a
        // zeroed local transform.
        transform.parent = _UIRoot.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        UIMgr.AddButtonEffectToAllChildren(transform);

        m_TitleLabel.AssumeNaturalSize();
        m_MBTextLabel.AssumeNaturalSize();

        // Each style's setup runs before Reset, which then hides all the sections.
        AwakeResource();
        AwakeReinforcement();
        AwakeInputBox();
        AwakeRankChange();
        AwakeHeroPiece();
        AwakeGather();
        AwakeRaceInfo();
        AwakeIAP();

        // The order must match MsgBoxStyle exactly, because Init indexes this array with
        // (int)Style; inserting an enum value without a matching line here shifts every later
        // style.
        int nIdx = 0;
        m_PostInitByStyle[nIdx++] = PostInitDefault;
        m_PostInitByStyle[nIdx++] = PostInitResource;
        m_PostInitByStyle[nIdx++] = PostInitCash;
        m_PostInitByStyle[nIdx++] = PostInitReinforcement;
        m_PostInitByStyle[nIdx++] = PostInitInputBox;
        m_PostInitByStyle[nIdx++] = PostInitRankChange;
        m_PostInitByStyle[nIdx++] = PostInitHeroPiece;
        m_PostInitByStyle[nIdx++] = PostInitGather;
        m_PostInitByStyle[nIdx++] = PostInitRaceInfo;
        m_PostInitByStyle[nIdx++] = PostInitPurchase;

        // Reset leaves every section, the text label and all three buttons hidden until Init shows
        // what the Param needs.
        Reset();
    }

    void Start()
    {
        // Hides the 3D UI camera while the box is open; CloseMessageBox shows it again.
        if( Singleton<GameMgr>.Instance && GameMgr.ProcGame )
            GameMgr.ProcGame.Set3DUICameraShow(false);
    }
    #region Shared.
    public void Init(Param mbParam)
	{
		// Style must be below MsgBoxStyle.Max, since it indexes m_PostInitByStyle further down.
		m_MBParam = mbParam;
        // The close button is shown unless the Param asks to hide it.
        UtilGameObject.SetActive(m_CloseButton, !mbParam.HideCloseButton);

		if (string.IsNullOrEmpty(mbParam.Title) == false) SetTitle( UIMgr.GetString(mbParam.Title));

        if (string.IsNullOrEmpty(mbParam.Message) == false)
        {
            // For the input box style the text goes to m_InputBoxMsgLabel, so the main label is
            // not switched on here.
            if (mbParam.Style != MsgBoxStyle.InputBox)
                m_MBTextLabel.gameObject.SetActive(true);
            SetText( UIMgr.GetString(mbParam.Message));
        }

        if (mbParam.Buttons == null || mbParam.Buttons.Count == 0)
        {
            // With no buttons, one default confirm button is added that has no callback and closes
            // the box; += returns the same Param instance, so m_MBParam sees the new button too.
            mbParam += new ButtonInfo(null, string.Empty, null, true);
        }

        // Buttons are laid out first, then the style's PostInit runs, then the User parameters are
        // stored; PostInit therefore gets the final say on which labels are visible.
        int BtnCount = mbParam.Buttons.Count;

        //의도 :: 버튼 수만큼 위치를 리턴 받음.
        List<Vector3> btnPosList = GetButtonPosByCount(BtnCount); 



        //의도 :: Btn1 == Blue, Btn2 == Red .. _PostInitByStyle[] 마다 clone한것 specific 처리 유념.
        for (int i = 0; i < BtnCount; ++i)
		{
			// Empty names fall back to localized Confirm for the first button and Cancel for the
			// second; a third button keeps whatever name it has.
			ButtonInfo info = mbParam.Buttons[i];

			if (i == 0)
			{
				if (string.IsNullOrEmpty(info.Name))
					info.Name = UIMgr.GetString("&(Common_Confirm)");
                if (BtnCount == 2)
				m_ThreeBtn[i].normalSprite = s_Btn_Blue_Sprite;
			}
			else if (i == 1)
			{
				if (string.IsNullOrEmpty(info.Name))
					info.Name = UIMgr.GetString("&(Common_Cancel)");
                if (BtnCount == 2)
                    m_ThreeBtn[i].normalSprite = s_Btn_Red_Sprite;
			}
			
            // Button slots are used in order, so n buttons show slots 0 to n-1 at the positions
            // from GetButtonPosByCount.
            GameObject gO = m_goThreeBtn[i];
            gO.SetActive(true);
            gO.transform.localPosition = btnPosList[i];

            // Every button's EventParam goes under the same Btn key, so after the loop
            // m_Parameters holds the EventParam of the last button that had one; a null EventParam
            // stores nothing.
            m_labelThreeBtn[i].text = info.Name;
           
            //버튼 파라메터 => 버튼 갯수만큼 필요.
            SetParameter(MessageMgr.ParamType.Btn, m_MBParam.Buttons[i].EventParam);
        }
        //StyleMsgBox - Awake에서 이미 해당 스타일은 isActive = true에서 False.
        m_PostInitByStyle[(int)mbParam.Style]();
        //메시지 박스의 유저 파라메타 넣어주기.
        SetParameter(MessageMgr.ParamType.User, mbParam.UserParameter);
    }
    void PostInitDefault()
    {

    }
    //의도 :: -190 는 3개의 버튼 위치.
    List<Vector3> GetButtonPosByCount(int count)
    {
        // The Y position is taken from the first button slot in the prefab, so all buttons share
        // its height.
        float yPos = m_goThreeBtn[0].transform.localPosition.y;
        
        List<Vector3> listPos = new List<Vector3>();

        if(count == 1)
        {
            listPos.Add( new Vector3(0.0f, yPos, 0.0f));
        }
        else if(count == 2)
        {
            // Two buttons are placed half a sprite width plus 7.5 from center; e.g. width 200
            // gives X of 107.5, with the first button on the right and the second on the left.
            float xPos = m_goThreeBtn[0].GetComponent<UISprite>().width * 0.5f + 7.5f;
            listPos.Add(new Vector3(xPos, yPos, 0.0f));
            listPos.Add(new Vector3(-xPos, yPos, 0.0f));
        }
        else if(count == 3)
        {
            // Three buttons put the first in the middle, the second at -190 and the third at 190;
            // counts other than 1 to 3 return an empty list.
            listPos.Add(new Vector3(0.0f, yPos, 0.0f));
            listPos.Add(new Vector3(-190.0f, yPos, 0.0f));
            listPos.Add(new Vector3(190.0f, yPos, 0.0f));
        }

        return listPos;
    }
    void Reset()
    {
        // Clears the three labels in one chained assignment.
        m_InputBoxMsgLabel.text = m_MBTextLabel.text = m_TitleLabel.text = string.Empty;

        m_MBTextLabel.gameObject.SetActive(false);

        // m_Purchase, m_CashPosition and m_GatherBtnInfo are not touched here; the IAP panel is
        // hidden by AwakeIAP and the other two are set by each style's PostInit.
        m_Resource.SetActive(false);
        m_InputBox.SetActive(false);
        m_Reinforcement.SetActive(false);
        m_RankChange.SetActive(false);
        m_HeroPiece.SetActive(false);
        m_Gather.SetActive(false);
        m_RaceInfo.SetActive(false);

        for (int i = 0; i < 3; i++)
            m_goThreeBtn[i].SetActive(false);

		// Each stored array has three slots from SetParameter, so nulling indexes 0 to 2 before
		// clearing the dictionary drops every stored value.
		Dictionary<MessageMgr.ParamType, object[]>.Enumerator iter = m_Parameters.GetEnumerator();
		while (iter.MoveNext())
		{	
			for (int j = 0; j < 3; ++j)
				iter.Current.Value[j] = null;
		}
		m_Parameters.Clear();
    }
    //======== TITLE. ===== UILabel:m_TitleLabel이 타이틀. => 즉 Title에 문자열 바꿈으로 통해 Title소스 조절 가능. ==========
    public void SetTitle(string _Title)
    {
        // Resizes the label to fit the new title.
        m_TitleLabel.text = _Title;
        m_TitleLabel.AssumeNaturalSize();
    }
    //======== MESSAGE. ===== m_MBTextLabel은 Text. InputBox Style에서는 m_InputBoxMsgLabel가 Input Text.
    public void SetText(string _Text)
    {        
        // The main text label is turned on even for the input box style; later PostInit steps
        // decide its final state.
        m_MBTextLabel.gameObject.SetActive(true);

        // Input boxes show the message on their own label, while every other style writes the same
        // text to the body, resource and purchase labels so whichever section is active shows it.
        if (m_MBParam.Style == MsgBoxStyle.InputBox)
        {
            m_InputBoxMsgLabel.text = _Text;
            m_InputBoxMsgLabel.AssumeNaturalSize();
        }
        else
        {
            //의도 :: m_MBTextLabel(본문) m_ResourceMsgLabel(리소스 본분) m_PurchaseLabel(IAP 본문)
            m_MBTextLabel.text = _Text;
            m_MBTextLabel.AssumeNaturalSize();

            m_ResourceMsgLabel.text = _Text;
            m_ResourceMsgLabel.AssumeNaturalSize();

            m_PurchaseLabel.text = _Text;
            m_PurchaseLabel.AssumeNaturalSize();
        }

        //_Text를 교체할 때마다 강제 갱신 해줌.
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        // Every child sprite and label re-anchors and is marked changed after each text change, so
        // layouts tied to the resized labels update at once.
        foreach (var sprite in sprites)
        {
            sprite.UpdateAnchors();
            sprite.MarkAsChanged();
        }
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.UpdateAnchors();
            label.MarkAsChanged();
        }
    }
    //버튼 결과 통신을 위한 파라메터. "User"에 MessageBox 파라메터 할당하는법은 1.Init()에 전달 * 사용 예 MessageBox.Init(Param)
    void SetParameter(MessageMgr.ParamType paramType, params object[] _param)
    {
        //param 제로 처리
        if (_param == null)
            return;
        // A null array is ignored and more than three values are rejected with a log.
        if (_param.Length > 3)
        {
            Debug.Log("Invalid param count of MsgBox!!!");
            return;
        }

        // Values are copied into a fresh three-slot array, so unused slots are null; e.g. one
        // value v is stored as [v, null, null].
        object[] proc = new object[3];
        _param.CopyTo(proc, 0);

        // A repeated key replaces the earlier array and logs a warning.
        if (m_Parameters.ContainsKey(paramType))
        {
            Debug.LogWarning(string.Format("Msgbox has already param({0})", paramType.ToString()));
            m_Parameters[paramType] = proc;
        }
        else
        {
            m_Parameters.Add(paramType, proc);
        }
    }
    #endregion

    /// <summary>
    /// The cash price label is only set when a cash position object is assigned.
    /// </summary>
    void SetCashAmount(uint cash, uint cashDiscount, Color labelColor)
    {
        if (m_CashPosition)
        {
            UIMgr.SetCashLabel(m_CashPosition, cash, cashDiscount, labelColor, false);
        }
    }
    /// <summary>
    /// Reapplies the current language to the content root of the box.
    /// </summary>
    public void UpdateLocalization()
    {
        GameMgr.UI.UpdateLocalization(Localization.language, m_BoxContents, true);
    }

    #region Callback_Events.
    /// <summary>
    /// With no Param left, for example after the box has already been closed, the click just
    /// closes.
    /// </summary>
    public void Callback_Button1_Click(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if (m_MBParam == null)
        {
            CloseMessageBox();
            return;
        }

        // The event may close the box itself, which nulls m_MBParam; btnInfo is a local, so its
        // Close flag is still read safely.
        ButtonInfo btnInfo = m_MBParam.Buttons[0];
        if (btnInfo != null && btnInfo.Event != null)
            btnInfo.Event(_param);

        if (m_MBParam == null || btnInfo == null || btnInfo.Close)
            CloseMessageBox();
    }
    public void Callback_Button2_Click(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if (m_MBParam == null)
        {
            CloseMessageBox();
            return;
        }

        // Same flow as the first button, using the second ButtonInfo; the box closes after the
        // event when Close is true.
        ButtonInfo btnInfo = m_MBParam.Buttons[1];
        if (btnInfo != null && btnInfo.Event != null)
            btnInfo.Event(_param);

        if (btnInfo == null || btnInfo.Close)
            CloseMessageBox();
    }
    public void Callback_Button3_Click(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Same flow using the third ButtonInfo.
        ButtonInfo btnInfo = m_MBParam.Buttons[2];
        if (btnInfo != null && btnInfo.Event != null)
            btnInfo.Event(_param);
        if (btnInfo == null || btnInfo.Close)
            CloseMessageBox();
    }
    //메시지박스 X버튼.
    public void Callback_Close(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // The X button runs the Param's close callback, if any, and always closes.
        if (m_MBParam != null && m_MBParam.CloseEvent != null)
            m_MBParam.CloseEvent(_param);

        CloseMessageBox();
    }
    public void Callback_BackGroundClicked(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // The close callback runs on every background click, even when DontCloseByBGClick keeps
        // the box open.
        if (m_MBParam != null && m_MBParam.CloseEvent != null)
            m_MBParam.CloseEvent(_param);

        if (m_MBParam != null && !m_MBParam.DontCloseByBGClick)
        {
            CloseMessageBox();
        }
    }
    #endregion
    public void CloseMessageBox( Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Restores the 3D UI camera that Start hid.
        if (Singleton<GameMgr>.Instance && GameMgr.ProcGame)
            GameMgr.ProcGame.Set3DUICameraShow(true);

        // Unity destroys the object at the end of the frame, so code after this line, such as
        // clearing m_MBParam, still runs.
        DestroyObject(this.gameObject);
        m_MBParam = null;
    }

    #region Delegate & Param.
    /// <summary>
    /// Callback type for buttons and close events; it receives the parameter dictionary given by
    /// the click handler.
    /// </summary>
    public delegate void CBFunc(Dictionary<MessageMgr.ParamType, object[]> _param = null);

    /// <summary>
    /// Base settings for every box; subclasses set Style through their base constructor and add the
    /// data their PostInit reads.
    /// </summary>
    public class Param
    {
        public Param() { }
        public Param(string title, string message = "", CBFunc closeEvent = null, MsgBoxStyle style = MsgBoxStyle.Default, bool hideclose = false)
        {
            Title = title;
            Message = message;
            CloseEvent = closeEvent;
            Style = style;
            HideCloseButton = hideclose;
        }
        //의도 :: ButtonInfo 최대 3개.
        protected Param AddButton(ButtonInfo info)
        {
            if (Buttons == null)
                Buttons = new List<ButtonInfo>();

            // At most three buttons; a fourth or later is silently dropped.
            if (Buttons.Count >= 3)
                return this;

            Buttons.Add(info);
            return this;
        }
        /// <summary>
        /// Returns the same instance after adding, so p += btn adds to p rather than creating a
        /// copy.
        /// </summary>
        public static Param operator +(Param mb, ButtonInfo btn)
        {
            return mb.AddButton(btn);
        }

        public string Title;
        public string Message;
        public MsgBoxStyle Style;
        public List<ButtonInfo> Buttons;
        public CBFunc CloseEvent;
        public bool DontCloseByBGClick;
        public bool HideCloseButton;
        public object[] UserParameter;
    }

    /// <summary>
    /// Describes one button: the callback, label, parameters stored under the Btn key, and whether
    /// clicking closes the box, which defaults to true.
    /// </summary>
    public class ButtonInfo
    {
        //의도 : Func에 넘길 EventParam
        public ButtonInfo(CBFunc callback = null, string name = "", object[] parameters = null, bool close = true)
        {
            Name = name;
            Event = callback;
            EventParam = parameters;
            Close = close;
        }
        public CBFunc Event;
        public string Name;
        public object[] EventParam;
        public bool Close;
    }

    /// <summary>
    /// Values must stay in the same order as the PostInit list filled in Awake; Max is only the
    /// array size and is not a usable style.
    /// </summary>
    public enum MsgBoxStyle
    {
        Default,
        Resource,
        Cash,
        Reinforcement,
        InputBox,
        RankChange,
        HeroPiece,
        Gather,
        RaceInfo,
        IAP,
        Max
    }

    /// <summary>
    /// Shows a cash price and, optionally, a resource list; some constructors add the confirm
    /// button themselves, others leave Init to add its default one.
    /// </summary>
    public class CashParam : Param
    {
        public CashParam(string title, string message, CBFunc closeEvent, IconResourceKind[] kinds, ulong[] amounts, uint cash, uint cashDiscount, object[] param = null)
            : base (title, message, closeEvent, MsgBoxStyle.Cash)
        {
            Kinds = kinds;
            Amounts = amounts;
            CashAmount = cash;
            CashAmountDiscount = cashDiscount;
            Params = param;
        }
        /// <summary>
        /// With useAutoBtn the added button carries cash, discounted cash and Params, boxed with
        /// their values at construction time.
        /// </summary>
        public CashParam(string title, string message, uint cash, uint cashDiscount, CBFunc btnEvent, Color labelColor, CBFunc closeEvent = null, object[] param = null, bool useAutoBtn = true) : base(title, message, closeEvent, MsgBoxStyle.Cash)
        {
            CashAmount = cash;
            CashAmountDiscount = cashDiscount;
            Params = param;
            LabelColor = labelColor;

            if (useAutoBtn)
                AddButton(new ButtonInfo(btnEvent, string.Empty, new object[] { cash, cashDiscount, Params }));
        }

        /// <summary>
        /// Same as the constructor above but keeps the default white label color.
        /// </summary>
        public CashParam(string title, string message, uint cash, uint cashDiscount, CBFunc btnEvent, CBFunc closeEvent = null, object[] param = null, bool useAutoBtn = true) : base(title, message, closeEvent, MsgBoxStyle.Cash)
        {
            CashAmount = cash;
            CashAmountDiscount = cashDiscount;
            Params = param;

            if (useAutoBtn)
                AddButton(new ButtonInfo(btnEvent, string.Empty, new object[] { cash, cashDiscount, Params }));
        }

        //의도 :: MoneyMgr.LackMassge()
        public CashParam(string title, string message, IconResourceKind kind, CBFunc btnEvent, CBFunc closeEvent = null, object[] param = null, uint cash = 0, uint cashDiscount = 0)
            : base(title, message, closeEvent, MsgBoxStyle.Cash)
        {
            // Only Gold builds the resource list; for any other kind Kinds, Amounts and Params
            // stay null, CashAmount and the discount stay 0, and the extra cash arguments are
            // ignored.
            int val = 0;
            if (kind == IconResourceKind.Gold)
            {
                val = 3;

                Kinds = new IconResourceKind[val];
                Amounts = new ulong[val];
                Params = param;

                for (int i = 0; i < val; ++i)
                {
                    // Fills three consecutive kinds starting at Gold and takes the matching three
                    // entries of LackMoney.
                    Kinds[i] = (IconResourceKind)(kind + i);
                    Amounts[i] = GameMgr.Money.LackMoney[i];
                }
                // The cash needed to cover the lacking amounts is computed first and the extra
                // cash and discount are added on top.
                GameMgr.Money.GetNeedCashAmountMoney(Amounts, out CashAmount, out CashAmountDiscount);

                CashAmount += cash;
                CashAmountDiscount += cashDiscount;
            }

            // The button always carries the final cash, discount and Params, even when the kind
            // was not Gold and they are zero or null.
            AddButton(new ButtonInfo(btnEvent, string.Empty, new object[] { CashAmount, CashAmountDiscount, Params }));
        }

        public IconResourceKind[] Kinds;
        public ulong[] Amounts;
        public object[] Params;
        public uint CashAmount;
        public uint CashAmountDiscount;
        public Color LabelColor = GlobalValue.LABEL_WHITE;
    }
    /// <summary>
    /// Data for the resource style: kinds and amounts are read in pairs by SetResource.
    /// </summary>
    public class ResourceParam : Param
    {
        public ResourceParam(string title, string message, CBFunc closeEvent, IconResourceKind[] kinds, ulong[] amounts, bool hideclose = false)
            : base(title, message, closeEvent, MsgBoxStyle.Resource, hideclose)
        {
            Kinds = kinds;
            Amounts = amounts;
        }

        public IconResourceKind[] Kinds;
        public ulong[] Amounts;
    }
    /// <summary>
    /// Data for the reinforcement style: unit TIDs with counts, plus resource kinds and amounts of
    /// which only Gold is displayed.
    /// </summary>
    public class ReinforcementParam : Param
    {
        public ReinforcementParam(string title, string message, CBFunc closeEvent, IconResourceKind[] kinds, ulong[] amounts, Dictionary<uint, uint> reinforcements, Color labelColor )
            : base(title, message, closeEvent, MsgBoxStyle.Reinforcement)
        {
            Kinds = kinds;
            Amounts = amounts;
            Reinforcements = reinforcements;
            LabelColor = labelColor;
        }

        public IconResourceKind[] Kinds;
        public ulong[] Amounts;
        public Dictionary<uint, uint> Reinforcements;
        public Color LabelColor;
    }
    /// <summary>
    /// Data for the input style; MaxLength becomes the input's character limit, 16 unless given.
    /// </summary>
    public class InputParam : Param
    {
        public InputParam(string title, string message, CBFunc closeEvent, string defaultText = "", int maxLength = 16)
            : base(title, message, closeEvent, MsgBoxStyle.InputBox)
        {
            DefaultText = defaultText;
            MaxLength = maxLength;
        }

        public string DefaultText;
        public int MaxLength;
    }
    public class RankChangeParam : Param
    {
        /// <summary>
        /// Data for the rank change style; Rank is the key looked up in the rank table.
        /// </summary>
        public RankChangeParam(string title, string message, CBFunc closeEvent, byte rank)
            : base(title, message, closeEvent, MsgBoxStyle.RankChange)
        {
            Rank = rank;
        }
        public byte Rank;
    }
    public class HeroPieceParam : Param
    {
        /// <summary>
        /// Data for the hero piece style: the object TID and amount of the piece, plus the cash
        /// price shown with it.
        /// </summary>
        public HeroPieceParam(string title, string message, CBFunc closeEvent, uint tid, uint amount, uint cash, uint cashDiscount)
            : base(title, message, closeEvent, MsgBoxStyle.HeroPiece)
        {
            TID = tid;
            Amount = amount;
            CashAmount = cash;
            CashAmountDiscount = cashDiscount;
        }
        public uint TID;
        public uint Amount;
        public uint CashAmount;
        public uint CashAmountDiscount;
    }
    public class GatherParam : Param
    {
        /// <summary>
        /// The body message is always empty for gathering; the single button with btnEvent is added
        /// here, and ReqWorker is stored but not read by PostInitGather.
        /// </summary>
        public GatherParam(string title, CBFunc btnEvent, string name, string iconName, IconResourceKind iconKind, ulong reqMoney, int reqWorker, ulong rewardAmount, CBFunc closeEvent = null)
            : base(title, string.Empty, closeEvent, MsgBoxStyle.Gather)
        {
            Name = name;
            IconName = iconName;
            IconKind = iconKind;
            ReqMoney = reqMoney;
            ReqWorker = reqWorker;
            RewardAmount = rewardAmount;

            AddButton(new ButtonInfo(btnEvent, string.Empty, null, true));
        }

        public string Name;
        public string IconName;
        public IconResourceKind IconKind;
        public ulong ReqMoney;
        public int ReqWorker;
        public ulong RewardAmount;
    }
    public class RaceInfoParam : Param
    {
        /// <summary>
        /// Data for race info: m_Type selects whether m_TID is read from the object table or the
        /// skill table.
        /// </summary>
        public RaceInfoParam(string title, string message, CBFunc closeEvent, uint tid, Type type)
            : base(title, message, closeEvent, MsgBoxStyle.RaceInfo)
        {
            m_TID = tid;
            m_Type = type;
        }
        public enum Type
        {
            Object,
            Skill,
        };

        public uint m_TID;
        public Type m_Type;
    }
    
    /// <summary>
    /// Data for the purchase style: an icon from the cash shop set and a localization key for the
    /// item description.
    /// </summary>
    public class IAPParam : Param
    {
        public IAPParam(string title, string message, CBFunc closeEvent, string iconName, string itemDesc)
            : base(title, message, closeEvent, MsgBoxStyle.IAP)
        {
            m_IconName = iconName;
            m_ItemDesc = itemDesc;
        }
        public string m_IconName;
        public string m_ItemDesc;
    }

    #endregion
}
