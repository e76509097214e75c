/*
 * Plays reward feedback for a gained resource: pooled icons fly across the main UI toward a
 * destination, a floating label can show the amount, and gush and collect sounds play.
 * IconEffectParam carries one request. Show resolves the icon kind from the money, rune or cash
 * fields, flags the matching main UI counter, picks the camera, and starts the label and icon
 * coroutines on ProcGame. CoStartIconMove repeatedly launches the style coroutine chosen by
 * param.Style. Each flight spawns from the shared icon pool and unspawns at the end, and the curve
 * and two-step styles also play a collect sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IconEffectParam
{
    /// <summary>
    /// Static, so the camera choice applies to every request rather than to one parameter object.
    /// </summary>
    public static ProcGame.SCameraType UseCameraType = ProcGame.SCameraType.Main;

    public ulong Amount = 0;
    /// <summary>
    /// Units per launched icon in the count-based burst of CoStartIconMove.
    /// </summary>
    public byte AmountPerTime = 100;

    /// <summary>
    /// The label waits this many times 0.7 seconds before appearing.
    /// </summary>
    public int LabelMovePriority = 0;

    /// <summary>
    /// Scales the random spread of the Bezier control point in the curve and fountain styles, not
    /// the travel time.
    /// </summary>
    public float MoveSpeed = 0.5f;
    public float MoveDelay = 1f;
    /// <summary>
    /// Each frame multiplies in a rotation of elapsed time times this value, so the spin speeds up
    /// as the flight goes on.
    /// </summary>
    public float RotationSpeed = -5.0f;

    public Vector3 SrcPos;
    /// <summary>
    /// In units of half the screen height: the UI target is DestPos × ScreenHeight × 0.5, so (1, 1)
    /// lands at (h/2, h/2).
    /// </summary>
    public Vector3 DestPos;

    public bool UseLabelMove = true;

    /// <summary>
    /// Used directly as an index into m_EffectActions, so it must be a style below Max.
    /// </summary>
    public IconEffectMoveStyle Style = IconEffectMoveStyle.Max;

    public IconResourceKind Kind = IconResourceKind.Max;

    /// <summary>
    /// MAX and Max mean unset. Show checks money first, then rune, then cash kind.
    /// </summary>
    public MoneyType MoneyType = MoneyType.MAX;
    public RuneType RuneType = RuneType.Max;

    /// <summary>
    /// Set by Show. While it is null, GetScreenPos returns the origin.
    /// </summary>
    public Camera CameraForCalc = null;

    public bool IsCashType()
    {
        if (Kind == IconResourceKind.GemAccount || Kind == IconResourceKind.GemPC)
            return true;

        return false;
    }
}

public class IconEffectUI
{
    /// <summary>
    /// One icon flight. The style coroutines share this signature so they can be picked by index.
    /// </summary>
    private delegate IEnumerator CoActionEffect(IconEffectParam param);
    
    private const float m_fEffectInterval = 0.03f;

    private GameObjectPool m_IconPool = null;
    private GameObjectPool m_LabelPool = null;

    /// <summary>
    /// The constructor fills slots 0, 1 and 2 with the curve, two-step and fountain styles, so the
    /// assignment order decides which Style value picks which animation.
    /// </summary>
    private CoActionEffect[] m_EffectActions = new CoActionEffect[(int)IconEffectMoveStyle.Max];

    /// <summary>
    /// Shared scratch buffer. Each user clears it and reads it out before yielding.
    /// </summary>
    System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();

    public IconEffectUI(GameObject goRoot, MainUI mainUI)
    {
        const int iconSize = 40;
        // Templates are found by child name under goRoot. The icon template gets the common atlas
        // and a 40×40 size before it is given to its pool.
        GameObject goIcon = goRoot.transform.Find("IconTemplete").gameObject;
        {
            UISprite uiSprite = goIcon.GetComponent<UISprite>();

            uiSprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Common);
            uiSprite.width = iconSize;
            uiSprite.height = iconSize;
        }
        m_IconPool = new GameObjectPool(goIcon, 256);

        GameObject goLabel = goRoot.transform.Find("LabelTemplete").gameObject;
        m_LabelPool = new GameObjectPool(goLabel, 32);

        {
            int idx = 0;
            m_EffectActions[idx++] = CoActionStyleCurve;
            m_EffectActions[idx++] = CoActionStyleTwoStep;
            m_EffectActions[idx++] = CoActionStyleFountain;
        }
    }

    public void Show(IconEffectParam param)
    {
        #region Set Parameter
        // Only the first matching branch runs, and it overwrites Kind. The cash branch forces
        // GemPC even when GemAccount was given. With none set, the caller's Kind is kept.
        if (param.MoneyType != MoneyType.MAX)
        {     
            GameMgr.ProcGame.m_MainUI.SetMoneyDelay((int)param.MoneyType, true);
            param.Kind = GetIconKindFrom(param.MoneyType);
        }
        else if (param.RuneType != RuneType.Max)
        {
            GameMgr.ProcGame.m_MainUI.SetRuneDelay((int)param.RuneType, true);
            param.Kind = GetIconKindFrom(param.RuneType);
        }
        else if (param.IsCashType())
        {
            GameMgr.ProcGame.m_MainUI.SetCashDelay(true);
            param.Kind = IconResourceKind.GemPC;
        }

        param.CameraForCalc = GameMgr.ProcGame.GetCamera(IconEffectParam.UseCameraType);
        #endregion

        if (param.UseLabelMove)
        {
            m_StringBuilder.Length = 0;
            // The key comes from the upper-cased kind name, e.g. Gold gives MSG_COLOR_GET_GOLD. A
            // null or empty string means no label.
            m_StringBuilder.AppendFormat("MSG_COLOR_GET_{0}", param.Kind.ToString().ToUpper());

            string msg = UIMgr.GetString(m_StringBuilder.ToString());
            if (string.IsNullOrEmpty(msg) == false)
            {
                GameMgr.ProcGame.StartCoroutine(CoStartLabelMove(param, msg));
            }
        }

        {
            // StartCoroutine runs CoStartLabelMove up to its first yield at once. The label delay
            // therefore reads the caller's priority before it is reset to 0 here.
            param.LabelMovePriority = 0;
            GameMgr.ProcGame.StartCoroutine(CoStartIconMove(param));
        }
		
        // The gush sound plays once per request. Per-icon collect sounds come later from
        // OnIconMoveFinished.
        SoundMgr.SoundUIKind soundKind = GushSoundKind(param.Kind);
        if (soundKind != SoundMgr.SoundUIKind.Max)
        {
            GameMgr.Sound.PlaySoundUI(soundKind);
        }
    }

    private IEnumerator CoStartIconMove(IconEffectParam param)
    {
        ulong uAmount = param.Amount;
        byte uAmountPerTime = param.AmountPerTime;
        int idx = (int)param.Style;

        // With the default AmountPerTime of 100, amounts under 100/0.03 ≈ 3333 launch one icon per
        // 100 units. For example, 250 launches three icons, 0.03 s apart. Larger amounts loop
        // until the summed frame deltas reach 0.3 instead, so the icon count depends on frame time
        // rather than on the amount.
        if (param.Amount * m_fEffectInterval < uAmountPerTime)
        {
            while (uAmount != 0)
            {
                // The last partial chunk still launches an icon, then the amount reaches 0 and the
                // loop ends.
                uAmount = (uAmount > uAmountPerTime) ? uAmount -= uAmountPerTime : 0;

                if (m_EffectActions[idx] != null)
                {
                    // All flights share the same param object.
                    GameMgr.ProcGame.StartCoroutine(m_EffectActions[idx](param));
                }
                yield return new WaitForSeconds(m_fEffectInterval);
            }
        }
        else
        {
            float fTime = 0;
            float fTimeDuration = 0.3f;

            while (fTime < fTimeDuration)
            {
                fTime += Time.deltaTime;
                if (m_EffectActions[idx] != null)
                {
                    GameMgr.ProcGame.StartCoroutine(m_EffectActions[idx](param));
                }
                yield return new WaitForSeconds(m_fEffectInterval);
            }
        }
    }

    private Vector3 GetScreenPos(IconEffectParam param)
    {
        if (param.CameraForCalc == null)
            return Vector3.zero;

        // Projects the world source point to pixels, scales it into UI units with the AnchorScript
        // ratios, and subtracts half the UI size so the centre is the origin. Example: pixel x 540
        // on a 1080-wide screen with UI width 1280 gives 540 × 1.185 − 640 = 0.
        Vector3 pos = param.CameraForCalc.WorldToScreenPoint(param.SrcPos);
        pos.x = pos.x * GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector.x;
        pos.y = pos.y * GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector.y;

        return pos;
    }

    private IEnumerator CoStartLabelMove(IconEffectParam param, string msg)
    {
        ProcGame proc = GameMgr.ProcGame;
        float fScaleMenu = proc.m_fHUDMenuScale;
        Vector3 srcPos = GetScreenPos(param);
        // Spawned hidden, so the text is set and the priority delay passes before it shows.
        GameObject goLabel = m_LabelPool.Spawn(proc.m_MainUI.transform, srcPos, Quaternion.identity, new Vector3(fScaleMenu, fScaleMenu, fScaleMenu));
        goLabel.SetActive(false);

        {
            UILabel uiLabel = goLabel.GetComponent<UILabel>();
            
            m_StringBuilder.Length = 0;
            m_StringBuilder.AppendFormat(msg, UIMgr.MakeCommaNum(param.Amount));
            uiLabel.text = m_StringBuilder.ToString();
        }

        yield return new WaitForSeconds(param.LabelMovePriority * 0.7f);
        goLabel.SetActive(true);

        {
            Transform t = goLabel.transform;

            float fTime = 0;
            float fTimeDuration = 2.0f;

            float delay;

            while (fTime < fTimeDuration)
            {
                // Eased progress from 0 to 1 over the 2-second life. The label rises from 150 to
                // 315 units above the source, times the HUD scale, and is re-projected each frame
                // so it follows the source.
                delay = EaseAnimation.QuadEaseOut(fTime, 0, 1, 2);

                fScaleMenu = proc.m_fHUDMenuScale;
                Vector3 screenPos = GetScreenPos(param);
                Vector3 offsetPos1 = (Vector3.up * Mathf.Lerp(150, 315, delay)) * fScaleMenu;

                t.localPosition = screenPos + offsetPos1;
                t.localScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);

                fTime += Time.smoothDeltaTime;

                yield return null;
            }
        }
        
        // The label returns to the pool once the 2-second rise ends.
        m_LabelPool.Unspawn(goLabel);
    }

    private IEnumerator CoActionStyleCurve(IconEffectParam param)
    {
        ProcGame proc = GameMgr.ProcGame;
        // Nothing is spawned when the main UI is missing or closed, so an early exit leaves the
        // pool unchanged.
        if (null == proc || null == proc.m_MainUI || proc.m_MainUI.IsOpen() == false)
        {
            yield break;
        }

        float fTime = 0.0f;

        IconResourceKind kind = param.Kind;
        // These use the integer Range overload, so the jitter is a whole number from -15 to 14 in
        // x and from -5 to 4 in y.
        float randomX = UnityEngine.Random.Range(-15, 15);
        float randomY = UnityEngine.Random.Range(-5, 5);

        Vector2 p1 = GetScreenPos(param);
        (p1.x) += randomX;
        (p1.y) += randomY;

        Vector3 vPosDest = param.DestPos;
        Vector2 p3 = (new Vector3(vPosDest.x * GameMgr.UI.ScreenHeight, vPosDest.y * GameMgr.UI.ScreenHeight) * 0.5f);
        float fScaleMenu = proc.m_fHUDMenuScale * UnityEngine.Random.Range(0.8f, 1.2f);
        Vector3 vecScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);

        GameObject goIcon = m_IconPool.Spawn(proc.m_MainUI.transform, p1, Quaternion.identity, vecScale);
        UISprite sprite = goIcon.GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(sprite, kind, 0);

        // The control point is offset from the start by up to MoveSpeed times the travel distance
        // per axis. For example, 400 units at 0.5 allows ±200, which gives each icon its own arc.
        float fRandomRange = (p3 - p1).magnitude * param.MoveSpeed;
        float fRandomResultX = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
        float fRandomResultY = UnityEngine.Random.Range(-fRandomRange, fRandomRange);

        Vector2 p2 = new Vector2(p1.x + fRandomResultX, p1.y + fRandomResultY);

        yield return null;

        goIcon.SetActive(true);

        Transform t = goIcon.transform;

        while (fTime < 1.3f)
        {
            float delay = fTime / 1.3f;

            t.localPosition = BezierCurve.ComputeBezier3(p1, p2, p3, delay);

            {
                float fScaleTween = UnityEngine.Mathf.SmoothStep(fScaleMenu, 1.1f, delay);
                vecScale = new Vector3(fScaleTween, fScaleTween, fScaleTween);
                t.localScale = vecScale;
            }
            t.localRotation = Quaternion.Euler(0, 0, fTime * param.RotationSpeed) * goIcon.transform.localRotation;
            // With exponential ease-in the icon stays nearly opaque for most of the 1.3 s and
            // fades near arrival.
            sprite.alpha = 1f - EaseAnimation.ExpoEaseIn(fTime, 0, 1, 1.3f);

            fTime += Time.smoothDeltaTime;
            yield return null;
        }

        // The main UI can close during the flight, so it is checked again before a counter
        // animation. Money takes precedence over Exp, and Exp over rune. The sound and unspawn
        // below run either way.
        if (proc != null && proc.m_MainUI != null && proc.m_MainUI.IsOpen() == true)
        {
            if (param.MoneyType != MoneyType.MAX)
                proc.StartCoroutine(proc.m_MainUI.MoneyIconAnimation(param.MoneyType));

            else if (param.Kind == IconResourceKind.Exp)
                proc.StartCoroutine(proc.m_MainUI.HeroIconAnimation());

            else if (param.RuneType != RuneType.Max)
                proc.StartCoroutine(proc.m_MainUI.RuneIconAnimation());
        }

        OnIconMoveFinished(param);
        m_IconPool.Unspawn(goIcon);
    }

    private IEnumerator CoActionStyleTwoStep(IconEffectParam param)
    {
        ProcGame proc = GameMgr.ProcGame;
        if (null == proc || null == proc.m_MainUI || proc.m_MainUI.IsOpen() == false)
        {
            yield break;
        }

        float fTime = 0.0f;

        // The integer Range gives a whole-number index from 0 to 359 into the TriFunction tables.
        // p2 lies 70 units from the source along that entry.
        int iRand = UnityEngine.Random.Range(0, 360);

        float mx = TriFunction.Cos[iRand] * 70;
        float my = -TriFunction.Sin[iRand] * 70;

        Vector2 p1 = GetScreenPos(param);
        Vector2 p2 = new Vector2(p1.x + mx, p1.y + my);

        float fScaleMenu = proc.m_fHUDMenuScale * UnityEngine.Random.Range(0.8f, 1.2f);
        Vector3 vecScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);
        GameObject goIcon = m_IconPool.Spawn(proc.m_MainUI.transform, p2, Quaternion.identity, vecScale);
        UISprite sprite = goIcon.GetComponent<UISprite>();
        sprite.alpha = 1;
        GameMgr.Icon.SetIcon(sprite, param.Kind, 0);

        Vector2 dir = p2 - p1;
        {
            float distance = dir.magnitude;
            dir.Normalize();

            goIcon.SetActive(true);

            Transform t = goIcon.transform;
            // Stage one moves from the source out to p2 with a cubic ease-out over 0.5 s. Stage
            // two then heads for the destination with a quartic ease-in over 0.8 s, fading and
            // scaling toward 0.95.
            while (fTime < 0.5f)
            {
                float amount = EaseAnimation.CubicEaseOut(fTime, 0, distance, 0.5f);
                Vector2 pos = p1 + dir * amount;
                t.localPosition = pos;
                fTime += Time.smoothDeltaTime;
                yield return null;
            }
        }

        fTime = 0.0f;

        Vector3 vPosDest = param.DestPos;
        Vector2 p3 = new Vector2(vPosDest.x * GameMgr.UI.ScreenHeight, vPosDest.y * GameMgr.UI.ScreenHeight) * 0.5f;
        dir = p3 - p2;
        {
            float distance = dir.magnitude;
            dir.Normalize();

            Transform t = goIcon.transform;
            while (fTime < 0.8f)
            {
                float delay = fTime / 0.8f;

                float amount = EaseAnimation.QuartEaseIn(fTime, 0, distance, 0.8f);
                Vector2 pos = p2 + dir * amount;

                t.localPosition = pos;

                {
                    float fScaleTween = UnityEngine.Mathf.SmoothStep(fScaleMenu, 0.95f, delay);
                    vecScale = new Vector3(fScaleTween, fScaleTween, fScaleTween);
                    t.localScale = vecScale;
                }
                sprite.alpha = 1f - EaseAnimation.ExpoEaseIn(fTime, 0, 1, 0.8f);

                fTime += Time.smoothDeltaTime;
                yield return null;
            }
        }

        // In this style only cash kinds start a counter animation.
        if(param.IsCashType() == true)
            GameMgr.ProcGame.StartCoroutine(GameMgr.ProcGame.m_MainUI.CashIconAnimation());

        OnIconMoveFinished(param);
        m_IconPool.Unspawn(goIcon);
    }

    private IEnumerator CoActionStyleFountain(IconEffectParam param)
    {
        ProcGame proc = GameMgr.ProcGame;
        if (null == proc || null == proc.m_MainUI || proc.m_MainUI.IsOpen() == false)
        {
            yield break;
        }

        float fTime = 0;
        float fTimeDuration = 1f;

        Vector2 p1 = GetScreenPos(param);

        // Indices 210 to 329 limit the throw to a narrower arc of table entries, 100 units out
        // from the source.
        int iRand = UnityEngine.Random.Range(210, 330);

        float mx = TriFunction.Cos[iRand] * 100;
        float my = -TriFunction.Sin[iRand] * 100;

        Vector2 p3 = new Vector3(p1.x + mx, p1.y + my);

        float fScaleMenu = proc.m_fHUDMenuScale;
        Vector3 vecScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);
        GameObject goIcon = m_IconPool.Spawn(proc.m_MainUI.transform, p1, Quaternion.identity, vecScale);
        UISprite sprite = goIcon.GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(sprite, param.Kind, 0);

        float fRandomRange = (p3 - p1).magnitude * param.MoveSpeed;
        float fRandomResultX = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
        float fRandomResultY = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
        Vector2 p2 = new Vector2(p1.x + fRandomResultX, p1.y + fRandomResultY);

        yield return null;

        goIcon.SetActive(true);

        Transform t = goIcon.transform;

        while (fTime < fTimeDuration)
        {
            // The yield comes first, so the last position uses a ratio just under 1. This style
            // returns the icon without a collect sound or counter animation.
            yield return null;

            float delay = fTime / fTimeDuration;

            t.localPosition = BezierCurve.ComputeBezier3(p1, p2, p3, delay);

            {
                float fScaleTween = UnityEngine.Mathf.SmoothStep(fScaleMenu, 1, delay);
                vecScale = new Vector3(fScaleTween, fScaleTween, fScaleTween);
                t.localScale = vecScale;
            }
            t.localRotation = Quaternion.Euler(0, 0, fTime * param.RotationSpeed) * goIcon.transform.localRotation;

            fTime += Time.smoothDeltaTime;
        }

        m_IconPool.Unspawn(goIcon);
    }

    private void OnIconMoveFinished(IconEffectParam param)
    {
        SoundMgr.SoundUIKind soundKind = GetSoundKind(param.Kind);
        if (soundKind != SoundMgr.SoundUIKind.Max)
        {
            GameMgr.Sound.PlaySoundUI(soundKind);
        }
    }

    /// <summary>
    /// Types not listed map to Max, which yields no gush or collect sound.
    /// </summary>
    public static IconResourceKind GetIconKindFrom(MoneyType type)
    {
        IconResourceKind resultKind = IconResourceKind.Max;

        switch (type)
        {
            case MoneyType.GOLD:
                resultKind = IconResourceKind.Gold;
                break;
            case MoneyType.WOOD:
                resultKind = IconResourceKind.Wood;
                break;
            case MoneyType.STONE:
                resultKind = IconResourceKind.Stone;
                break;
        }

        return resultKind;
    }

    public static IconResourceKind GetIconKindFrom(RuneType type)
    {
        IconResourceKind resultKind = IconResourceKind.Max;

        switch (type)
        {
            case RuneType.FIRE:
                resultKind = IconResourceKind.RuneFire;
                break;
            case RuneType.WATER:
                resultKind = IconResourceKind.RuneWater;
                break;
            case RuneType.WIND:
                resultKind = IconResourceKind.RuneWind;
                break;
            case RuneType.LIGHT:
                resultKind = IconResourceKind.RuneLight;
                break;
            case RuneType.DARK:
                resultKind = IconResourceKind.RuneDark;
                break;
        }

        return resultKind;
    }
		
		private SoundMgr.SoundUIKind GushSoundKind(IconResourceKind eKind)
    {
        switch (eKind)
        {
            case IconResourceKind.GemPC:
            case IconResourceKind.GemAccount:
                return SoundMgr.SoundUIKind.GushJewel;

            case IconResourceKind.Gold:
            case IconResourceKind.Wood:
            case IconResourceKind.Stone:
                // The offset from Gold is added to GushGold, so Wood gives GushGold + 1. This
                // holds only if both enums list Gold, Wood and Stone consecutively in the same
                // order.
                return SoundMgr.SoundUIKind.GushGold + (byte)((int)eKind - (int)IconResourceKind.Gold);

            case IconResourceKind.RuneFire:
            case IconResourceKind.RuneWater:
            case IconResourceKind.RuneWind:
            case IconResourceKind.RuneDark:
            case IconResourceKind.RuneLight:
                 return SoundMgr.SoundUIKind.GushRune;
            case IconResourceKind.Exp:
                return SoundMgr.SoundUIKind.GushExp;
        }
        // Max means no sound, and callers skip playback on it.
        return SoundMgr.SoundUIKind.Max;
    }

    private SoundMgr.SoundUIKind GetSoundKind(IconResourceKind eKind)
    {
        switch (eKind)
        {
            case IconResourceKind.GemPC:
            case IconResourceKind.GemAccount:
                return SoundMgr.SoundUIKind.GetJewel;

            case IconResourceKind.Gold:
            case IconResourceKind.Wood:
            case IconResourceKind.Stone:
                // Same offset scheme as the gush table, counted from GetGold.
                return SoundMgr.SoundUIKind.GetGold + (byte)((int)eKind - (int)IconResourceKind.Gold);

            case IconResourceKind.RuneFire:
            case IconResourceKind.RuneWater:
            case IconResourceKind.RuneWind:
            case IconResourceKind.RuneDark:
            case IconResourceKind.RuneLight:
                return SoundMgr.SoundUIKind.GetRune;
        }
        // Unlike the gush table, Exp has no collect sound here.
        return SoundMgr.SoundUIKind.Max;
    }
}
