/*
 * Central UI manager component: it keeps a registry of UI wrappers by name, tracks which screens
 * are open and which are still loading an asset bundle, and routes open, close and back requests
 * through them. Five battle and intro screens open through a coroutine that shows the wait
 * indicator, loads the bundle named by GetAssetName and prepends it to the open arguments; every
 * other screen opens at once. m_ListOpenUI and m_ListLoadUI are the shared state read by
 * CheckBack, IsMainUI, CloseOpenedUI and Destroy. The rest is static helpers: localized string
 * lookup with Arabic right-to-left handling, number, time and color formatting, skill tooltip
 * templating, name validation, and NGUI button, tween and label setup.
 */
using UnityEngine;

using System.Runtime.InteropServices.ComTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Awake fills the unopenable screen set and the forbidden character ranges, so both are empty
/// before it runs.
/// </summary>
public class UIMgr : MonoBehaviour
{

    /// <summary>
    /// Source of the ScreenWidth, ScreenHeight and inverse properties; those getters read its
    /// fields directly, so it must be assigned before any of them is used.
    /// </summary>
    [HideInInspector] public AnchorScript m_AnchorScript = null;
    [HideInInspector] public GameObject m_UIRoot = null;

    // public
    public Dictionary<string, WrapUIBase> _DicUIBase = new Dictionary<string, WrapUIBase>();
    // owner - UIBaseClass.CanOpenUIPlayer
    public HashSet<string> m_UnopenableUIByUser = new HashSet<string>();
    // Arabic text option
    private const string m_StringKey = "@"; // 아랍어 사용시, @로 시작하지 않는 텍스트는 반전시키지 않도록 글자 앞에 붙이기로 정책합의.

    /// <summary>
    /// HUDPosOption builds an array of MAX_HUD_OPTION + 1 entries whose initializer lists exactly
    /// three properties, so this value must stay in step with the number of HUDPosOption
    /// properties.
    /// </summary>
    public const int  MAX_HUD_OPTION = 2;
    // Opened UI List 
    public List<string> m_ListOpenUI = new List<string>();
    /// <summary>
    /// Names whose bundle load is in progress, mapped to the coroutine doing it; Open stores a null
    /// value for a moment before the handle, and a non-empty map makes IsMainUI return false.
    /// </summary>
    public Dictionary<string, Coroutine> m_ListLoadUI = new Dictionary<string, Coroutine>();

    /// <summary>
    /// Owned by this component and cleared in OnDestroy.
    /// </summary>
    [HideInInspector] public MessageMgr m_MessageMgr = new MessageMgr();
    
    /// <summary>
    /// Filled by InitRangeChar in Awake and read through GameMgr.UI by the static CheckValidName,
    /// so only the instance reachable as GameMgr.UI matters for name checks.
    /// </summary>
    [HideInInspector] public List<Range> m_InvalidChar = new List<Range>(); // 입력이 금지된 문자열 범위
    
    public string m_strFailedString = string.Empty;

    /// <summary>
    /// Names added here are skipped by CheckBack when it walks the open list, so the back action
    /// never reaches these screens; Destroy does not clear this set.
    /// </summary>
    private void InitStaticUI()
    {
        // Session Controller(PcOwn) Owner
        m_UnopenableUIByUser.Add("UIMain");      // UIBaseClass.CloseAll -> force main menu
        m_UnopenableUIByUser.Add("UIDev");       // UIWindow.OnCloseUIPlayer -> IsZoomCameraControl
        m_UnopenableUIByUser.Add("UIBattle");    // UIWindow.OnBack -> By pass
        m_UnopenableUIByUser.Add("UIBattleReplay");
        m_UnopenableUIByUser.Add("UIBattleResult");
        m_UnopenableUIByUser.Add("UIWaitIndicator");
        m_UnopenableUIByUser.Add("UITooltip");
        m_UnopenableUIByUser.Add("UIMapEdit");
        
        m_UnopenableUIByUser.Add("UIRaceCreate");
    }


    /// <summary>
    /// Keeps the first wrapper registered under a name; a later Add with the same name is ignored
    /// rather than replacing it, so a wrapper has to be removed (as Destroy does) before another
    /// can take its name.
    /// </summary>
    public void Add(string name, WrapUIBase ui)
    {
        if (!_DicUIBase.ContainsKey(name))
            _DicUIBase.Add(name, ui);
    }

    // Static 관련 
    public WrapUIBase Get(string name)
    {
        // Returns null for a null or empty name and for any name not registered, so callers must
        // check the result.
        if (string.IsNullOrEmpty(name))
			return null;

        if (_DicUIBase.ContainsKey(name))
        {
	        return _DicUIBase[name];
        }

        return null;
    }

    /// <summary>
    /// Does nothing while the connection is disconnecting. The five names below need an asset
    /// bundle and go through the Load coroutine; any other name is looked up and opened
    /// synchronously with the given parameters, and an unknown name is silently ignored.
    /// </summary>
    public void Open(string name, params object[] param)
    {
        if (GameMgr.Connection.IsDisconnecting)
            return;
        
        

        // These names must match the cases in GetAssetName; a name listed here but absent there
        // makes Load exit at once without opening anything.
        if (name == "UIBattleOccupation" || name == "UIBattleVersus" || name == "UIBattleGuildWar" || name == "UIBattleGuildRaid" || name == "UIRaceIntro")
        {
            // A second Open of the same screen cancels the load already running, so only the
            // newest parameters reach the screen.
            if (m_ListLoadUI.ContainsKey(name))
            {
                StopCoroutine(m_ListLoadUI[name]);
                m_ListLoadUI.Remove(name);
            }

            // The entry exists before the load starts, so a load that ends at once can remove it.
            m_ListLoadUI.Add(name, null);
            // StartCoroutine runs Load up to its first yield before returning, so an early exit
            // has already removed the entry by now; the ContainsKey check keeps the handle from
            // being stored for a load that is already over.
            Coroutine loadCo = StartCoroutine(Load(name, param));
            if (m_ListLoadUI.ContainsKey(name))
                m_ListLoadUI[name] = loadCo;
        }
        else
        {
            WrapUIBase ui = Get(name);
            if (ui)
                ui.Open(param);
        }        
        
    }

    /// <summary>
    /// Cancels a pending bundle load for the name before closing the wrapper itself. Load may have
    /// opened the wait indicator and, once stopped, never reaches its own line that closes it, so
    /// it is closed here.
    /// </summary>
    public void Close(string name)
    {
        if (string.IsNullOrEmpty(name))
			return;

        if (m_ListLoadUI.ContainsKey(name))
        {
            StopCoroutine(m_ListLoadUI[name]);
            m_ListLoadUI.Remove(name);
            CloseWaitIndicator();
        }

        WrapUIBase ui = Get(name);
        // The Unity object truth test also treats a destroyed wrapper as absent, not only a null
        // one.
        if (ui)
            ui.Close();

        
    }
    /// <summary>
    /// Appends, so the most recently opened screen is last; a name already present keeps its old
    /// position instead of moving to the end.
    /// </summary>
    public void AddList(string name)
    {
        if (!m_ListOpenUI.Contains(name))
            m_ListOpenUI.Add(name);
    }

    /// <summary>
    /// Removes the first matching entry; a name not in the list leaves it unchanged.
    /// </summary>
    public void RemoveList(string name)
    {
        // 리스트에서는 ListOpenUI로 체크합니다. (Reserved)
        m_ListOpenUI.Remove(name);
    }

    // 전체 UI 닫기
    public void CloseOpenedUI(bool includeStatic = false, bool bTutorialClose = true)
    {
        // Closes every tracked screen from the top of the stack down, then UIMain if includeStatic
        // is set, then empties the list, clears queued messages and by default resets the
        // tutorial. Every name in m_ListOpenUI must still be registered, because the result of Get
        // is used directly.
        if (m_ListOpenUI == null)
            return;

        // Walking from the end keeps the indices valid even if a Close removes its own entry from
        // the list.
        for (int i = m_ListOpenUI.Count - 1; i >= 0; i--)
        {
            Get(m_ListOpenUI[i]).Close();
        }

        // UIMain is closed only on request, whether or not its name is in the open list.
        if (includeStatic == true)
        {
            WrapUIBase main = Get("UIMain");
            if (null != main)
                main.Close();
        }

        // Cleared after the loop so names that a Close left in the list are dropped as well.
        m_ListOpenUI.Clear();

        GameMgr.Message.Clear();
        
        if (bTutorialClose)
            GameMgr.Tutorial.ResetTutorial();
    }

    /// <summary>
    /// Hands the back action to the topmost screen not in m_UnopenableUIByUser and reports true;
    /// returns false when the list is empty or every open screen is in that set. Example: with
    /// [UIMain, X, UIBattle] open, UIBattle is skipped and X receives Callback_Back.
    /// </summary>
    public bool CheckBack()
    {
        // 상위 UI부터 닫는다.
        for (int i = m_ListOpenUI.Count - 1; i >= 0; i--)
        {
            if (true == m_UnopenableUIByUser.Contains(m_ListOpenUI[i]))
                continue;

            WrapUIBase ui = Get(m_ListOpenUI[i]);
            LogMgr.Message(GetType().Name, m_ListOpenUI[i] + " is opened.");
            ui.Callback_Back();
            return true;
        }

        return false;
    }

