/*
 * Looks up small groups of UI widgets by child path under a root transform and updates them.
 * StarMark lights one to three star sprites from a destroy percentage, UIMark shows one icon and
 * label for either cash or trophies, and MoneyMark shows three money icons with comma-formatted
 * amounts. Each class needs Init called with the root before any other method, because the other
 * methods only write to the widgets Init found.
 */
using UnityEngine;

internal class StarMark
{
    UISprite[] m_StarMark = new UISprite[3];

    public StarMark()
    {
        UseDeactiveMark = true;
    }

    /// <summary>
    /// Read only inside Init and SetDestroyPercent, so set it before Init to choose whether unlit
    /// stars show the inactive sprite or a blank one.
    /// </summary>
    public bool UseDeactiveMark { get; set; }

    public void Init(Transform root)
    {
        for (int i = 0; i < 3; ++i)
        {
            m_StarMark[i] = root.transform.Find(string.Format("Star{0}", i + 1)).GetComponent<UISprite>();
            if (UseDeactiveMark)
            {
                m_StarMark[i].spriteName = "AchieveIcon_De";
            }
        }
    }

    public void SetDestroyPercent(float destroyPercent)
    {
        // Stars 0 to nStar-1 are lit. For example, nStar = 2 lights Star1 and Star2 and leaves
        // Star3 inactive or blank; a count of 3 or more lights all three, and 0 or less lights
        // none.
        int nStar = BattleMgr.GetStarCnt(destroyPercent);

        for (int i = 0; i < 3; ++i)
        {
            if (i < nStar)
                m_StarMark[i].spriteName = "AchieveIcon";
            else if (UseDeactiveMark)
                m_StarMark[i].spriteName = "AchieveIcon_De";
            else
                m_StarMark[i].spriteName = string.Empty;
        }
    }
}

internal class UIMark
{
    public enum Type { Cash = 0, Trophy }
    Type m_Type;

    UISprite m_Mark;
    UILabel m_Label;
    public void Init(Transform root, UIMark.Type type)
    {
        m_Type = type;

        switch (type)
        {
            case Type.Cash:
                m_Mark = root.Find("Cash/Icon").GetComponent<UISprite>();
                // The label may sit on the Cash node itself or, failing that, on its Label child;
                // the icon is the Icon child.
                m_Label = root.Find("Cash").GetComponent<UILabel>();
                if (null == m_Label)
                {
                    m_Label = root.Find("Cash/Label").GetComponent<UILabel>();
                }
                break;
            case Type.Trophy:
                m_Mark = root.Find("Trophy/Icon").GetComponent<UISprite>();
                m_Label = root.Find("Trophy").GetComponent<UILabel>();
                if (null == m_Label)
                {
                    m_Label = root.Find("Trophy/Label").GetComponent<UILabel>();
                }
                break;
        }
    }

    public void InitIcon()
    {
        // Relies on Init having already set m_Type and m_Mark.
        switch (m_Type)
        {
            case Type.Cash:
                GameMgr.Icon.SetIcon(m_Mark, ResourceType.GEM, 0);
                break;
            case Type.Trophy:
                GameMgr.Icon.SetIcon(m_Mark, IconResourceKind.Trophy);
                break;
        }
    }

    public void SetText(string value)
    {
        SetText(value, GlobalValue.LABEL_WHITE);
    }

    public void SetText(string value, Color labelColor)
    {
        m_Label.text = value;
        m_Label.color = labelColor;
    }
}

internal class MoneyMark
{
    public enum Type { Default = 0, Plus, Max }

    public UISprite[] m_MoneyMark = new UISprite[3];
    public UILabel[] m_MoneyLabel = new UILabel[3];

    public void Init(Transform root)
    {
        for (int i = 0; i < 3; i++)
        {
            m_MoneyMark[i] = root.Find(string.Format("Money{0}/Icon", i + 1)).GetComponent<UISprite>();
            m_MoneyLabel[i] = root.Find(string.Format("Money{0}", i + 1)).GetComponent<UILabel>();
            if (null == m_MoneyLabel[i])
            {
                m_MoneyLabel[i] = root.Find(string.Format("Money{0}/Label", i + 1)).GetComponent<UILabel>();
            }
        }
    }

    public void InitIcon()
    {
        // Slot i takes the icon named after MoneyType value i, so the slot order Money1 to Money3
        // must match MoneyType values 0 to 2.
        for (int i = 0; i < 3; i++)
            GameMgr.Icon.SetIcon(m_MoneyMark[i], IconMgr.Type.Common, string.Format("Icon_{0}", (MoneyType)(byte)i));
    }

    void SetValue(ref UILabel uiLabel, Color labelColor, ulong value, Type type)
    {
        // Max matches neither case, so the text stays as it was and only the color changes.
        switch (type)
        {
            case Type.Default:
                uiLabel.text = UIMgr.MakeCommaNum(value);
                break;
            case Type.Plus:
                uiLabel.text = string.Format("+{0}", UIMgr.MakeCommaNum(value));
                break;
        }
        
        uiLabel.color = labelColor;
    }

    public void SetMoneyValue(MoneyType moneyType, ulong moneyValue, Type type = Type.Default)
    {
        // The money type's numeric value is used as the slot index and must be 0, 1 or 2.
        SetValue(ref m_MoneyLabel[(int)moneyType], GlobalValue.LABEL_WHITE, moneyValue, type);
    }

    public void SetMoneyValues(ulong[] moneyValues, Color labelColor, Type type = Type.Default)
    {
        // moneyValues needs at least three entries; any beyond the third are ignored.
        for (int i = 0; i < 3; i++)
        {
            SetValue(ref m_MoneyLabel[i], labelColor, moneyValues[i], type);
        }
    }

    public void SetMoneyValues(ulong[] moneyValues, Type type = Type.Default)
    {
        SetMoneyValues(moneyValues, GlobalValue.LABEL_WHITE, type);
    }
}
