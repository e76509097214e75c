/*
 * Keeps the tinted renderers under this object drawing just after an NGUI widget, and fades their
 * tint alpha. Start caches each child renderer whose material has a tint colour, along with its
 * starting colour. Update reapplies the widget's draw-call queue plus an offset, and its sorting
 * order, only when they change. ResetAlpha restores the cached colours, and PlayAphaAni runs a
 * sine-eased fade in or out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeRenderQueue : MonoBehaviour
{
    private const string TintName = "_TintColor";

    [SerializeField]
    private UIWidget m_UIWidget;
    /// <summary>
    /// Sentinel values, so the first Update that sees a draw call applies the queue and order.
    /// </summary>
    private int m_RenderQueue = int.MinValue;
    private int m_SortingOrder = int.MinValue;

    [SerializeField]
    private int m_Offset = 1;

    private List<Renderer> m_Renderers = new List<Renderer>();
    private List<Color> m_FirstColor = new List<Color>();

    void Start()
    {
        if(m_UIWidget == null)
        {
            string hierarchyPathName = string.Empty;
            hierarchyPathName = UtilGameUI.PrintHirarachyPath(hierarchyPathName, gameObject);
            GameMgr.Message.SimpleMsgBox("Error", "m_UIWidget == null is {0} on ChangeRenderQueue.Start()", hierarchyPathName);
        }
        
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderers without the tint property are skipped, so m_Renderers and m_FirstColor
            // stay index-aligned for ResetAlpha.
            if (renderers[i].material.HasProperty(TintName) == false)
                continue;

            m_Renderers.Add(renderers[i]);
            m_FirstColor.Add(renderers[i].material.GetColor(TintName));
        }
    }

    void Update()
    {
        if (m_UIWidget == null)
            return;

        // Without a draw call there is nothing to follow yet, so the check simply repeats next
        // frame.
        if (m_UIWidget.drawCall == null)
            return;

        // Only a change in the widget's queue or sorting order triggers the hierarchy-wide update.
        if (m_UIWidget.drawCall.renderQueue == m_RenderQueue &&
            m_UIWidget.drawCall.sortingOrder == m_SortingOrder)
            return;

        UtilGameUI.ChangeRenderQueue(gameObject, m_UIWidget.drawCall.renderQueue + m_Offset, m_UIWidget.drawCall.sortingOrder);

        m_RenderQueue = m_UIWidget.drawCall.renderQueue;
        m_SortingOrder = m_UIWidget.drawCall.sortingOrder;
    }

    public void ResetAlpha()
    {
        for (int i = 0; i < m_Renderers.Count; i++)
        {
            m_Renderers[i].material.SetColor(TintName, m_FirstColor[i]);
        }
    }

    public void PlayAphaAni(bool active, float duration)
    {
        // Coroutines cannot start on an inactive object, so the fade is skipped and the alpha is
        // left as it is.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        StartCoroutine(CoAlphaAni(active, duration));
    }

    void ApplyAlpha(float alpha)
    {
        for (int i = 0; i < m_Renderers.Count; i++)
        {
            Color color = m_Renderers[i].material.GetColor(TintName);
            color.a = alpha;
            m_Renderers[i].material.SetColor(TintName, color);
        }
    }

    IEnumerator CoAlphaAni(bool active, float duration)
    {
        float curTime = 0.0f;
        yield return null;

        while (duration > curTime)
        {
            curTime += Time.deltaTime;
            float normalizeTime = (curTime / duration);
            // Sine easing: at half the duration the fade has covered sin(π/4) ≈ 0.71 of its range.
            normalizeTime = Mathf.Sin(Mathf.PI * 0.5f * normalizeTime);
            ApplyAlpha(Mathf.Lerp((active) ? 0.0f : 1.0f, (active) ? 1.0f : 0.0f, normalizeTime));
            yield return null;
        }

        // After the loop this is always true. It snaps to the exact end alpha, because once the
        // ratio passes 1 the sine drops back below 1.
        if (curTime >= duration)
        {
            ApplyAlpha((active) ? 1.0f : 0.0f);
        }
    }
}