    // Clear UI (scene destroy)
    public void Destroy(ProcBase.Type type)
    {
        // Pending loads are cancelled for every type, not only for the type being destroyed.
        foreach (var item in m_ListLoadUI)
            StopCoroutine(item.Value);

        m_ListLoadUI.Clear();

        // Keys are collected first and removed afterwards because a Dictionary cannot be changed
        // while it is being enumerated.
        List<string> listKey = new List<string>();
        foreach (KeyValuePair<string, WrapUIBase> i in _DicUIBase)
        {
            if (i.Value.m_ProcType != type)
                continue;

            // DestroyImmediate removes the wrapper at once instead of at the end of the frame, so
            // later code in the same frame no longer finds it.
            DestroyImmediate(i.Value);
            listKey.Add(i.Key);
        }

        for (int i = 0; i < listKey.Count; i++)
        {
            _DicUIBase.Remove(listKey[i]);
        }

        // The open list is emptied completely, including names of wrappers of other types that
        // were kept in the registry.
        m_ListOpenUI.Clear();
    }

    /// <summary>
    /// Maps each bundle-backed screen to its asset name; any other name yields the empty string,
    /// which Load and Unload treat as nothing to do.
    /// </summary>
    private string GetAssetName(string uiName)
    {
        string name = string.Empty;
        switch (uiName)
        {
            case "UIBattleOccupation":
                name = "texture_occupation";
                break;
            case "UIBattleVersus":
                name = "texture_versus";
                break;
            case "UIBattleGuildWar":
                name = "texture_guildwar";
                break;
            case "UIBattleGuildRaid":
                name = "texture_guildraid";
                break;
            case "UIRaceIntro":
                name = "texture_raceintro";
                break;
        }

        return name;
    }
    /// <summary>
    /// Runs Unload as a coroutine on this component, so it stops if this object is disabled or
    /// destroyed.
    /// </summary>
    public void UnloadFromUI(string uiName)
    {
        StartCoroutine(Unload(uiName));
    }

    /// <summary>
    /// A screen that is already open is not reopened, and an unknown asset name or unregistered
    /// wrapper ends the load silently without touching the wait indicator.
    /// </summary>
    public IEnumerator Load(string uiName, params object[] param)
    {        
        string assetName = GetAssetName(uiName);
        if (assetName == string.Empty)
        {
            m_ListLoadUI.Remove(uiName);
            yield break;
        }

        WrapUIBase ui = GameMgr.UI.Get(uiName);
        if(ui == null)
        {
            m_ListLoadUI.Remove(uiName);
            yield break;
        }

        if (ui.IsOpen() == true)
        {
            m_ListLoadUI.Remove(uiName);
            yield break;
        }
        // Shown for the whole bundle load; Close hides it too if the load is cancelled part way.
        GameMgr.UI.OpenWaitIndicator();
        // Asset Load
        string strFileName = GameMgr.Resource.GetPath(assetName);
        AssetBundleProxy proxy = GameMgr.Resource.PreLoadAssetBundleProxy(assetName, strFileName);
        // The proxy enumerator is stepped by hand and each value it yields is passed on, so its
        // inner waits still run through Unity's scheduler; after the loop the last value in
        // Current is read as the bundle.
        IEnumerator retAsset = proxy.CoLoadAssetBundle();
        while (retAsset.MoveNext())
        {
            yield return retAsset.Current;
        }
        GameMgr.UI.CloseWaitIndicator();
        // The bundle goes first and the caller's arguments shift by one, e.g.
        // Open("UIBattleVersus", 7) ends in ui.Open(bundle, 7); the as cast leaves a null first
        // argument if the last yielded value is not an AssetBundle.
        object[] newParam = new object[param.Length + 1];
        newParam[0] = retAsset.Current as AssetBundle;

        for (int i = 0; i < param.Length; i++)
        {
            newParam[i + 1] = param[i];
        }

        ui.Open(newParam);

        // The entry is removed after a full load. Early exits above remove it as well.
        m_ListLoadUI.Remove(uiName);
    }

    /// <summary>
    /// Drops the preloaded bundle proxy for the screen, keyed by the hash of its asset name; the
    /// wait indicator opens and closes in the same step because nothing here yields between them.
    /// </summary>
    public IEnumerator Unload(string uiName)
    {
        string assetName = GetAssetName(uiName);
        if (assetName == string.Empty)
            yield break;

        WrapUIBase ui = GameMgr.UI.Get(uiName);
        if (ui == null)
            yield break;

        GameMgr.UI.OpenWaitIndicator();
        GameMgr.Resource.RemovePreLoadAssetBundleProxy(assetName.GetHashCode());
        GameMgr.UI.CloseWaitIndicator();
    }
    
    //.. Checking Arabic

    public static string CheckArabic(string text)
    {
        // Text with no Arabic-script character comes back unchanged, so Latin or Korean strings
        // pass through as they are.
        return IsRTL(text) ? FixRTL(text) : text;
    }

    /// <summary>
    /// Stops at the first character in the Unicode Arabic block (U+0600–U+06FF) or the Arabic
    /// Presentation Forms-A (U+FB50–U+FDFF) or Forms-B (U+FE70–U+FEFF) blocks; an empty string
    /// gives false.
    /// </summary>
    public static bool IsRTL(string text)
    {
        foreach (char ch in text)
        {
            if ((0x0600 <= ch && ch <= 0x06ff) || (0xfb50 <= ch && ch <= 0xfdff) || (0xfe70 <= ch && ch <= 0xfeff))
            {
                return true; // 아랍어 사용중
            }
        }
        
        return false;
    }

    /// <summary>
    /// Two letters are replaced before shaping, the text then goes through
    /// ArabicSupport.ArabicFixer, and one letter is swapped back afterwards; the order matters
    /// because the last Replace acts on the shaped output.
    /// </summary>
    public static string FixRTL(string text)
    {
        // 이상한 문자 치환
        text = text.Replace('ی', 'ﻱ');
        text = text.Replace('ک', 'ﻙ');

        // 아랍어 fix
        text = ArabicSupport.ArabicFixer.Fix(text, true, false);
        
        // 반전되면서, 한자리 바뀌어서 취급되는 '아'을 원상복귀
        text = text.Replace('ﺃ', 'آ');
        
        return text;
    }

    // Strings
    public static string GetBuiltInString(string key, params object[] parameters)
    {
        // Returns the key itself when the built-in table is not loaded or has no row for it, so an
        // absent entry shows up on screen as its key.
        if (null == GameMgr.TableBuiltInString)
            return key;

        TableBuiltInStringData data = GameMgr.TableBuiltInString.Get(key);
        if (null == data)
            return key;

        // String arguments are passed through CheckArabic in place inside the params array, so a
        // caller that passes its own array sees those entries changed; the formatted result then
        // goes through CheckArabic again as a whole.
        if (null != parameters && 0 < parameters.Length)
        {
            for (int i = 0; i < parameters.Length; i++)
                parameters[i] = parameters[i] is string ? CheckArabic(parameters[i] as string) : parameters[i];

            return CheckArabic(string.Format(data.Local, parameters));
        }
        return CheckArabic(data.Local);
    }

    /// <summary>
    /// Same lookup, fallback and Arabic handling as GetBuiltInString but against the localize
    /// table; the key is passed to the table exactly as given.
    /// </summary>
    public static string GetString(string key, params object[] parameters)
    {
        if (null == GameMgr.TableLocalize)
            return key;

        TableLocalizeData data = GameMgr.TableLocalize.Get(key);
        if (null == data)
            return key;

        if (null != parameters && 0 < parameters.Length)
        {
            for (int i = 0; i < parameters.Length; i++)
                parameters[i] = parameters[i] is string ? CheckArabic(parameters[i] as string) : parameters[i];

            return CheckArabic(string.Format(data.Local, parameters));
        }
        return CheckArabic(data.Local);
    }

    /// <summary>
    /// Returns the stored message without the Arabic handling the other lookups apply, and falls
    /// back to the key like them.
    /// </summary>
    public static string GetStringError(string key)
    {
        if (null == GameMgr.TableStringError)
            return key;

        TableStringErrorData data = GameMgr.TableStringError.Get(key);
        if (null == data)
            return key;

        return data.Message;
    }

    /// <summary>
    /// A key is recognised only by a leading '&amp;'; an empty string gives false because the
    /// length is checked first. UpdateLocalization relies on this to pick which label texts to
    /// translate.
    /// </summary>
    public static bool IsStringTableKey(string key)
    {
        return 0 < key.Length && '&' == key[0];
    }

