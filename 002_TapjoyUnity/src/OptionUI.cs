/*
 * Builds and drives the options window: an account tab (publisher help, inquiry, notice, coupon
 * and connect pages, logout, unregister, language), a game tab (music, effects, push, resolution
 * and quality) and a community tab (a grid of link frames). Awake wires the scene objects once: it
 * tags toggles with indices, groups them, clones language items and fills the community grid. Open
 * then syncs every control from GameMgr.InGameOption and the auth state. Button callbacks write
 * back to InGameOption, often through a confirm message box. Graphic changes only set
 * m_bChangeOption, which Callback_Close turns into a restart notice.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class OptionUI : WrapUIBase 
{
	/// <summary>
	/// Values index m_Content: Account 0, Game 1, Community 2; Max is only a count.
	/// </summary>
	public enum OptionType : int
	{
		Account = 0,
		Game,
		Community,
		
		Max
	}
    
    /// <summary>
    /// Rows of m_SocialNetwork; with only Publisher before Max, Awake builds one social row.
    /// </summary>
    public enum SocialType : int
    {
        Publisher,
        
        Max
    }
    
    /// <summary>
    /// Second index of m_SocialNetwork and index into m_BGM and m_EffectSound; the names On and Off
    /// are also used as child object names in Awake.
    /// </summary>
    public enum ToggleState : int
    {
        On,
        Off,
        
        Max
    }
	#region public Var.

	#endregion

	#region private Var.
	private static float s_fPushNoticeDelayTime = 2.0f;
	/// <summary>
	/// Tab content roots, indexed by OptionType; Awake looks up the social rows and language dialog
	/// under m_Content[0].
	/// </summary>
	[SerializeField]
	private Transform[]	m_Content = null;
	[SerializeField]
	private UIButton	m_FAQBtn = null;
	[SerializeField]
	private UIButton	m_InquireBtn = null;
    [SerializeField]
    private UIButton	m_CouponBtn = null;
	[SerializeField]
	private UIButton	m_ForumBtn = null;
    [SerializeField]
    private UIButton	m_UnregisterBtn = null;
	/// <summary>
	/// Indexed [SocialType, ToggleState]; Awake fills it from the scene and SetLoggedInList shows
	/// exactly one of each row's On and Off buttons.
	/// </summary>
	[SerializeField]
	private UIButton[,]	m_SocialNetwork = new UIButton[1, 2];
	[SerializeField]
	private GameObject[]	m_BGM = new GameObject[(int)ToggleState.Max];
	[SerializeField]
	private GameObject[]	m_EffectSound = new GameObject[(int)ToggleState.Max];
	/// <summary>
	/// Push choices; Awake stores each element's index in its UI_Data, and that index is read back
	/// as a PushType cast.
	/// </summary>
	[SerializeField]
	private GameObject[]	m_Push = new GameObject[3];
	[SerializeField]
	private GameObject[]	m_Resolution = new GameObject[3];
	[SerializeField]
	private GameObject[]	m_Quality = new GameObject[3];
    [SerializeField]
    private UILabel         m_PushState = null;
    [SerializeField]
    private GameObject      m_PushToggleGroup = null;
	[SerializeField]
	private UILabel			m_PushNotice;
	/// <summary>
	/// Running notice fade, kept so a new push change can stop it before starting another.
	/// </summary>
	private Coroutine		m_FadeRoutine;

	/// <summary>
	/// Set by either graphic callback and cleared in Open, so it only reflects changes made since
	/// the window last opened.
	/// </summary>
	private bool	m_bChangeOption;
	[SerializeField]
	private GameObject	m_LangSelectDlg;
	/// <summary>
	/// Language picked in the dialog and held while the confirm box is up; Unknown means nothing
	/// pending.
	/// </summary>
	private SystemLanguage	m_SelectedLanguage = SystemLanguage.Unknown;

	// 커뮤니티
	private static readonly string			s_URLFormat = "MSG_GAMEOPTION_COMM_URL{0}";
	/// <summary>
	/// One pooled community entry; its UI_Data carries the 1-based id that
	/// Callback_ClickCommunityGo formats into a URL key.
	/// </summary>
	private class CommunityFrame : GridFrameBase
	{
		private static readonly string		s_IconFormat = "Community{0}";
		private static readonly string		s_DescFormat = "MSG_GAMEOPTION_COMM_DESC{0}";
		
		private UISprite	m_Icon;
		private UILabel		m_Label;

		public CommunityFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_Data = m_tr.GetComponent<UI_Data>();

			m_Icon = m_tr.Find("Icon").GetComponent<UISprite>();
			m_Label = m_tr.Find("Label").GetComponent<UILabel>();
		}

		/// <summary>
		/// Index 0 becomes id 1, formatted "D2" as "01", giving sprite "Community01" and
		/// description key "MSG_GAMEOPTION_COMM_DESC01".
		/// </summary>
		public void Init(int index)
		{
			m_index = index;
			m_Data.m_Int32 = index + 1;
			m_Icon.spriteName = string.Format(s_IconFormat, m_Data.m_Int32.ToString("D2"));
			m_Label.text = UIMgr.GetString(string.Format(s_DescFormat, m_Data.m_Int32.ToString("D2")));
		}
	}
	private const int		Max_Community = 4;
	private GridPool<CommunityFrame>		m_CommunityPool;
	#endregion

	#region public Func.
	// AccountTab
	public void Callback_Close()
    {
        // The window closes first, so the restart notice, shown only after a graphic change,
        // appears on its own.
        Close();
        if (m_bChangeOption)
        {            
			MessageBox.Param param = new MessageBox.Param( UIMgr.GetString( "MSG_BOX_TITLE_CONFIRM" ),
															UIMgr.GetString( "MSG_OPTION_RESTART" ) );
            param += new MessageBox.ButtonInfo( null, UIMgr.GetString( "&(COMMON_CLOSE)" ) );
            GameMgr.Message.MessageBoxUI( param,false );
        }
    }
	/// <summary>
	/// These page callbacks act only when the active auth type is the publisher's; under any other
	/// auth type the click does nothing.
	/// </summary>
	public void Callback_FAQ()
	{
		if(GameMgr.Auth.ActivatedAuthType == PublisherType.Stove)
           GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Help);
	}
	public void Callback_Inquire()
	{
		if(GameMgr.Auth.ActivatedAuthType == PublisherType.Stove)
			GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Cs);
	}
	public void Callback_News()
	{
		if (GameMgr.Auth.ActivatedAuthType == PublisherType.Stove)
			GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Notice);
	}
	public void Callback_Language()
	{
		m_LangSelectDlg.SetActive(true);
	}

    /// <summary>
    /// Both the login and logout buttons open the same connect page; the UI_Data argument is not
    /// read.
    /// </summary>
    public void Callback_SocialLogin(UI_Data data)
    {
			if (GameMgr.Auth.ActivatedAuthType == PublisherType.Stove) GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Connect);
    }
    
    public void Callback_SocialLogout(UI_Data data)
    {
			if (GameMgr.Auth.ActivatedAuthType == PublisherType.Stove) GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Connect);
    }
    
    public void Callback_Forum()
    {
        if( GameMgr.Auth.ActivatedAuthType == PublisherType.Stove )
         	GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Help);
    }
    
    public void Callback_Logout()
    {
		MessageBox.Param param = new MessageBox.Param(
            UIMgr.GetString( "&(UI_GAMEOPTION_LOGOUT)" ),
            UIMgr.GetString( "&(UI_GAMEOPTION_LOGOUT_DESC)" ) );
        // The first button runs the logout; the second has no callback and only dismisses the box.
        param += new MessageBox.ButtonInfo( MsgCB_LogoutOK, string.Empty );
        param += new MessageBox.ButtonInfo( null, string.Empty );
		GameMgr.Message.MessageBoxUI( param, false );
    }
    
    public void Callback_Unregister()
    {
        LogMgr.Message("OptionUI", "OptionUI::Callback_Unregister()");
        
		MessageBox.Param param = new MessageBox.Param(
			UIMgr.GetString( "&(UI_GAMEOPTION_LEAVEGAME)" ),
			UIMgr.GetString( "&(UI_GAMEOPTION_LEAVEGAME_DESC)" ) );
		param += new MessageBox.ButtonInfo( MsgCB_UnregisterOK, string.Empty );
		param += new MessageBox.ButtonInfo( null, string.Empty );
        GameMgr.Message.MessageBoxUI( param, false );
    }

    public void Callback_Coupon()
    {
            GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Coupon);
    }
    
    #region Language
	public void Callback_LangSelectDlgCloseBtnClicked()
	{
		m_LangSelectDlg.SetActive(false);
	}

	/// <summary>
	/// Awake names each cloned item with its SystemLanguage number, so parsing the name recovers
	/// the language, e.g. "10" becomes enum value 10.
	/// </summary>
	public void Callback_LangSelectDlgItemClicked(GameObject item)
	{
		int iLocType;
		if(!int.TryParse(item.name, out iLocType)) return;
		SystemLanguage SelectLanguage = (SystemLanguage)iLocType;

		// Unsupported languages and names that are not numbers leave m_SelectedLanguage as it was
		// and open no box.
		if(!GameMgr.GameOption.IsSupportLanguage(SelectLanguage)) return;

		m_SelectedLanguage = SelectLanguage;

		// The box's own close handler and the Close button both go to MsgCB_ChangeLanguageClosed,
		// so dismissing the box clears the pending choice.
		MessageBox.Param param = new MessageBox.Param( UIMgr.GetString( "MSG_LANGSELECTDLG_TITLE" ),
														UIMgr.GetString( "MSG_LANGSELECTDLG_MESSAGE" ),
														MsgCB_ChangeLanguageClosed );
		param += new MessageBox.ButtonInfo( MsgCB_ChangeLanguageConfirm, UIMgr.GetString( "&(COMMON_CHANGE)" ) );
		param += new MessageBox.ButtonInfo( MsgCB_ChangeLanguageClosed, UIMgr.GetString( "&(COMMON_CLOSE)" ) );
		GameMgr.Message.MessageBoxUI( param, false);
	}

	void MsgCB_ChangeLanguageConfirm( Dictionary<MessageMgr.ParamType, System.Object[]> _param = null)
	{
		m_LangSelectDlg.SetActive(false);

		// The choice is saved to the option data and applied to Localization as the enum name
		// before the restart, so the restarted game starts in the new language.
		GameMgr.InGameOption.m_Localization = m_SelectedLanguage;
		Localization.language = m_SelectedLanguage.ToString();
        // Restart Game .
        Singleton < GameMgr >.Instance.RestartGame();
    }

	void MsgCB_ChangeLanguageClosed( Dictionary<MessageMgr.ParamType, System.Object[]> _param = null)
	{
		m_SelectedLanguage = SystemLanguage.Unknown;
	}

	/// <summary>
	/// 계정 초기화 - 찝찝한 CallBack
	/// </summary>
	void MsgCB_UnregisterOK(Dictionary<MessageMgr.ParamType, System.Object[]> _param = null)
	{
        // Reached only through the confirm button of the box built in Callback_Unregister.
        LogMgr.Message("OptionUI", "OptionUI::MsgCB_UnregisterOK()");
        GameMgr.Auth.Unregister();
    }
    
	void MsgCB_LogoutOK(Dictionary<MessageMgr.ParamType, System.Object[]> _param = null)
    {
        GameMgr.Auth.Logout( true );
    }
    #endregion Language

    // GameTab
    public void Callback_ClickedGameSetting()
    {
        // Does nothing unless the game tab content is active.
        if(false == m_Content[(int)OptionType.Game].gameObject.activeSelf)
            return;
        
        // The push state is requested only when the listener object exists, carries a
        // StoveSDKListener and auth is initialised.
        var lobbyMenuUI = GameObject.Find(StoveSDK.ListenerObjectName);
        if (null != lobbyMenuUI)
        {
            var listener = lobbyMenuUI.GetComponent<StoveSDKListener>();
            if (null != listener && GameMgr.Auth.Initialized)
            {
		        StoveSDK.invoke(StoveSDK.StoveAPI.StoveGetPushState);
            }
       }
       
       // The push choice dropdown is closed whenever the game tab is opened.
       if(m_PushToggleGroup.activeSelf == true)
       {
            m_PushToggleGroup.SetActive(false);
       }
    }
    
    
    /// <summary>
    /// Flips the saved flag, swaps the On and Off visuals and mutes music when the flag ends up
    /// false; effects work the same way through Mute2D.
    /// </summary>
    public void Callback_BGMClicked()
    {
        GameMgr.InGameOption.m_BGM = !GameMgr.InGameOption.m_BGM;
        ToggleOption(GameMgr.InGameOption.m_BGM, m_BGM);
        GameMgr.Sound.MuteBGM(!GameMgr.InGameOption.m_BGM);
    }

    public void Callback_EFMClicked()
    {
        GameMgr.InGameOption.m_EFM = !GameMgr.InGameOption.m_EFM;
        ToggleOption(GameMgr.InGameOption.m_EFM, m_EffectSound);
        GameMgr.Sound.Mute2D(!GameMgr.InGameOption.m_EFM);
    }

	public void Callback_PushButton()
	{
        m_PushToggleGroup.SetActive(!m_PushToggleGroup.activeSelf);
	}
    
    public void Callback_PushClicked(UI_Data data)
    {
        // The value is the index Awake stored on the chosen push toggle, cast through byte to
        // PushType.
        PushType selectType = (PushType)(byte)data.m_Int32;
       
        m_PushToggleGroup.SetActive(false);

        // Picking the current setting only closes the dropdown; nothing is sent and no notice is
        // shown.
        if (GameMgr.InGameOption.m_Push == selectType)
            return;

        string msg = string.Empty;
        // Today's date goes into the localised confirmation text for the chosen setting.
        string today = System.DateTime.Today.ToString("yyyy-MM-dd");
		if (selectType == PushType.On)
			msg = UIMgr.GetString("MSG_GAMEOPTION_PUSH_ON", today);
		else if (selectType == PushType.JustDaytime)
			msg = UIMgr.GetString("MSG_GAMEOPTION_PUSH_DAY", today);
		else
            msg = UIMgr.GetString("MSG_GAMEOPTION_PUSH_OFF", today);

		m_PushState.text = GetPushTypeString(selectType);
        GameMgr.Auth.SetPushNotification(selectType);
          
		m_PushNotice.gameObject.SetActive(true);
		m_PushNotice.text = msg;

		// Stopping the earlier fade keeps two coroutines from writing the notice alpha at once.
		if (m_FadeRoutine != null)
			StopCoroutine(m_FadeRoutine);
		m_FadeRoutine = StartCoroutine(FadeStart());
         
    }
    
    /// <summary>
    /// Updates only the label and dropdown; InGameOption.m_Push and the push toggles are left
    /// untouched.
    /// </summary>
    public void Callback_StovePushClicked(PushType selectType)
    {
        m_PushToggleGroup.SetActive(false);
        m_PushState.text = GetPushTypeString(selectType);
    }


	// 화질
	public void Callback_GraphicResolution(UI_Data data)
	{
        // Levels 0 to 2 come from the indices Awake stored; the new level is saved but only
        // flagged for the restart notice on close.
        GameMgr.InGameOption.m_Resolution = (ResolutionOptionLevel)(byte)data.m_Int32;
		m_bChangeOption = true;
	}
	public void Callback_GraphicQuality(UI_Data data)
	{
        GameMgr.InGameOption.m_Quality = (QualityOptionLevel)(byte)data.m_Int32;
		m_bChangeOption = true;
	}

	
	#endregion

	#region private Func.
	/// <summary>
	/// Fades the notice in over 0.5 s, holds it for s_fPushNoticeDelayTime (2 s), then fades it out
	/// over 0.5 s. Mathf.Lerp clamps its factor, so a last frame that overshoots 0.5 s still ends
	/// at exactly 1 or 0. The notice object stays active at alpha 0 until Open hides it.
	/// </summary>
	IEnumerator FadeStart()
	{
		float fTime = 0.0f;
		while(fTime < 0.5f)
		{
			fTime += Time.deltaTime;
			m_PushNotice.alpha = Mathf.Lerp(0f, 1f, fTime / 0.5f);
			yield return null;
		}
		yield return new WaitForSeconds(s_fPushNoticeDelayTime);

		fTime = 0.0f;
		while(fTime < 0.5f)
		{
			fTime += Time.deltaTime;
			m_PushNotice.alpha = Mathf.Lerp(1f, 0f, fTime / 0.5f);
			yield return null;
		}
	}

	/// <summary>
	/// Id 3 gives key "MSG_GAMEOPTION_COMM_URL03". A lookup result equal to the key is treated as
	/// an undefined entry and shows an error box instead of opening a URL.
	/// </summary>
	public void Callback_ClickCommunityGo(UI_Data data)
	{
		string urlKeyName = string.Format(s_URLFormat, data.m_Int32.ToString("D2"));
		string url = UIMgr.GetString(urlKeyName);
		if (urlKeyName.Equals(url))
		{
			GameMgr.Message.SimpleMsgBox("오류", "정의되지 않은 커뮤니티입니다. (ID : {0})", data.m_Int32);
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	private void Awake()
	{
        Init("UIOption",false);

		// Tab toggles share group 1, resolution group 2 and quality group 3, so choices within
		// each set are mutually exclusive.
		transform.Find("ScreenArea/Tab 1").GetComponent<UIToggle>().group = 1;
		transform.Find("ScreenArea/Tab 2").GetComponent<UIToggle>().group = 1;
		transform.Find("ScreenArea/Tab 3").GetComponent<UIToggle>().group = 1;

		// 소셜 toggle 설정.
		for (int i = 0; i < (int)SocialType.Max; ++i)
		{
			// Row i is found as "Social{i+1}"; its buttons are its children named "On" and "Off",
			// and only Off starts visible.
			GameObject frame = m_Content[0].Find(string.Format("Social{0}", (i + 1))).gameObject;
            var data = frame.GetComponent<UI_Data>();
            data.m_Int32 = i;

			for (int j = 0; j < (int)ToggleState.Max; ++j)
			{
				m_SocialNetwork[i, j] = m_Content[0].Find(string.Format("Social{0}/{1}", (i + 1), (ToggleState)j)).GetComponent<UIButton>();
                UtilGameObject.SetActive(m_SocialNetwork[i, j], (j == (int)ToggleState.Off));
                m_SocialNetwork[i, j].GetComponent<UIButton>().isEnabled = true;
                m_CouponBtn.GetComponent<UIButton>().isEnabled = true;
			}
		}

		// 언어플
		UIGrid LanguageGrid = m_Content[0].Find("LangSelectDlg/ScrollView/Grid").GetComponent<UIGrid>();
		GameObject LanguageItem = m_Content[0].Find("LangSelectDlg/ScrollView/LanguageItem").gameObject;
		// Walks every SystemLanguage value below Unknown and clones the template item only for
		// supported ones.
		for(SystemLanguage eSystemLanguage = 0; eSystemLanguage < SystemLanguage.Unknown; eSystemLanguage++)
		{
			if(!GameMgr.GameOption.IsSupportLanguage(eSystemLanguage)) continue;

			string sLanguageString = GameMgr.GameOption.GetSupportLanguage(eSystemLanguage);

			GameObject goLanguageItem = GameObject.Instantiate(LanguageItem);
			goLanguageItem.name = ( (int)eSystemLanguage ).ToString();
			goLanguageItem.SetActive(true);
			// Reparenting is followed by resetting local position and scale, so each clone sits at
			// the grid origin at unit scale.
			goLanguageItem.transform.parent = LanguageGrid.transform;
			goLanguageItem.transform.localPosition = Vector3.zero;
			goLanguageItem.transform.localScale = Vector3.one;
			
			UILabel label = goLanguageItem.transform.Find("Label").GetComponent<UILabel>();
			label.text = UIMgr.CheckArabic(sLanguageString);
		}
		// The template is destroyed after cloning so it never appears among the languages.
		if (LanguageItem)
		{
			Destroy(LanguageItem);
		}

		// 그래픽 toggle 설정.
		for (int i = 0; i < 3; ++i)
		{
			m_Resolution[i].GetComponent<UI_Data>().m_Int32 = i;
			m_Resolution[i].GetComponent<UIToggle>().group = 2;
		}
		for (int i = 0; i < 3; ++i)
		{
			m_Quality[i].GetComponent<UI_Data>().m_Int32 = i;
			m_Quality[i].GetComponent<UIToggle>().group = 3;
		}
		// The grid is cleared and refilled with Max_Community frames, ids 1 to 4.
		m_CommunityPool = GridPool<CommunityFrame>.CreateInstance(m_Content[(int)OptionType.Community], "Pool", "CommFrame", "Scroll View/Grid", "Scroll View");
		m_CommunityPool.ClearGrid();
		for (int i = 0; i < Max_Community; ++i)
		{
			CommunityFrame commFrame = m_CommunityPool.GetFrameInstance();
			commFrame.Init(i);
			m_CommunityPool.AddToGrid(commFrame);
		}

		for(int i = 0; i < 3; ++i)
		{
			// Stores each push toggle's index, which Callback_PushClicked and Open read back.
			m_Push[i].GetComponent<UI_Data>().m_Int32 = i;
		}
	}


	/// <summary>
	/// Runs only when the base Open succeeds, then restores every control from the saved options
	/// and auth state.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if(!base.Open(param)) return false;

        // GameTab
        ToggleOption(GameMgr.InGameOption.m_BGM, m_BGM);
        GameMgr.Sound.MuteBGM(!GameMgr.InGameOption.m_BGM);
        ToggleOption(GameMgr.InGameOption.m_EFM, m_EffectSound);
        
        // AccountTab
        CheckLoggedInList();
        
        // GraphicTab
        for (int i = 0; i < 3; ++i)
        {
            // Exactly the toggle whose index equals the saved level is turned on; m_bChangeOption
            // is cleared after this restore.
            UIToggle resolutionToggle = m_Resolution[i].GetComponent<UIToggle>();
            resolutionToggle.Set((ResolutionOptionLevel)GameMgr.InGameOption.m_Resolution == (ResolutionOptionLevel)i, false);
        }
        for (int i = 0; i < 3; ++i)
        {
            UIToggle qualityToggle = m_Quality[i].GetComponent<UIToggle>();
            qualityToggle.Set((QualityOptionLevel)GameMgr.InGameOption.m_Quality == (QualityOptionLevel)i, false);
        }
        
        // 변경사항 초기화
        m_bChangeOption = false;
        // Stale dropdown and notice state from a previous opening is hidden, and the label is set
        // from the saved push type.
        m_PushToggleGroup.SetActive(false);
		m_PushNotice.gameObject.SetActive(false);
		m_PushState.text = GetPushTypeString(GameMgr.InGameOption.m_Push);
        // Guests get no unregister button.
        UtilGameObject.SetActive(m_UnregisterBtn, !GameMgr.Auth.IsGuest());
        
		for(int i =0; i < 3; ++i)
		{
			// Exactly one push toggle, the one whose stored index matches the saved PushType, ends
			// up on.
			if(m_Push[i].GetComponent<UI_Data>().m_Int32 == (int)GameMgr.InGameOption.m_Push)
			{
				m_Push[i].GetComponent<UIToggle>().value = true;
			}
			else
			{
				m_Push[i].GetComponent<UIToggle>().value = false;
			}
		}
		return true;
	}

	/// <summary>
	/// toggleObj[0] is shown when the flag is true and toggleObj[1] when it is false.
	/// </summary>
	private void ToggleOption(bool toggle, GameObject[] toggleObj)
	{
		UtilGameObject.SetActive(toggleObj[(int)ToggleState.On], toggle);
		UtilGameObject.SetActive(toggleObj[(int)ToggleState.Off], !toggle);
	}

	/// <summary>
	/// Acts only under the publisher auth type; under any other type the list is read but no button
	/// changes.
	/// </summary>
	private void CheckLoggedInList()
	{
		List<object> loggedInList = GameMgr.Auth.GetLoggedInList();
		for (int i = 0; i < loggedInList.Count; ++i)
		{
			int socialType = 0;
			if (GameMgr.Auth.ActivatedAuthType == PublisherType.Stove)
			{
				// Each entry must be a boxed long, since unboxing another numeric type with this
				// cast throws; 1 maps to the Publisher row, anything else to -1.
				if((long)loggedInList[i] == 1L)
				{
					socialType = (int)SocialType.Publisher;
				}
				else 
				{
					socialType = -1;
				}
				// A -1 entry resets the row and stops the loop, so later entries are not applied.
				if(!SetLoggedInList(socialType))break;
			}
			
		}
	}
	
	/// <summary>
	/// Returns false for -1 after showing the Off button, otherwise shows the On button of the
	/// given row and returns true.
	/// </summary>
	private bool SetLoggedInList(int socialType)
	{	
		Debug.LogFormat("로그인 된 타입!!! : {0}" , socialType);
		if (socialType == -1)
		{
			for (int i = 0; i < 1; ++i)
			{
				// 두개 모두  disable
				for (int j = 0; j < 2; ++j)
				{
					UtilGameObject.SetActive(m_SocialNetwork[i, j],(j == (int)ToggleState.Off));
				}
			}
			
			return false;
		}
		for (int i = 0; i < (int)ToggleState.Max; ++i)
		{
			UtilGameObject.SetActive(m_SocialNetwork[socialType, i], (i == (int)ToggleState.On));
		}
		return true;
	}
	
	/// <summary>
	/// On and JustDaytime have their own labels; every other value gets the Off label.
	/// </summary>
	private string GetPushTypeString(PushType type)
	{
	    if (type == PushType.On)
	        return UIMgr.GetString("&(UI_GAMEOPTION_BTN_ON)");
	    else if (type == PushType.JustDaytime)
	        return UIMgr.GetString("&(UI_GAMEOPTION_BTN_DAY)");
		return UIMgr.GetString("&(UI_GAMEOPTION_BTN_OFF)");
	}
	#endregion
}
