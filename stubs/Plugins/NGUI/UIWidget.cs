// Stand-in for NGUI's UIRect / UIWidget / UIDrawCall: widgets keep their colour, alpha, size, depth, pivot and anchor offsets.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side of a rect anchored to a target: the offset in pixels.</summary>
    public class AnchorPoint
    {
        public int absolute = 0;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
    /// <summary>The object the sides are anchored to (set by SetAnchor).</summary>
    [System.NonSerialized] protected GameObject anchorTarget;

    public abstract float alpha { get; set; }

    /// <summary>Anchors are laid out by the renderer, which is absent here.</summary>
    public void UpdateAnchors() { }
    public void ResetAndUpdateAnchors() { }
}

/// <summary>The draw call a widget ends up in.</summary>
public class UIDrawCall : MonoBehaviour
{
    public int renderQueue;
    public int sortingOrder;
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    protected bool mGray;

    /// <summary>Set when the widget is batched for drawing; nothing is drawn here, so it stays null.</summary>
    [System.NonSerialized] public UIDrawCall drawCall;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; MarkAsChanged(); }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    /// <summary>Width in pixels (at least 2).</summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    /// <summary>Height in pixels (at least 2).</summary>
    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Pivot rawPivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public virtual void MarkAsChanged() { }

    public virtual void MakePixelPerfect() { }

    /// <summary>Places the widget's rect: bottom-left corner (x, y) and size, in its parent's space.</summary>
    public void SetRect(float x, float y, float width, float height)
    {
        this.width = Mathf.RoundToInt(width);
        this.height = Mathf.RoundToInt(height);
        transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, transform.localPosition.z);
    }

    /// <summary>Anchors the four sides to the object with these pixel offsets.</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go;
        leftAnchor.absolute = left;
        bottomAnchor.absolute = bottom;
        rightAnchor.absolute = right;
        topAnchor.absolute = top;
    }

    /// <summary>Fits the box collider to the widget; there is no collider to fit here.</summary>
    public void ResizeCollider() { }

    /// <summary>Draws the widget in grey scale (or back in colour).</summary>
    public void GrayScale(bool gray = true)
    {
        mGray = gray;
        MarkAsChanged();
    }
}
