// Stand-in for NGUI's UIPanel / UIScrollView / UIDragScrollView / UIRoot: panels keep alpha, depth and view size; scroll views find their panel.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    // Clip region: centre x, y and size z (width), w (height); zero size means not clipped.
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    /// <summary>Raised when the clipped content moves (scrolling).</summary>
    public OnClippingMoved onClipMove;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Size of the visible area: the clip size, or the screen when not clipped.</summary>
    public Vector2 GetViewSize()
    {
        if (mClipRange.z > 0f && mClipRange.w > 0f) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>Rebuilds the draw calls; nothing is drawn here.</summary>
    public void Refresh() { }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>Moves the content back to its start; the panel reports the move to its listeners.</summary>
    public void ResetPosition()
    {
        if (panel != null && panel.onClipMove != null) panel.onClipMove(panel);
    }

    /// <summary>Keeps the content inside the view; without dragging it has not moved.</summary>
    public void UpdatePosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
    /// <summary>The scroll view dragged; when unset, the first one among the parents.</summary>
    [System.NonSerialized] public UIScrollView scrollView;

    protected virtual void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }
}

public class UIRoot : MonoBehaviour
{
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
}