    // util
    public static string GetTownHallName(RaceType race)
    {
        // Any race other than the three listed yields an empty string.
        switch (race)
        {
            case RaceType.Human:
                return GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTOWNHALL)");
            case RaceType.Elf:
                return GetString("&(OBJTBL_NAME_STRUCTURE_ELFTOWNHALL)");
            case RaceType.Undead:
                return GetString("&(OBJTBL_NAME_STRUCTURE_UNDEADTOWNHALL)");
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// The level is only a format argument of MSGV_COMMON_LV, so how it is written is up to the
    /// localized template.
    /// </summary>
    public static string MakeLv(int lv)
    {
        return GetString("MSGV_COMMON_LV", lv);
    }
    /// <summary>
    /// With bGetString the name is treated as a key and translated first; otherwise it is inserted
    /// as given.
    /// </summary>
    public static string MakeLvName(int lv, string name, bool bGetString = false)
    {
		if (true == bGetString) {
			name = GetString(name);
		}
        return GetString("MSGV_COMMON_LVNAME", lv, name);
    }

    /// <summary>
    /// Arguments reach the template in the order level, name, level color, name color, so its
    /// placeholders {0} to {3} must follow that order.
    /// </summary>
    public static string MakeLvNameColor(int lv, string lvClr, string name, string nameClr, bool bGetString = false)
    {
		if (true == bGetString) {
			name = GetString(name);
		}
        return GetString("MSGV_COMMON_LVNAME_COLOR", lv, name, lvClr, nameClr);
    }

    /// <summary>
    /// Both colors become RRGGBB hex text through ColorToString before delegating.
    /// </summary>
    public static string MakeLvNameColor(int lv, Color32 lvClr, string name, Color32 nameClr, bool bGetString = false)
    {
        return MakeLvNameColor(lv, ColorToString(lvClr), name, ColorToString(nameClr), bGetString);
    }

    /*! 컬러 프로퍼티에 따라서 문자를 바꿔준다. */
    public static string MakeColorString(string str, string strClr, bool bGetString = false)
    {
		if (true == bGetString) {
			str = GetString(str);
		}
        // Produces NGUI color markup; for example "Gold" with "FFD700" becomes "[FFD700]Gold[-]",
        // where [-] ends the color.
        return "[" + strClr + "]" + str + "[-]";
    }

    /*! 컬러 프로퍼티에 따라서 문자를 바꿔준다. */
    public static string MakeColorString(string str, Color32 strClr, bool bGetString = false)
    {
        return MakeColorString(str, ColorToString(strClr), bGetString);
    }

    public static string MakeFraction(string numerator, string denominator)
    {
        return GetString("MSGV_COMMON_NUMBER_SEPARATED", numerator, denominator);
    }
    /// <summary>
    /// Both numbers get group separators first, e.g. 1234 and 5000 become "1,234" and "5,000" under
    /// an en-US culture before the template joins them.
    /// </summary>
    public static string MakeFraction(long numerator, long denominator)
    {
        return GetString("MSGV_COMMON_NUMBER_SEPARATED", MakeCommaNum(numerator), MakeCommaNum(denominator));
    }
    public static string MakeFraction(ulong numerator, ulong denominator)
    {
        return GetString("MSGV_COMMON_NUMBER_SEPARATED", MakeCommaNum(numerator), MakeCommaNum(denominator));
    }

    public static string MakeAddStat(ulong original, ulong _add)
    {
        return MakeAddStat(original, _add, Color.white);
    }

    /// <summary>
    /// Color converts implicitly to Color32 for ColorToString, so Color.white gives "FFFFFF".
    /// </summary>
    public static string MakeAddStat(ulong original, ulong _add, Color color)
    {
		return GetString ("MSGV_COMMON_ADD", MakeCommaNum(original), MakeCommaNum(_add), ColorToString(color));
    }

    /// <summary>
    /// Each channel becomes two uppercase hex digits: (255,128,0,64) gives "FF8000", with
    /// includeAlpha "FF800040", and with ARGB as well "40FF8000"; ARGB has no effect without
    /// includeAlpha.
    /// </summary>
    public static string ColorToString(Color32 color, bool includeAlpha = false, bool ARGB = false)
    {
        if (includeAlpha == true)
            return string.Format((ARGB == false) ? "{0}{1}{2}{3}" : "{3}{0}{1}{2}", color.r.ToString("X2"), color.g.ToString("X2"), color.b.ToString("X2"), color.a.ToString("X2"));
        else
            return string.Format("{0}{1}{2}", color.r.ToString("X2"), color.g.ToString("X2"), color.b.ToString("X2"));
    }

    /// <summary>
    /// Measures how long ago the given time was, in UTC. A future time gives a negative span; no
    /// branch of the TimeSpan overload matches it, so a single negative unit is printed.
    /// </summary>
    public static string MakeTimeString(FILETIME fileTime, int cutIndex = 2, bool bCutMin = false, bool skipZero = false)
    {
        DateTime date = TimeUtil.FileTimeToDateTimeUtc(fileTime);
        System.TimeSpan subTime = DateTime.UtcNow - date;

        return MakeTimeString(subTime, cutIndex, bCutMin, skipZero);
    }

    /// <summary>
    /// Limits cutIndex by the largest nonzero unit: from days up to four units, from hours up to
    /// three, from minutes up to two (one with bCutMin), and seconds alone otherwise. Example: 1
    /// day 3 hours 5 minutes with cutIndex 2 prints the day and hour parts only.
    /// </summary>
    public static string MakeTimeString(System.TimeSpan time, int cutIndex = 2, bool bCutMin = false, bool skipZero = false)
    {
        if (0 < time.Days)
            cutIndex = Mathf.Clamp(cutIndex, 1, 4);
        else if (0 < time.Hours)
            cutIndex = Mathf.Clamp(cutIndex, 1, 3);
        else if (0 < time.Minutes)
            cutIndex = Mathf.Clamp(cutIndex, 1, bCutMin ? 1 : 2);
        else
            cutIndex = 1;

        return MakeTimeString(new int[] { time.Days, time.Hours, time.Minutes, time.Seconds }, cutIndex, skipZero);
    }

    /// <summary>
    /// The TimeSpan constructor normalises the seconds, e.g. 3700 becomes 1 hour 1 minute 40
    /// seconds, which with the default cutIndex 2 prints the hour and minute parts.
    /// </summary>
    public static string MakeTimeString(int sec, int cutIndex = 2, bool bCutMin = false, bool skipZero = false)
    {
        return MakeTimeString(new System.TimeSpan(0, 0, 0, sec), cutIndex, bCutMin, skipZero);
    }

    /// <summary>
    /// times holds days, hours, minutes and seconds in that order, and the slot index doubles as
    /// the GlobalType.TimeExpression value used to build unit keys.
    /// </summary>
    public static string MakeTimeString(int[] times, int cutIndex, bool skipZero = false)
    {
        string time = string.Empty;

        // Skips leading zero units; the loop stops one short of the end so at least the seconds
        // slot is printed, e.g. all zeros print "0" with the plural seconds unit.
        int i = 0;
        for (; i < times.Length - 1; i++)
        {
            if (times[i] != 0)
                break;
        }

        int cutCounter = 0;
        for (int j = i; j < times.Length; j++)
        {
            // cutCounter counts every slot from the first nonzero one, including zero slots
            // dropped by skipZero. Example: {0,2,0,30} with cutIndex 2 and skipZero prints the
            // hours, skips the zero minutes, and then stops before the seconds.
            if (++cutCounter > cutIndex)
                break;

            if (skipZero && times[j] == 0)
                continue;

            // The unit key is "&(Common_" plus the enum name for this slot, with "s" added unless
            // the value is exactly 1, so 1 uses the singular entry and 0 or 2 the plural one.
            string unit = GetString(string.Format("&(Common_{0})", times[j] == 1 ? ((GlobalType.TimeExpression)j).ToString() : ((GlobalType.TimeExpression)j).ToString() + "s"));
            if (string.IsNullOrEmpty(time))
                time = string.Format("{0}{1}", times[j], unit);
            else
                time = string.Format("{0} {1}{2}", time, times[j].ToString(), unit);
        }

        return time;
    }

    /// <summary>
    /// Reads a Windows file time as UTC, clamps a future time to zero so no negative text appears,
    /// and wraps the elapsed text in MSG_COMMON_TIMEEND.
    /// </summary>
    public static string SetLogTime(long time)
    {
        System.DateTime cDay = System.DateTime.FromFileTimeUtc(time);

        System.TimeSpan cSubTime = System.DateTime.UtcNow - cDay;

        string strDate = MakeTimeString(cSubTime.TotalSeconds < 0 ? System.TimeSpan.Zero : cSubTime);

        return GetString("MSG_COMMON_TIMEEND", strDate);
    }

    /// <summary>
    /// Shows only the largest nonzero unit of the time since logout: 3 hours 20 minutes gives "3"
    /// followed by the text for "&amp;(Common_Hours)", while exactly 1 day uses the singular
    /// "&amp;(Common_Day)" key.
    /// </summary>
    public static string DisplayLogoutTime(long logoutTime)
    {
        System.DateTime cDay = System.DateTime.FromFileTimeUtc((long)logoutTime);

        System.TimeSpan cSubTime = System.DateTime.UtcNow - cDay;

        int iRes = 0;
        // Default for less than a second: iRes stays 0, so the plural seconds key is chosen and
        // the result starts with "0".
        string res = string.Format("&(Common_Second{0}", iRes == 1 ? ")" : "s)");

        if (cSubTime.Days > 0)
        {
            iRes = cSubTime.Days;
            res = string.Format("&(Common_Day{0}", iRes == 1 ? ")" : "s)");
        }
        else if (cSubTime.Hours > 0)
        {
            iRes = cSubTime.Hours;
            res = string.Format("&(Common_Hour{0}", iRes == 1 ? ")" : "s)");
        }
        else if (cSubTime.Minutes > 0)
        {
            iRes = cSubTime.Minutes;
            res = string.Format("&(Common_Minute{0}", iRes == 1 ? ")" : "s)");
        }
        else if (cSubTime.Seconds > 0)
        {
            iRes = cSubTime.Seconds;
            res = string.Format("&(Common_Second{0}", iRes == 1 ? ")" : "s)");
        }
        res = iRes.ToString() + UIMgr.GetString(res);

        return res;
    }

    /// <summary>
    /// Needs one label per StatLabelType entry before Max, indexed by that enum; a null or shorter
    /// array leaves every label unchanged. DPS is Atk * AS * 60, e.g. Atk 10 and AS 0.5 show as
    /// "300".
    /// </summary>
    public static void MakeStatString(TableObjectLvStatData kTbl, UILabel[] aStatLabels)
    {
        if (null == aStatLabels || aStatLabels.Length < (int)StatLabelType.Max)
            return;

        aStatLabels[(int)StatLabelType.HP].text = MakeCommaNum(kTbl.HP);
        // 초당 데미지
        aStatLabels[(int)StatLabelType.DPS].text = MakeCommaNum(kTbl.Atk * kTbl.AS * 60);       // float
        aStatLabels[(int)StatLabelType.DEF].text = kTbl.Def.ToString();
        aStatLabels[(int)StatLabelType.AS].text = kTbl.AS.ToString();
        aStatLabels[(int)StatLabelType.MoveSpeed].text = kTbl.Speed.ToString();
        aStatLabels[(int)StatLabelType.Range].text = kTbl.MaxRange.ToString();
    }

    /// <summary>
    /// Adds one localized line per stat greater than zero, in the fixed order HP, MP, ATK, SATK,
    /// DEF, AS, min range, max range, speed; e.g. HP 500 and Def 20 with all else zero give two
    /// lines joined by "\n", and all zero gives an empty string.
    /// </summary>
    public static string MakeStatString(TableObjectLvStatData kTbl)
    {
        string stat = string.Empty;

        if (kTbl.HP > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_HP", kTbl.HP));
        if (kTbl.MP > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_MP", kTbl.MP));
        if (kTbl.Atk > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_ATK", kTbl.Atk));
        if (kTbl.SAtk > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_SATK", kTbl.SAtk));
        if (kTbl.Def > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_DEF", kTbl.Def));
        if (kTbl.AS > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_AS", kTbl.AS));
        if (kTbl.MinRange > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_MINRANGE", kTbl.MinRange));
        if (kTbl.MaxRange > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_MAXRANGE", kTbl.MaxRange));
        if (kTbl.Speed > 0)
            UIMgr.AttachNewLine(ref stat, UIMgr.GetString("MSGV_STAT_TOOLTIP_SPEED", kTbl.Speed));

        return stat;
    }
	
    /// <summary>
    /// The N0 format uses the current culture's group separator and no decimals, e.g. 1234567
    /// becomes "1,234,567" under en-US.
    /// </summary>
    public static string MakeCommaNum(ulong number)
    {
          return number.ToString ("N0");
    }

    public static string MakeCommaNum(uint number)
    {
          return number.ToString ("N0");
    }

    public static string MakeCommaNum(ushort number)
    {
          return number.ToString ("N0");
    }

    public static string MakeCommaNum(byte number)
    {
          return number.ToString ("N0");
    }

	public static string MakeCommaNum(long number)
	{
		  return number.ToString ("N0");
	}

	public static string MakeCommaNum(int number)
	{
		  return number.ToString ("N0");
	}

	public static string MakeCommaNum(short number)
	{
		  return number.ToString ("N0");
	}

    /// <summary>
    /// Floating values go through the rounding overload with zero decimals, so they print rounded
    /// to whole numbers.
    /// </summary>
    public static string MakeCommaNum(double number)
    {
        return MakeCommaNum(number, 0);
    }

    public static string MakeCommaNum(float number)
    {
        return MakeCommaNum(number, 0);
    }

    /// <summary>
    /// Decimal places are the smaller of round and the length of the fraction's text, which
    /// includes the leading "0.": 1234.5 with round 2 gives "0.5", length 3, so N2 and "1,234.50".
    /// A whole or negative number has an empty fraction text and prints with N0, rounded.
    /// </summary>
    public static string MakeCommaNum(double number, byte round)
    {
        double integral  = System.Math.Truncate(number);
        double fractionary = number - integral;
        string strFractionary = (fractionary > 0f) ? fractionary.ToString() : string.Empty;

        return number.ToString(string.Format("N{0}", (strFractionary.Length > round ? round : strFractionary.Length)));
    }

    /// <summary>
    /// Same rule for float, except the fraction is tested with Mathf.Approximately, so a negative
    /// fraction still counts and a fraction close enough to zero is treated as whole.
    /// </summary>
    public static string MakeCommaNum(float number, byte round)
    {
        float integral = (float)System.Math.Truncate(number);
        float fractionary = number - integral;
        string strFractionary = Mathf.Approximately(fractionary, 0f) ? string.Empty : fractionary.ToString();

        return number.ToString(string.Format("N{0}", (strFractionary.Length > round ? round : strFractionary.Length)));
    }

    /// <summary>
    /// The first piece is stored without a delimiter, so the result never starts with a newline.
    /// </summary>
    private static void AttachNewLine(ref string strBuf, string strAttach, string delimiter = "\n")
    {
        if (strBuf.Length == 0)
            strBuf = string.Format("{0}", strAttach);
        else
            strBuf = string.Format("{0}{1}{2}", strBuf, delimiter, strAttach);
    }

    /// <summary>
    /// Uses the default cutIndex 2, e.g. 3725.4 seconds prints the hour and minute parts.
    /// </summary>
    public static string SecToTimeText(double seconds)
    {
        return MakeTimeString(System.TimeSpan.FromSeconds(seconds));
    }

    /// <summary>
    /// bCutMin makes any span under an hour print minutes only, e.g. 5.5 minutes prints just the
    /// minute part rather than minutes and seconds.
    /// </summary>
    public static string MinToTimeText(double minutes)
    {
        return MakeTimeString(System.TimeSpan.FromMinutes(minutes), 2, true);
    }

    /// <summary>
    /// The key is built from the upper-cased enum name, so renaming a MoneyType member changes
    /// which table entry is looked up.
    /// </summary>
    public static string GetMoneyString(MoneyType eType)
    {
        string key = string.Format("&(UI_MONEYNAME_{0})", eType.ToString().ToUpper());
        return GetString(key);
    }

    public static string GetRaceString(RaceType eType)
    {
        // E.g. RaceType.Elf gives the key "&(COMMON_RACE_ELF)".
        string strKey = string.Format("&(COMMON_RACE_{0})", eType.ToString().ToUpper());
        return GetString(strKey);
    }

    public static string GetRaceHistoryString(RaceType eType)
    {
        string strKey = string.Format("MSG_RACECREATE_HISTORY_{0}", eType.ToString().ToUpper());
        return GetString(strKey);
    }

    public static string GetRaceFeatureString(RaceType eType)
    {
        string strKey = string.Format("MSG_RACECREATE_FEATURE_{0}", eType.ToString().ToUpper());
        return GetString(strKey);
    }

    public static string GetStatTitleString(IconStatKind eType)
    {
        // None has no title and returns empty without a table lookup.
        if (IconStatKind.None == eType)
            return string.Empty;

        string strKey = string.Format("&(UI_STAT_{0})", eType.ToString().ToUpper());
        return GetString(strKey);
    }

    public static string GetMoveSpeedString(int nStat)
    {
        // Upper bounds are inclusive: up to 300 is slow, 301 to 450 medium, above 450 fast.
        if (nStat <= 300)
            return GetString("&(UI_STAT_SLOWSPEED)");
        else if (300 < nStat && nStat <= 450)
            return GetString("&(UI_STAT_MEDIUMSPEED)");

        return GetString("&(UI_STAT_FASTSPEED)");
    }

    public static string GetRangeString(int nStat)
    {
        // Up to 300 is short, 301 to 800 medium, above 800 long.
        if (nStat <= 300)
            return GetString("&(UI_STAT_SHORTRANGE)");
        else if (300 < nStat && nStat <= 800)
            return GetString("&(UI_STAT_MEDIUMRANGE)");

        return GetString("&(UI_STAT_LONGRANGE)");
    }
    
    public static string GetAttackTypeString(byte bMoveAttackType)
    {
        // Position 3 is tested before position 2, so a value with both set reads as multi; with
        // neither set the result is ground.
        if(BitMask.IsCheck(bMoveAttackType, 3))
            return GetString("&(UI_STAT_ATTACK_MULTI)");
        else if(BitMask.IsCheck(bMoveAttackType, 2))
            return GetString("&(UI_STAT_ATTACK_SKY)");
        
        return GetString("&(UI_STAT_ATTACK_GROUND)");
    }
    
    /// <summary>
    /// Fills placeholders in the localized template from each skill value entry: entry 0 uses plain
    /// names like {Range}, entry 1 uses {Range2}, entry 2 {Range3}, and so on. A field equal to
    /// zero is not substituted, so its placeholder stays in the text.
    /// </summary>
    public static string GetSkillTooltipString(List<TableSkillValueData> kSkillValueDataList, string key, string local = "") 
    {
        string strLocal = UIMgr.GetString(key);
        for (int i = 0; i < kSkillValueDataList.Count; i++) 
        {
            TableSkillValueData kData = kSkillValueDataList[i];
            // Because the closing brace is part of the search text, replacing {Range} for the
            // first entry leaves {Range2} untouched.
            string strNum = (i > 0) ? (i + 1).ToString() : string.Empty;
    
            // "사거리",
            if (0 != kData.Range)
                strLocal = strLocal.Replace("{Range" + strNum + "}", kData.Range.ToString());
            // "공격 범위",
            if (0 != kData.HitRange)
                strLocal = strLocal.Replace("{HitRange" + strNum + "}", kData.HitRange.ToString());
            // "능력치 증감 수치",
            if (0 != kData.Value)
                strLocal = strLocal.Replace("{Value" + strNum + "}", kData.Value.ToString());
    
            // "지속 시간",
            if (0 != kData.AffectTime)
                strLocal = strLocal.Replace("{AffectTime" + strNum + "}", kData.AffectTime.ToString());
    
            // "영향을 주는 시설, 유니트 수",
            if (0 != kData.AffectCount)
                strLocal = strLocal.Replace("{AffectCount" + strNum + "}", kData.AffectCount.ToString());
    
            // "확률",
            if (0 != kData.HitRate)
                strLocal = strLocal.Replace("{HitRate" + strNum + "}", kData.HitRate.ToString());
    
            // "소환 가능 최대 수",
            if (0 != kData.MaxCount)
                strLocal = strLocal.Replace("{MaxCount" + strNum + "}", kData.MaxCount.ToString());
    
            if (0 != kData.KindValue)
                strLocal = strLocal.Replace("{KindValue" + strNum + "}", kData.KindValue.ToString());
        }
    
        return strLocal;
    }
    
    /// <summary>
    /// Works like GetSkillTooltipString but also inserts the next level's increase.
    /// kNextSkillValueDataList is indexed in step with the current list, so it must have at least
    /// as many entries. Only a positive increase is shown; a decrease or no change adds nothing.
    /// </summary>
    public static string GetUpgradeSkillTooltipString(List<TableSkillValueData> kSkillValueDataList, List<TableSkillValueData> kNextSkillValueDataList, string key, string local = "")
    {
        string strLocal = UIMgr.GetString(key);
        for (int i = 0; i < kSkillValueDataList.Count; i++)
        {
            TableSkillValueData kData = kSkillValueDataList[i];
            TableSkillValueData kNextData = kNextSkillValueDataList[i];
            string strNum = (i > 0) ? (i + 1).ToString() : string.Empty;
    
           // "사거리",
            if (0 != kData.Range)
            {
                int startIdx = strLocal.IndexOf("{Range" + strNum + "}");
                // The placeholder has to be found after position 0; one at the very start of the
                // template is left unreplaced.
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{Range" + strNum + "}", kData.Range.ToString());
                    // Values are converted to decimal before subtracting, so the difference is
                    // printed without float rounding noise.
                    decimal dAmount = (decimal)kNextData.Range - (decimal)kData.Range;
                    if (dAmount > 0)
                    {
                        // The increase text goes right before the first '[' after the
                        // placeholder's old position, e.g. "Range {Range}[-]" with 300 and a next
                        // value of 350 becomes "Range 300", then the MSG_TOOLTIP_ADDVALUE text for
                        // 50, then "[-]".
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", dAmount) + str2;
                    }
                }
            }
    
           // "공격 범위"
            if (0 != kData.HitRange)
            {
                int startIdx = strLocal.IndexOf("{HitRange" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{HitRange" + strNum + "}", kData.HitRange.ToString());
                    decimal dAmount = (decimal)kNextData.HitRange - (decimal)kData.HitRange;
                    if (dAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", dAmount) + str2;
                    }
                }
            }
           // "능력치 증감 수치",
            if (0 != kData.Value)
            {
                int startIdx = strLocal.IndexOf("{Value" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{Value" + strNum + "}", kData.Value.ToString());
                    decimal dAmount = (decimal)kNextData.Value - (decimal)kData.Value;
                    if (dAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", dAmount) + str2;
                    }
                }
            }
    
           // "지속 시간",
            if (0 != kData.AffectTime)
            {
                int startIdx = strLocal.IndexOf("{AffectTime" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{AffectTime" + strNum + "}", kData.AffectTime.ToString());
                    decimal dAmount = (decimal)kNextData.AffectTime - (decimal)kData.AffectTime;
                    if (dAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", dAmount) + str2;
                    }
                }
            }
    
           // "영향을 주는 시설, 유니트 수",
            if (0 != kData.AffectCount)
            {
                int startIdx = strLocal.IndexOf("{AffectCount" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{AffectCount" + strNum + "}", kData.AffectCount.ToString());
                    // AffectCount, HitRate and MaxCount differences are taken as float rather than
                    // decimal, so their increase follows float formatting.
                    float fAmount = kNextData.AffectCount - kData.AffectCount;
                    if (fAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", fAmount) + str2;
                    }
                }
            }
    
           // "확률",
            if (0 != kData.HitRate)
            {
                int startIdx = strLocal.IndexOf("{HitRate" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{HitRate" + strNum + "}", kData.HitRate.ToString());
                    float fAmount = kNextData.HitRate - kData.HitRate;
                    if (fAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", fAmount) + str2;
                    }
                }
            }
    
           // "소환 가능 최대 수",
            if (0 != kData.MaxCount)
            {
                int startIdx = strLocal.IndexOf("{MaxCount" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{MaxCount" + strNum + "}", kData.MaxCount.ToString());
                    float fAmount = kNextData.MaxCount - kData.MaxCount;
                    if (fAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", fAmount) + str2;
                    }
                }
            }
    
           // KindValue
            if (0 != kData.KindValue)
            {
                int startIdx = strLocal.IndexOf("{KindValue" + strNum + "}");
                if (startIdx > 0)
                {
                    strLocal = strLocal.Replace("{KindValue" + strNum + "}", kData.KindValue.ToString());
                    decimal dAmount = (decimal)kNextData.KindValue - (decimal)kData.KindValue;
                    if (dAmount > 0)
                    {
                        int endidx = strLocal.IndexOf("[", startIdx);
                        string str1 = strLocal.Substring(0, endidx);
                        string str2 = strLocal.Substring(endidx, strLocal.Length - endidx);
                        strLocal = str1 + UIMgr.GetString("MSG_TOOLTIP_ADDVALUE", dAmount) + str2;
                    }
                }
            }
        }
    
        return strLocal;
    }
    
    /// <summary>
    /// Adds statValue times the accumulated percentage to addValue instead of overwriting it, so
    /// several calls sum their bonuses; the result reports whether the running total is positive,
    /// not whether this call added anything. Example: statValue 200 with a percentage of 0.1 adds
    /// 20.
    /// </summary>
    public static bool GetGlobalBuffValue(GlobalBuffType type, GlobalBuffOffenceKind kind, float statValue, ref float addValue)
    {
        // 글로벌 버프
        float fAddPercentage = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(type, (byte)kind);        // 퍼센트 정수
        float add = statValue;
        addValue +=  add * fAddPercentage;

        if (addValue > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Same accumulation and result rule as GetGlobalBuffValue, using the guild buff totals.
    /// </summary>
    public static bool GetGuildBuffValue(GuildbuffType type, float statValue, ref float addValue, bool isDamage = false)
    {
        // 글로벌 버프
        float fAddPercentage = GameMgr.PcOwn.m_GuildBuff.GetAccumulatedPercent(type);        // 퍼센트 정수
        float add = statValue;
        addValue +=  add * fAddPercentage;

        if (addValue > 0)
            return true;
        return false;
    }

    /// <summary>
    /// At most two decimals, fewer when the fraction's text is shorter, by MakeCommaNum's rule.
    /// </summary>
    public static string GetDPSString(float fDPS)
    {
        return MakeCommaNum(fDPS, (byte)2);
    }
    
    public static string GetStatString(float fValue)
    {
        return MakeCommaNum(fValue, (byte)2);
    }
    
    /// <summary>
    /// Clones the slot template under kParent with reset local position and scale, fills value,
    /// icon, title and optional bonus, then activates it. The template needs "Icon", "Text" and
    /// "Add" children, and "Add" needs a "+" child when a bonus is shown.
    /// </summary>
    public static void AddStatSlot(GameObject kStatSlot, IconStatKind eKind, Transform kParent, string strValue, string strAddValue = "", bool bPercent = false, bool bUpgrade = false)
    {
        // 업그레이드 수치가 0이면 1레벨이므로 창에 표시하지 않도록 함.
        if (bUpgrade)
        {
            // Only the exact string "0" is skipped, and only with bUpgrade; no clone is created in
            // that case.
            if (strAddValue == "0")
                return;
        }
    
        var kObject = GameObject.Instantiate(kStatSlot) as GameObject;
    
        kObject.name = "Stat";
        kObject.transform.parent = kParent;
        kObject.transform.localPosition = Vector3.zero;
        kObject.transform.localScale = Vector3.one;
    
        // Second-based kinds get the seconds suffix and ignore bPercent; TrainingTime is in this
        // list but not in the matching list for the bonus value below.
        if (IconStatKind.AffectTime == eKind ||
            IconStatKind.ParalysisTime == eKind ||
            IconStatKind.AS == eKind ||
            IconStatKind.FindTime == eKind || 
            IconStatKind.TrainingTime == eKind )
        {
            // 초 단위 수치는 '초' 글자를 붙인다.
            strValue = strValue + GetString("&(Common_Second)");
        }
        else if (bPercent)
        {
            strValue = GetString("MSGV_COMMON_RATIO", strValue);
        }
    
        UILabel valueLabel = kObject.GetComponent<UILabel>();
        valueLabel.text = strValue;
    
        UISprite iconSprite = kObject.transform.Find("Icon").GetComponent<UISprite>();

        // TrainingGold borrows the gold resource icon instead of a stat icon.
        if (eKind == IconStatKind.TrainingGold)
            GameMgr.Icon.SetIcon(iconSprite, IconResourceKind.Gold);
        else
            GameMgr.Icon.SetIcon(iconSprite, eKind);

        UILabel textLabel = kObject.transform.Find("Text").GetComponent<UILabel>();
        textLabel.text = GetStatTitleString(eKind);
    
    
        // An empty strAddValue hides the Add child; otherwise the bonus is shown in the positive
        // label color.
        if (strAddValue.Length > 0)
        {
            if (IconStatKind.AffectTime == eKind ||
                IconStatKind.ParalysisTime == eKind ||
                IconStatKind.AS == eKind ||
                IconStatKind.FindTime == eKind)
            {
                // 초 단위 수치는 '초' 글자를 붙인다.
                strAddValue = strAddValue + GetString("&(Common_Second)");
            }
            else if (bPercent)
            {
                strAddValue = GetString("MSGV_COMMON_RATIO", strAddValue);
            }
    
            // Until Globalbuff Update
            UILabel addLabel = kObject.transform.Find("Add").GetComponent<UILabel>();
            if (null != addLabel)
            {
                addLabel.gameObject.SetActive(true);
                addLabel.color = GlobalValue.LABEL_POSITIVE;
                addLabel.text = strAddValue;
    
                UILabel plusLabel = addLabel.transform.Find("+").GetComponent<UILabel>();
                if (plusLabel)
                    plusLabel.color = GlobalValue.LABEL_POSITIVE;
            }
        }
        else
        {
            kObject.transform.Find("Add").gameObject.SetActive(false);
        }
        kObject.SetActive(true);
    }

    /*! 길드 명칭, 캐즉터 이름 제한 검사 */
    public static bool CheckValidName(GlobalType.NameType nameType, string name)
    {
        // Checks in order: empty, forbidden characters, length, banned substrings, banned exact
        // words, and shows one message box for the first failure before returning false. An empty
        // name returns false with no message.
        bool result = false;

        if (0 == name.Length)
            return result;

        string title = GetString(GlobalType.NameType.Player == nameType ? "&(UI_MAIL_TITLE_CHAGEPCNAME)" : "&(UI_GUILD_CHAGENAME)");

        int minSize = 0;
        int maxSize = 0;
        // Players need 2 to 12 characters and guilds 1 to 12 after the Max below; any other
        // NameType keeps maxSize 0, so every non-empty name of that type fails as too long.
        if (GlobalType.NameType.Player == nameType)
        {
            minSize = 2;
            maxSize = 12;
        }
        else if (GlobalType.NameType.Guild == nameType)
        {
            maxSize = 12;
        }
        minSize = Mathf.Max(1, minSize);

        // 입력이 금지된 문자 여부를 검사.
        for (int i = 0; i < name.Length; ++i)
        {
            for (int j = 0; j < GameMgr.UI.m_InvalidChar.Count; ++j)
            {
                int codePoint = name[i];
                // Each character is tested against every range in m_InvalidChar; on the first hit
                // the message names the character only if the default font has a glyph for it,
                // otherwise a generic message is shown.
                if (GameMgr.UI.m_InvalidChar[j].IsUnion((float)codePoint))
                {
                    if (true == GameMgr.Resource.m_FontDefault.HasCharacter(name[i]))
                    {
                        MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_MAIL_CHANGENAME_STRINGBAN", name[i]), null);
                        GameMgr.Message.MessageBoxUI(param);
                    }
                    else
                    {
                        MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_ACCOUNT_MSG_INCLUDESPACE"), null);
                        GameMgr.Message.MessageBoxUI(param);
                    }

                    return result;
                }
            }
        }

        // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
        // counts as two.
        if (name.Length < minSize)
        {
            MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_RACECREATE_CREATENAME_SHORT", minSize), null);
            GameMgr.Message.MessageBoxUI(param);
            return result;
        }
        else if (maxSize < name.Length)
        {
            MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_RACECREATE_CREATENAME_LONG", maxSize), null);
            GameMgr.Message.MessageBoxUI(param);
            return result;
        }

        // The name is lowercased once for both ban checks, and the player-name ban list is used
        // whatever nameType is.
        string lower = name.ToLower();

        List<string> includingWords = new List<string>();
        List<string> sameWords = new List<string>();
        GetBenWords(StringBan.PlayerName, out includingWords, out sameWords);

        for (int i = 0; i < includingWords.Count; ++i)
        {
            // Any banned word contained anywhere in the name fails, e.g. a banned "abc" rejects
            // "xabcx"; the second loop rejects only a full match.
            if (-1 != lower.IndexOf(includingWords[i]))
            {
                MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_MAIL_CHANGENAME_STRINGBAN", includingWords[i]), null);
                GameMgr.Message.MessageBoxUI(param);
                return result;
            }
        }

        for (int i = 0; i < sameWords.Count; ++i)
        {
            if (lower == sameWords[i])
            {
                MessageBox.Param param = new MessageBox.Param(title, UIMgr.GetString("MSG_MAIL_CHANGENAME_STRINGBAN", sameWords[i]), null);
                GameMgr.Message.MessageBoxUI(param);
                return result;
            }
        }

        result = true;

        return result;
    }

    /// <summary>
    /// Collects banned words from every table row whose Type flag for the given StringBan is set;
    /// CheckType flag 2 puts the word in the substring list and flag 1 in the exact-match list, and
    /// a row with both lands in both.
    /// </summary>
    public static void GetBenWords(StringBan type, out List<string> includingWords, out List<string> sameWords)
    {
        includingWords = new List<string>();
        sameWords = new List<string>();

        var enumerator = GameMgr.TableStringBan.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableStringBanData data = enumerator.Current.Value;

            if (false == data.Type.Get((int)type))
                continue;

            if (true == data.CheckType.Get(2))
                includingWords.Add(data.BanWord);

            if (true == data.CheckType.Get(1))
                sameWords.Add(data.BanWord);
        }
    }

    // get;
    public float ScreenWidth { get { return m_AnchorScript.m_fScreenWidth; } }
    public float ScreenHeight { get { return m_AnchorScript.m_fScreenHeight; } }
    public float ScreenWidthInverse { get { return m_AnchorScript.m_fScreenWidthInverse; } }
    public float ScreenHeightInverse { get { return m_AnchorScript.m_fScreenHeightInverse; } }

    /// <summary>
    /// Set only by InitHUDPos from the game settings, so they read 0 until it runs.
    /// </summary>
    public float HUDPosOption1 { get; private set; }
    public float HUDPosOption2 { get; private set; }
    public float HUDPosOption3 { get; private set; }
    public float[] HUDPosOption
    {
        get
        {
            // A new array is built on every read, so writing into it does not change the stored
            // options.
            return new float[MAX_HUD_OPTION + 1] { HUDPosOption1, HUDPosOption2, HUDPosOption3 };
        }
    }

    /// <summary>
    /// Runs before any component's Start, so the unopenable set and invalid ranges are ready for
    /// later calls.
    /// </summary>
    void Awake()
    {
        InitStaticUI();
        
        InitRangeChar();
    }

    void Update()
    {

    }

    /// <summary>
    /// Clears the message manager this component owns.
    /// </summary>
    void OnDestroy()
    {
        m_MessageMgr.Clear();
    }

    //.. UI Effect

    #region UI Resolution Option

    public IEnumerator ResetUIResolution()
    {
        // waitforend - until UISerivce load
        yield return null;

        // After one frame, polls once per frame until an object named "UI Root" exists, then
        // resets the anchor on its "Manager" child; without such a child nothing more happens.
        GameObject root = null;
        while (null == root)
        {
            root = GameObject.Find("UI Root");
            yield return null;
        }

        Transform manager = root.transform.Find("Manager");
        if (null != manager)
        {
            AnchorScript anchorScript = manager.GetComponent<AnchorScript>();
            anchorScript.ResetAnchor();
        }
    }

    public void InitHUDPos()
    {
        // Must run before HUDPosOption is read for the saved settings to show up.
        HUDPosOption1 = GameMgr.GameSetting.HUDOptionPos1;
        HUDPosOption2 = GameMgr.GameSetting.HUDOptionPos2;
        HUDPosOption3 = GameMgr.GameSetting.HUDOptionPos3;
    }
    #endregion

    private void InitRangeChar()
    {
        // Code points 0x00 to 0x20 and 0x7F, the ASCII control characters, space and DEL, are the
        // ranges CheckValidName tests names against.
        m_InvalidChar.Add(new Range(0x0000, 0x0020));
        m_InvalidChar.Add(new Range(0x007F, 0x007F));
    }

    public void SetHUDSubFrame(ref GameObject kDest, GameObject kParent, string strFrameName, bool bActive)
    {
        // Find takes a child name or slash-separated path under kParent, and the frame must exist
        // there.
        kDest = kParent.transform.Find(strFrameName).gameObject;
        kDest.SetActive(bActive);
    }

    public void OpenWaitIndicator(WaitIndicatorUI.BGType eType = WaitIndicatorUI.BGType.None, bool bReconnect = false)
    {
        // An indicator that is already open is closed and opened again so the new background type
        // and reconnect flag take effect; if the registered wrapper is not a WaitIndicatorUI the
        // as cast yields null and nothing happens.
        WaitIndicatorUI waitIndicator = Get("UIWaitIndicator") as WaitIndicatorUI;
        if (waitIndicator)
        {
            if (waitIndicator.IsOpen())
                Close("UIWaitIndicator");
            Open("UIWaitIndicator", eType, bReconnect);
        }
    }

    public void CloseWaitIndicator()
    {
        // Open here keeps no count of callers, so a single Close hides the indicator however many
        // times it was opened.
        Close("UIWaitIndicator");
    }

    public void InitFrames(ref GameObject kDest, GameObject kSrc, GameObject kParent, bool bActive, bool bInitZero = true)
    {
        // Clones kSrc under kParent and sets its active state; with bInitZero the clone's local
        // position, rotation and scale are reset so it sits at the parent's origin.
        kDest = GameObject.Instantiate(kSrc) as GameObject;
        kDest.transform.parent = kParent.transform;
        kDest.SetActive(bActive);
        if (bInitZero)
        {
            kDest.transform.localPosition = Vector3.zero;
            kDest.transform.localRotation = Quaternion.identity;
            kDest.transform.localScale = Vector3.one;
        }
    }

    //.. Event

    #region event util

    public static UIButton RegisterBtnEvent(MonoBehaviour target, string eventName, GameObject uiGameObject, string btnName, bool bOverwriteEvent = false)
    {
        // Returns null without registering when the named child or its UIButton is absent;
        // otherwise adds a delegate that calls eventName on target, after clearing existing
        // handlers if bOverwriteEvent is set.
        Transform _transform = uiGameObject.transform.Find(btnName);

        if (null == _transform)
            return null;
    
        UIButton uiBtn = _transform.GetComponent<UIButton>();
        if (null == uiBtn)
            return null;
    
        if (bOverwriteEvent)
            uiBtn.onClick.Clear();
    
        EventDelegate eventDelegate = new EventDelegate(target, eventName);
        EventDelegate.Add(uiBtn.onClick, eventDelegate);
    
        return uiBtn;
    }
    
    /// <summary>
    /// Same as the overload above but registers a direct callback instead of a method name.
    /// </summary>
    public static UIButton RegisterBtnEvent(EventDelegate.Callback eventCallback, GameObject uiGameObject, string btnName, bool bOverwriteEvent = false)
    {
        Transform _transform = uiGameObject.transform.Find(btnName);

        if (null == _transform)
            return null;

        UIButton uiBtn =_transform.GetComponent<UIButton>();
        if (null == uiBtn)
            return null;

        if (bOverwriteEvent)
            uiBtn.onClick.Clear();
    
        EventDelegate.Add(uiBtn.onClick, new EventDelegate(eventCallback));
        return uiBtn;
    }

    /// <summary>
    /// Shows cash with group separators, and shows the strike line and a red discount only when
    /// cash is above zero and above cashDiscount. Example: 100 and 80 show both with "80" in red;
    /// 100 and 0 show the free text in red; 100 and 100 hide both.
    /// </summary>
    public static void SetCashLabel(UILabel label, uint cash, uint cashDiscount, Color color)
    {
        if (null == label)
        {
            LogMgr.Message("UIMgr", "SetCashLabel - label is null.");
            return;
        }

        label.text = UIMgr.MakeCommaNum(cash);
        label.color = color;

        Transform cancelTransform = label.transform.Find("CancelLine");
        if (null == cancelTransform)
        {
            LogMgr.Message("UIMgr", "SetCashLabel - There's no GameObject \"CancelLine\".");
            return;
        }

        Transform discountTransform = label.transform.Find("Discount");
        if (null == discountTransform)
        {
            LogMgr.Message("UIMgr", "SetCashLabel - There's no GameObject \"Discount\".");
            return;
        }

        UILabel discountLabel = discountTransform.GetComponent<UILabel>();

        UtilGameObject.SetActive(cancelTransform.gameObject, 0 < cash && cash > cashDiscount);
        // The discount label follows the strike line's own active flag, so the two are shown or
        // hidden together.
        UtilGameObject.SetActive(discountLabel.gameObject, cancelTransform.gameObject.activeSelf);
        
        if (cancelTransform.gameObject.activeSelf)
            discountLabel.text = string.Format("[FF0000]{0}[-]", cashDiscount == 0 ? UIMgr.GetString("&(UI_BTN_LABEL_FREE_DESC)") : UIMgr.MakeCommaNum(cashDiscount));
    }

    /// <summary>
    /// Reuses the CashDisplay clone when the target already has children, otherwise loads the
    /// prefab, parents it with reset position and scale and moves it to the target's layer. The
    /// reuse path expects a direct child named "CashDisplay(Clone)".
    /// </summary>
    public static void SetCashLabel(GameObject targetGameobject, uint cash, uint cashDiscount, Color color, bool bWithString=false)
    {
        CashDisplay cashDisplay = null;
        if (0 < targetGameobject.transform.childCount)
        {
            cashDisplay = targetGameobject.transform.Find("CashDisplay(Clone)").GetComponent<CashDisplay>();
        }
        else
        {
            GameObject go = GameMgr.Resource.LoadPrefab("Prefab/UI/", "CashDisplay");
            if (null != go)
            {
                go.transform.parent = targetGameobject.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                CheckLayer(go.transform, targetGameobject.transform);

                cashDisplay = go.GetComponent<CashDisplay>();
            }
        }

        if (null != cashDisplay)
            cashDisplay.SetCash(cash, cashDiscount, targetGameobject.transform, color, bWithString);
    }

    /// <summary>
    /// Binds methodName on ui to the button's click list, clearing that list first unless
    /// remainBtnCallbacks is set.
    /// </summary>
    public static void MakeCustomBtnCallback<T>(ref T ui, ref UIButton btn, string methodName, bool remainBtnCallbacks = false, params object[] parameters) where T : WrapUIBase
    {
        EventDelegate callback = new EventDelegate(ui, methodName);

        // arguments support - once
        for (int i = 0; parameters != null && i < parameters.Length; i++)
        {
            EventDelegate.Parameter param = new EventDelegate.Parameter(parameters[i]);
            // Every parameter is written into slot 0, so the callback ends up holding the last one
            // given.
            callback.parameters[0] = param;
        }

        // 기존의 버튼 콜백을 무력화시킬 경우
        if (!remainBtnCallbacks)
            btn.onClick.Clear();

        EventDelegate.Add(btn.onClick, callback);
    }

    #endregion
	
    #region Localization

    /// <summary>
    /// Runs when forced or when the language differs from Localization.language; visits every label
    /// under kRoot including inactive ones, swaps in the default font when one is loaded and
    /// translates texts that start with '&amp;'. The language is recorded last, so a later unforced
    /// call with the same language does nothing.
    /// </summary>
    public void UpdateLocalization(string language, GameObject kRoot, bool bForce = true)
    {
        if (bForce || !Localization.language.Equals(language))
        {
            UILabel[] listLabel = kRoot.GetComponentsInChildren<UILabel>(true);
            for (int i = 0; i < listLabel.Length; i++)
            {
                // font 변경
                if (null != GameMgr.Resource.m_FontDefault)
                    listLabel[i].trueTypeFont = GameMgr.Resource.m_FontDefault;
    
                // text 변경
                if (true == UIMgr.IsStringTableKey(listLabel[i].text))
                {
                    // The text is replaced by its translation, so a second pass no longer finds a
                    // key there unless the translation itself starts with '&'.
                    listLabel[i].text = UIMgr.GetString(listLabel[i].text);
                }
            }
    
            Localization.language = language;
        }
    }

    /// <summary>
    /// Builds a slash path from kRoot down to tr by recursing through parents, e.g. a chain UI
    /// Root, Panel, Button gives "UI Root/Panel/Button"; tr must be kRoot or lie below it.
    /// </summary>
    private string TraceUIPath(Transform kRoot, Transform tr)
    {
        if (tr != kRoot)
            return TraceUIPath(kRoot, tr.parent) + "/" + tr.name;
        else
            return tr.name;
    }
    #endregion

    /// <summary>
    /// Returns null when the object has no UIPlayTween.
    /// </summary>
    public static GameObject GetUIPlayTweenTarget(GameObject go)
    {
        UIPlayTween kCmp = go.GetComponent<UIPlayTween>();
        if (null == kCmp)
            return null;

        return kCmp.tweenTarget;
    }

    /// <summary>
    /// Acts only on tweeners on go itself, not its children: each is sampled at its start, its
    /// factor set to 0 and then disabled so it does not run on.
    /// </summary>
    public static void ResetTweenAnimation(GameObject go)
    {
        if (null == go)
            return;

        UITweener[] listTween = go.GetComponents<UITweener>();
        for (int i = 0, imax = listTween.Length; i < imax; i++)
        {
            UITweener kTween = listTween[i];
            kTween.Sample(0f, true);
            kTween.tweenFactor = 0f;
            kTween.enabled = false;
        }
    }

    /// <summary>
    /// Includes tweeners on inactive children. Each is started in the chosen direction and then
    /// reset to its beginning, so the animation runs from the start.
    /// </summary>
    public static void PlayTweenAnimation(GameObject go, bool forward = true)
    {
        UITweener[] listTween = go.GetComponentsInChildren<UITweener>(true);
        for (int i = 0; i < listTween.Length; i++)
        {
            if (forward == true)
                listTween[i].PlayForward();
            else
                listTween[i].PlayReverse();

            listTween[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Resets every tweener, including those on inactive children, to its beginning without
    /// starting it.
    /// </summary>
    public static void StopTweenAnimation(GameObject go)
    {
        UITweener[] listTween = go.GetComponentsInChildren<UITweener>(true);
        for (int i = 0; i < listTween.Length; i++)
        {
            listTween[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Longest delay plus duration among tweeners on active children only; e.g. one with delay 0.2
    /// and duration 0.5 and another with 0 and 0.6 give 0.7. With no tweeners the result is 0.
    /// </summary>
    public static float GetLongestTweenTime(GameObject go)
    {
        float longestTweenTime = 0f;
        UITweener[] listTween = go.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < listTween.Length; i++)
        {
            longestTweenTime = Mathf.Max(longestTweenTime, listTween[i].delay + listTween[i].duration);
        }
        return longestTweenTime;
    }

    public static float GetLongestTweenTime(params GameObject[] go)
    {
        // A null array gives 0; each element itself must be non-null.
        if (null == go)
            return 0f;

        float longestTweenTime = 0f;
        for (int j = 0; j < go.Length; j++)
        {
            UITweener[] listTween = go[j].GetComponentsInChildren<UITweener>();
            for (int i = 0; i < listTween.Length; i++)
            {
                longestTweenTime = Mathf.Max(longestTweenTime, listTween[i].delay + listTween[i].duration);
            }
        }

        return longestTweenTime;
    }

    // Button : 기본 컬러를 확인하여 hover color도 마찬가지로 Color.white이면 white로 교체
    public static void AddButtonEffectToAllChildren(Transform transform)
    {
        // Walks descendants depth-first, not transform itself; any object named "BackPanel" is
        // skipped together with everything beneath it. Buttons get a white hover color; buttons
        // and toggles without UIButtonNoScale or UIButtonScale get a UIButtonScale that shrinks to
        // 0.9 when pressed over 0.2 seconds; other objects are left unchanged.
        if (null == transform)
            return;

        //dragpanel은 무조건 스킵
        if (transform.name.Equals("BackPanel"))
            return;

        IEnumerator iter = transform.GetEnumerator();

        while (iter.MoveNext() == true)
        {
            Transform t = iter.Current as Transform;

            // Children are handled before the current node's own components, so the recursion also
            // reaches descendants of objects that are neither buttons nor toggles.
            AddButtonEffectToAllChildren(t);

            if (null != t.gameObject.GetComponent<UIButton>())           // Button
            {
                t.gameObject.GetComponent<UIButton>().hover = Color.white;
            }
            else if (null == t.gameObject.GetComponent<UIToggle>())      // Toggle
            {
                continue;
            }

            if (null != t.gameObject.GetComponent<UIButtonNoScale>())
                continue;
            
            if(null != t.gameObject.GetComponent<UIButtonScale>())
                continue;

            // UIButtonScale을 자동으로 넣어준다
            UIButtonScale kButtonScale = t.gameObject.AddComponent<UIButtonScale>();
            kButtonScale.hover = new Vector3(1.0f, 1.0f, 1.0f);
            kButtonScale.pressed = new Vector3(0.9f, 0.9f, 0.9f);
            kButtonScale.duration = 0.2f;
        }
    }

    public static void SetMainUISprite(ref UISprite sprite, string spriteName)
    {
        if (null == sprite)
            return;

        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Sets every descendant of target, at any depth, to parent's layer; target itself keeps its
    /// own layer.
    /// </summary>
    public static void CheckLayer(Transform target, Transform parent)
    {
        int layer = parent.gameObject.layer;

        for (int i = 0, imax = target.GetChildCount(); i < imax; i++)
        {
            Transform child = target.GetChild(i);

            if (child.gameObject.layer != layer)
                child.gameObject.layer = layer;

            if (0 < child.GetChildCount())
                CheckLayer(child, parent);
        }
    }

    public static void CheckLabelDragBox(GameObject go, UIScrollView scrollView = null)
    {
        // Acts only when go has a BoxCollider, UILabel and UISprite. A label shorter than the
        // scroll panel's view height gets its collider disabled; otherwise collider and sprite are
        // sized to the label. Example: height 200 in a 300-high panel disables the collider;
        // height 500 enables it at 500.
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        BoxCollider col = go.GetComponent<BoxCollider>();

        if (null != col && null != label && null != sprite)
        {
            int height = label.height;
            float width = label.width;
            float panelSize = 0f;

            if (null == scrollView)
                scrollView = go.GetComponent<UIDragScrollView>().scrollView;

            if (null != scrollView && null != scrollView.panel)
                panelSize = scrollView.panel.GetViewSize().y;

            // If no panel is found panelSize stays 0, so the collider is always enabled.
            if(height < panelSize)
            {
                col.enabled = false;
                return;
            }

            col.enabled = true;
            
            col.size = new Vector3(width, height);
            sprite.height = height;
            sprite.width = (int)width;

            // For a left pivot the collider center is shifted by minus the label's local x.
            if (label.pivot == UIWidget.Pivot.Left)
            {
                float xCenter = label.transform.localPosition.x;
                xCenter *= -1;
                col.center = new Vector3(xCenter, 0f, 0f);
            }
        }
    }


    // 이벤트 콜백 처리 등
    public static void SetLabelDrag(UIScrollView scrollView, UILabel label)
    {
        // Adds whichever collider, sprite and drag component are absent, then sizes them through
        // CheckLabelDragBox; the added sprite has alpha 2/255, which keeps it nearly invisible.
        if (label.gameObject.GetComponent<BoxCollider>() == null)
            label.gameObject.AddComponent<BoxCollider>();

        if (label.gameObject.GetComponent<UISprite>() == null)
            label.gameObject.AddComponent<UISprite>().color = new Color(1f, 1f, 1f, 2f / 255f);

        if (label.gameObject.GetComponent<UIDragScrollView>() == null)
            label.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;

        UIMgr.CheckLabelDragBox(label.gameObject, scrollView);
    }

    public bool IsMainUI()
    {
        // False while any bundle load is pending; otherwise true only when every open screen is
        // UIDev, UIMain or UIChat, which includes an empty list.
        if( 0 != m_ListLoadUI.Count )
        {
            return false;
        }
        // Open일 경우와 Auto 함수에서 인자값이 있을 경우 고려
        for ( int i = 0; i < m_ListOpenUI.Count; i++ )
        {
            if ( m_ListOpenUI[i] == "UIDev" )// skip
                continue;

            if ( m_ListOpenUI[i] == "UIMain" )// skip
                continue;

            if ( m_ListOpenUI[i] == "UIChat" )// skip
                continue;
            
            return false;
        }
        return true;
    }

    /// <summary>
    /// Indexes into the stat label array passed to MakeStatString; Max is the count (6) and so the
    /// minimum array length.
    /// </summary>
    public enum StatLabelType
    {
        HP,
        DPS,
        DEF,
        AS,
        MoveSpeed,
        Range,
        Max,
    };
}
