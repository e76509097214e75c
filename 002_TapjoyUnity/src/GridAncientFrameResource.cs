/*
 * A grid cell that shows a resource icon and amount, a step icon with a threshold amount, and a
 * check mark. The constructor finds these children by name under the frame and shows an error box
 * if any of them is missing. SetStepValue fills in the step and the checked look, and stores a
 * callback. SetTweenAlpha then fades the cell in and calls that callback with the cell index and
 * step, so SetStepValue has to run first.
 */
using UnityEngine;
using System.Collections;

public class GridAncientFrameResource : GridFrameResource
{
    UISprite    m_StepIcon;
    UILabel     m_StapAmount;

    GameObject  m_Checked;

    UIWidget    m_Widget;
    System.Action<int, int>     m_ActionRecieveAni;

    /// <summary>
    /// Holds the step amount from the last SetStepValue call.
    /// </summary>
    public uint m_StandardCount;

    /// <summary>
    /// Children are looked up under m_tr. Any that are missing leave their field null. The message
    /// box only reports this, and construction continues.
    /// </summary>
    public GridAncientFrameResource(GameObject root, Transform parent) : base(root, parent)
    {
        UIWidget widget = root.GetComponent<UIWidget>();
        if (null != widget)
        {
            m_Widget = widget;
        }

        Transform GoIcon = m_tr.Find("Icon");
        if (null != GoIcon)
        {
            m_Icon = GoIcon.GetComponent<UISprite>();
        }

        Transform GoAmount = m_tr.Find("Amount");
        if (null != GoAmount)
        {
            m_Amount = GoAmount.GetComponent<UILabel>();
        }

        Transform GoStep = m_tr.Find("StepIcon");
        if (null != GoStep)
        {
            m_StepIcon = GoStep.GetComponent<UISprite>();
        }

        Transform GoStepAmount = m_tr.Find("StepAmount");
        if (null != GoStepAmount)
        {
            m_StapAmount = GoStepAmount.GetComponent<UILabel>();
        }

        Transform GoChecked = m_tr.Find("Checked");
        if (null != GoChecked)
        {
            m_Checked = GoChecked.gameObject;
            // The check mark starts hidden, and SetStepValue decides later whether it shows.
            m_Checked.SetActive(false);
        }

        if (null == m_Icon || null == m_Amount || null == m_StepIcon || null == m_StapAmount || null == m_Checked)
        {
            GameMgr.Message.SimpleMsgBox("오류", "GridAncientFrameResource Icon(UISprite), Amount(UILabel), StepIcon(UISprite), StapAmount(UILabel) , m_Checked(GameObject)  들을 필요로 합니다.");
        }
    }

    /// <summary>
    /// Does nothing until the widget exists and SetStepValue has supplied a callback. The coroutine
    /// runs on the widget's own MonoBehaviour after the alpha is set to 0.
    /// </summary>
    public void SetTweenAlpha(int step)
    {
        if (null == m_Widget || null == m_ActionRecieveAni)
        {
            return;
        }

        m_Widget.alpha = 0f;
        m_Widget.StartCoroutine(CoAlphaTween(step));
    }

    IEnumerator CoAlphaTween(int step)
    {
        float curTime = 0f;
        yield return null; // NOTE : 한프레임 밀고 실행

        // Min(0.1, 0.5) is 0.1, so the fade lasts about 0.1 seconds of frame time.
        float tweeningAlphaTime = Mathf.Min(0.1f, 0.5f);
        while (curTime < tweeningAlphaTime)
        {
            curTime             += Time.deltaTime;
            float normalizeTime = curTime / tweeningAlphaTime;
            
            // Sin 그래프를 이용하여 빠른시작 > 느린 마지막 애니메이션을 적용(Easing)
            normalizeTime       = Mathf.Sin(Mathf.PI * 0.5f * normalizeTime );

            // Sin 그래프일 경우
            m_Widget.alpha      = Mathf.Lerp(0f, 1f, normalizeTime);
            // At half time the eased value is sin(pi/4), about 0.71, so alpha is about 0.71. The
            // widget stays hidden for the waiting frame, then fades in quickly and settles slowly.
            yield return null;
        }

        // Reports the inherited m_index and the step that was passed to SetTweenAlpha.
        if( m_ActionRecieveAni != null )
            m_ActionRecieveAni(m_index, step);
    }

    /// <summary>
    /// Shows the amount with comma grouping, tints the step label with the given color, and keeps
    /// the callback for the later fade. Checked cells turn all four visuals gray.
    /// </summary>
    public void SetStepValue(uint amount, Color color, bool bChecked, System.Action<int, int> endAnimation)
    {
        m_StandardCount = amount;
        GameMgr.Icon.SetIcon(m_StepIcon, IconMgr.Type.Common, "Icon_Ancient");
        m_StapAmount.text = UIMgr.MakeCommaNum(m_StandardCount);
        m_StapAmount.color = color;

        m_Checked.SetActive(bChecked);
        if (bChecked)
        {
            // Checked 된 애들은 흑백표시 되도록
            m_StapAmount.color      = m_Amount.color    = m_Icon.color = m_StepIcon.color = Color.gray;
        }
        else
        {
            // Unchecked cells reset the other three visuals to white, while the step label keeps
            // the color passed in.
            m_Amount.color    = m_Icon.color = m_StepIcon.color = Color.white;
        }

        m_ActionRecieveAni = endAnimation;
    }
}
