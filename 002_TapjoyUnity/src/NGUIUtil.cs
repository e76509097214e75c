/*
 * Helpers for NGUI lists and layout. UI_Data stores loose scalar values on a GameObject. GridPool
 * reuses frames of type T that are cloned from a hidden template: it parks them under a hidden
 * pool object and moves them into a UIGrid. WrapContentPool builds slot instances for a
 * PSWrapContent list and turns wrapping on only when the data outnumbers the slots. ViewControl
 * spins a shown model by dragging and plays an action on click. NGUIUtil places widgets by edge
 * alignment, pushes a widget back inside a rect, and parses hex colors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_Data : MonoBehaviour
{
    [HideInInspector]
    public bool m_Bool         = false;
    [HideInInspector]
    public Int16 m_Int16       = 0;
    [HideInInspector]
    public Int32 m_Int32       = 0;
    [HideInInspector]
    public Int32 m_SubInt32       = 0;
    [HideInInspector]
    public Int64 m_Int64       = 0;
    [HideInInspector]
    public UInt16 m_UInt16     = 0;
    [HideInInspector]
    public UInt16 m_SubUInt16     = 0;
    [HideInInspector]
    public UInt32 m_UInt32     = 0;
    [HideInInspector]
    public UInt32 m_SubUInt32     = 0;
    [HideInInspector]
    public UInt64 m_UInt64     = 0;
    [HideInInspector]
    public UInt64 m_SubUInt64     = 0;
}

/// <summary>
/// Each frame's position in m_PoolList equals its m_index. GetFrameInstance hands out the frame at
/// the current grid child count, and AddToGrid puts it into the grid, so calling the two in that
/// order moves forward one frame at a time.
/// </summary>
public class GridPool<T> where  T : GridFrameBase
{
    //-----------------------------------------------------//
    public GridPool(Transform pool, Transform baseFrame, Transform grid, Transform scrollView = null)
    {
        m_Pool = pool.gameObject;
        m_BaseFrame = baseFrame.gameObject;
        m_Grid = grid.GetComponent<UIGrid>();
        if( scrollView )
            m_ScrollView = scrollView.GetComponent<UIScrollView>();
        m_Pool.SetActive(false);
        m_BaseFrame.SetActive(false);
    }

    public UIScrollView ScrollView
    {
        get
        {
            return m_ScrollView;
        }
    }
    public UIGrid Grid
    {
        get
        {
            return m_Grid;
        }
    }
    public int GridCount
    {
        get
        {
            return m_Grid == null ? 0 : m_Grid.transform.childCount;
        }
    }
    public List<Transform> GridChildListRawData
    {
        get
        {
            return m_Grid == null ? null : m_Grid.GetChildList();
        }
    }

    public Vector3 GridPos
    {
        get
        {
            return null == m_Grid ? Vector3.zero : m_Grid.transform.localPosition;
        }
        set
        {
            if (null == m_Grid)
            {
                return;
            }
            m_Grid.transform.localPosition = value;
        }
    }
    public float GridHeight
    {
        get
        {
            return m_Grid == null ? 0 : m_Grid.cellHeight;
        }
    }

    /// <summary>
    /// Moves every grid child back under the hidden pool and clears the pooled frame at the same
    /// position. With keepList false, those frames are also destroyed and the list is emptied, so
    /// the next GetFrameInstance builds new ones.
    /// </summary>
    public void ClearGrid(bool keepList = true)
    {
        List<Transform> childList = m_Grid.GetChildList();
        for (int i = 0; i < childList.Count; ++i)
        {
            childList[i].parent = m_Pool.transform;
            m_PoolList[i].Clear();
            if( !keepList )
                m_PoolList[i].Destroy();
        }
        if (!keepList)
        {
            m_PoolList.Clear();
        }

    }
    /// <summary>
    /// Names the object after its index, then plays its tween and adds it to the grid.
    /// </summary>
    public void AddToGrid(T frame)
    {
        UIMgr.PlayTweenAnimation(frame.m_tr.gameObject, true);
        frame.m_tr.gameObject.name = frame.m_index.ToString();
        m_Grid.AddChild(frame.m_tr);
    }
    /// <summary>
    /// Returns false if the target is not in the pool or not a child of the grid. Otherwise it
    /// removes the target from both and destroys it at once.
    /// </summary>
    public bool RemoveChild(T target)
    {
        int index = m_PoolList.IndexOf(target);
        if (index == -1)
        {
            return false;
        }
        List<Transform> childList = Grid.GetChildList();
        for (int i = 0; i < childList.Count; ++i)
        {
            if( childList[i] == target.m_tr )
            {
                Grid.RemoveChild(childList[i]);
                m_PoolList.RemoveAt(index);
                GameObject.DestroyImmediate(childList[i].gameObject);
                return true;
            }
        }
        return false;
    }
    public void SetLockScroll(bool set)
    {
        if(null == m_ScrollView)
        {
            return;
        }
        // Locking disables the scroll view, and unlocking enables it.
        m_ScrollView.enabled = false == set;
    }
    /// <summary>
    /// With smooth animation, children are first snapped to the local origin so that Reposition
    /// slides them out from there. Otherwise the scroll view is reset before the grid is laid out.
    /// </summary>
    public void RefreshGrid()
    {
        if (m_Grid.animateSmoothly)
        {
            for (int i = 0; i < m_Grid.GetChildList().Count; ++i)
            {
                Transform go = m_Grid.GetChild(i);
                go.localPosition = Vector3.zero;
            }
        }
        else if( m_ScrollView )
        {
            m_ScrollView.ResetPosition();
        }
        m_Grid.Reposition();
    }
    public void SetCustomSort(Comparison<Transform> fnSort)
    {
        if (null != fnSort )
        {
            m_Grid.onCustomSort = fnSort;
        }
    }

    /// <summary>
    /// Returns null when the index is at or past the grid's child count.
    /// </summary>
    public T GetFrameByIndex(int index)
    {
        if (m_Grid.GetChildList().Count <= index)
        {
            return null;
        }
        return m_PoolList[index];
    }
    /// <summary>
    /// Example: with 2 grid children and 2 pooled frames, one frame is created, it gets m_index 2,
    /// and it is returned. T must have a constructor taking a GameObject and a Transform, or
    /// Activator.CreateInstance throws.
    /// </summary>
    public T GetFrameInstance()
    {
        int Count = m_Grid.transform.childCount;
        if (null == m_PoolList)
        {
            m_PoolList = new List<T>();
        }
        while (m_PoolList.Count <= Count)
        {
            m_PoolList.Add((T) System.Activator.CreateInstance(typeof(T), GameObject.Instantiate(m_BaseFrame), m_Pool.transform));
        }
        m_PoolList[Count].m_index = Count;
        return m_PoolList[Count];
    }

    /// <summary>
    /// Children of parent are found by name. An empty scrollView name means no scroll view is used.
    /// </summary>
    public static GridPool<T> CreateInstance(Transform parent, string pool, string baseFrame, string grid = "Grid", string scrollView = "")
    {
        if( string.IsNullOrEmpty(scrollView) )
        {
            return new GridPool<T>(parent.Find(pool), parent.Find(baseFrame), parent.Find(grid), null);
        }
        else
        {
            return new GridPool<T>(parent.Find(pool), parent.Find(baseFrame), parent.Find(grid), parent.Find(scrollView));
        }
    }

    //-----------------------------------------------------//
    GameObject      m_Pool      = null;
    GameObject      m_BaseFrame = null;
    UIGrid          m_Grid      = null;
    UIScrollView    m_ScrollView = null;

    List<T> m_PoolList = new List<T>();
};

/// <summary>
/// A component on each cloned slot. m_TR must be assigned, because SetActive, and therefore Init,
/// uses it.
/// </summary>
public class WrapContentSlot : UIDragScrollView
{
    public Transform m_TR;

    public virtual void Init()
    {
        SetActive(true);
    }
    public void SetActive(bool bActive)
    {
        m_TR.gameObject.SetActive(bActive);
    }
}

/// <summary>
/// Slots are created only through AddSlot. The slot count is the length of m_BaseFrameList, which
/// ClearList empties.
/// </summary>
public class WrapContentPool<T> where T : WrapContentSlot
{
    GameObject  m_BaseFrame     = null;
    PSWrapContent m_WrapContent = null;
    UIGrid      m_Grid          = null;
    UIScrollView m_ScrollView   = null;
    List<T> m_BaseFrameList = new List<T>();
    public int m_SlotCount
    {
        get
        {
            return m_BaseFrameList.Count;
        }
    }
    public UIScrollView ScrollView
    {
        get
        {
            return m_ScrollView;
        }
    }
    public Vector3 GridPos
    {
        get
        {
            return null == m_WrapContent ? Vector3.zero : m_WrapContent.transform.localPosition;
        }
        set
        {
            if (null == m_WrapContent)
            {
                return;
            }
            m_WrapContent.transform.localPosition = value;
        }
    }

    /// <summary>
    /// The grid and the PSWrapContent must sit on the same gridTR. Wrapping starts off until
    /// AddSlot decides, and the template is hidden.
    /// </summary>
    public WrapContentPool(GameObject baseFrame, UIScrollView scrollView, Transform gridTR, UIWrapContent.OnInitializeItem OnInitializeItem)
    {
        m_BaseFrame     = baseFrame.gameObject;
        m_WrapContent   = gridTR.GetComponent<PSWrapContent>();
        m_Grid          = gridTR.GetComponent<UIGrid>();
        m_ScrollView    = scrollView;
        m_BaseFrame.SetActive(false);
        m_WrapContent.onInitializeItem = OnInitializeItem;
        m_WrapContent.enabled = false;
    }
    /// <summary>
    /// Example with defaultCount 5: dataCount 3 turns wrapping off and rebuilds the list to 3 slots
    /// unless it already has 3. dataCount 20 turns wrapping on and adds 5 slots, or none if 5
    /// already exist. A change of mode clears every existing slot first.
    /// </summary>
    public void AddSlot(int dataCount, int defaultCount)
    {
        /// dataCount를 다 띄울 수 있으면 EnableWrapContent = false
        bool EnableWrapContent = true;

        /// 추가 해줄 프레임 개수
        int AddCount = 0;

        if (dataCount < defaultCount)
        {
            EnableWrapContent = false;
            if( dataCount != m_BaseFrameList.Count )
            {
                ClearList();
                AddCount = dataCount;
            }
        }
        else
        {
            if( defaultCount == m_BaseFrameList.Count )
            {
                AddCount = 0;
            }
            else
            {
                AddCount = defaultCount;
            }
        }

        /// wrapContent On : Off할 경우 처음부터 다시 사용하도록 함.
        if (EnableWrapContent != m_WrapContent.enabled)
        {
            ClearList();
        }

        /// WrapContent 기능 On/Off, 
        /// WrapContent off : UIPanel에서 자동으로 ScrollBar 조정함.
        /// WrapContent on  : WrapContent 기능에서 ScrollBar 조정함.
        if ( EnableWrapContent)
        {
            m_WrapContent.enabled = true;
            // Example: dataCount 20 gives an index range of -19 to 0.
            m_WrapContent.minIndex = -(dataCount-1);
            m_WrapContent.maxIndex = 0;
        }
        else
        {
            m_WrapContent.enabled = false;
        }

        for (int i = 0; i < AddCount; ++i)
        {
            GameObject inst = GameObject.Instantiate(m_BaseFrame);
            T newSlot   = inst.GetComponent<T>();
            if (null != newSlot)
            {
                // Each clone is registered with both the grid and the wrap content. It is then
                // reparented, with its position and scale reset, so the template's transform
                // values do not carry over.
                m_Grid.AddChild(inst.transform);
                m_WrapContent.AddChild(inst.transform);

                inst.transform.parent           = m_Grid.transform;
                inst.transform.localPosition    = Vector3.zero;
                inst.transform.localScale       = Vector3.one;
                
                m_BaseFrameList.Add(newSlot);
            }
        }
        Reposition();
    }
    /// <summary>
    /// Uses DestroyImmediate so the grid's child count drops within the same frame, before any
    /// slots are added again.
    /// </summary>
    public void ClearList()
    {
        List<Transform> arrTransform = m_Grid.GetChildList();
        for (int i = 0; i < arrTransform.Count; ++i)
        {
            m_WrapContent.RemoveChild(arrTransform[i]);
            m_Grid.RemoveChild(arrTransform[i]);
            GameObject.DestroyImmediate(arrTransform[i].gameObject);
        }
        m_BaseFrameList.Clear();
        Reposition();
    }
    public void SetLockScroll(bool set)
    {
        if (null == m_ScrollView)
        {
            return;
        }
        m_ScrollView.enabled = false == set;
    }
    /// <summary>
    /// The order is: wrap content sorts its items, the grid lays them out, and the scroll view is
    /// reset to match.
    /// </summary>
    public void Reposition()
    {
        if (m_WrapContent)
        {
            m_WrapContent.SortBasedOnScrollMovement();
        }
        if (m_Grid)
        {
            m_Grid.Reposition();
        }

        if (m_ScrollView)
        {
            m_ScrollView.ResetPosition();
        }
    }

    public void SetCustomSort(Comparison<Transform> fnSort)
    {
        if (null != fnSort)
        {
            m_WrapContent.onCustomSort = fnSort;
        }
    }

    /// <summary>
    /// Returns null for an index at or past the slot count.
    /// </summary>
    public T GetSlot(int index)
    {
        if (m_BaseFrameList.Count > index)
        {
            return m_BaseFrameList[index];
        }
        return null;
    }
};

/// <summary>
/// Update keeps looking for an ObjectBase under m_ViewTransform until one is found. OnEnable clears
/// it, so it is found again after each re-enable.
/// </summary>
public class ViewControl : MonoBehaviour
{
    public Transform m_ViewTransform = null;

    ObjectBase m_ObjectBase = null;
    void OnEnable()
    {
        m_ObjectBase = null;
    }
    private void Update()
    {
        if( m_ObjectBase == null )
        {
            m_ObjectBase = m_ViewTransform.GetComponentInChildren<ObjectBase>();
        }
    }
	
    void OnDrag( Vector2 _Delta )
    {
        if( m_ViewTransform == null )
        {
            return;
        }
        if( null == m_ObjectBase )
        {
            return;
        }
        if( m_ObjectBase.IsStructure() )
        {
            return;
        }
         
        // Every child turns about the up axis by -0.4 degrees per unit of horizontal drag. For
        // example, a delta.x of 50 gives -20 degrees. Structures do not turn.
        for( int i = 0; i < m_ViewTransform.childCount; i++ )
        {
            m_ViewTransform.GetChild( i ).Rotate( Vector3.up, -_Delta.x * 0.4f );
        }
    }

    void OnClick()
    {
        if( null == m_ObjectBase || !m_ObjectBase.m_Animator )
        {
            return;
        }
        // The integer Range excludes its upper bound, so iRand is 1 or 2. That picks trigger
        // Action_01 or Action_02 for creatures, and sound Action1 or Action2 for any object.
        int iRand = UnityEngine.Random.Range( 1, 3 );

        if (m_ObjectBase.IsCreature())
        {
            m_ObjectBase.m_Animator.SetTrigger(string.Format("Action_0{0}", iRand));
        }

        m_ObjectBase.PlayObjectSound( string.Format( "Action{0}", iRand ) );
    }
}

public class NGUIUtil
{
    /// <summary>
    /// Horizontal flags use the low bits and vertical flags start at 256, so one value of each can
    /// be combined with |. Middle is the same value as HCenter.
    /// </summary>
    public enum UIAlign
    {
        Left    = 1,
        HCenter = 2,
        Right   = 4,
        Top     = 256,
        VCenter = 512,
        Bottom  = 1024,

        TopLeft     = Top | Left,
        TopRight    = Top | Right,
        BottomLeft  = Bottom | Left,
        BottomRight = Bottom | Right,

        Center      = HCenter | VCenter,
        Middle      = HCenter,
    };
    
    /// <summary>
    /// Returns the offset from the widget's center to the chosen edge or corner, using half the
    /// width and height. Left takes precedence over Right, and Top over Bottom, while the centre
    /// flags add nothing. Example: a 100x40 widget with TopRight gives (50, 20, 0). Without a
    /// UIWidget the result is zero.
    /// </summary>
    static public Vector3 GetAlignVec(Transform widget, int align = (int)UIAlign.Center)
    {
        Vector3 ret = Vector3.zero;

        UIWidget targetWidget = widget.GetComponent<UIWidget>();
        if (null == targetWidget)
        {
            return ret;
        }

        float width = targetWidget.width * 0.5f;
        float height = targetWidget.height * 0.5f;
        if ((align & (int)UIAlign.Left) != 0)
        {
            ret.x -= width;
        }
        else if ((align & (int)UIAlign.Right) != 0)
        {
            ret.x += width;
        }

        if ((align & (int)UIAlign.Top) != 0)
        {
            ret.y += height;
        }
        else if ((align & (int)UIAlign.Bottom) != 0)
        {
            ret.y -= height;
        }

        return ret;
    }

    static public void MoveWidgetByAlign(Transform targetWidget, int targetAlign, Transform sourceWidget, int sourceAlign)
    {
        MoveWidgetByAlign(targetWidget, targetAlign, sourceWidget, sourceAlign, Vector3.zero);
    }

    /// <summary>
    /// Places source on target's world position, then shifts it by target's edge offset minus
    /// source's own. Example: a 100-wide target aligned Right and a 40-wide source aligned Left
    /// gives +50 - (-20) = +70, so the source's left edge meets the target's right edge.
    /// </summary>
    static public void MoveWidgetByAlign(Transform targetWidget, int targetAlign, Transform sourceWidget, int sourceAlign, Vector3 addVector)
    {
		if (null == targetWidget)
		{
			return;
		}
		if (null == sourceWidget)
		{
			return;
		}

        // center 말고 다른 pivot을 가진 ui 오브젝트의 경우에 정확하게 정렬되지 않으므로 에러메시지 출력
        UIWidget targetWidget_ = targetWidget.GetComponent<UIWidget>();
        // The message box only warns. The move still happens with the wrong pivot.
        if (null != targetWidget_ && targetWidget_.rawPivot != UIWidget.Pivot.Center)
        {
            GameMgr.Message.SimpleMsgBox("Error", "targetWidget {0} pivot not center in MoveWidgetByAlign()", targetWidget_.name);
        }
        UIWidget sourceWidget_ = sourceWidget.GetComponent<UIWidget>();
        if (null != sourceWidget_ && sourceWidget_.rawPivot != UIWidget.Pivot.Center)
        {
            GameMgr.Message.SimpleMsgBox("Error", "sourceWidget {0} pivot not center in MoveWidgetByAlign()", sourceWidget_.name);
        }

        sourceWidget.position = targetWidget.position;
        Vector3 localPos = sourceWidget.localPosition;
        localPos += GetAlignVec(targetWidget, targetAlign);
        localPos -= GetAlignVec(sourceWidget, sourceAlign);
        localPos += addVector;

        sourceWidget.localPosition = localPos;
    }

    /// <summary>
    /// rect must be in the same local space as the widget's localPosition, and the widget is
    /// treated as centered. Example: for a rect spanning x 0..100, a 20-wide widget at x 95 spans
    /// 85..105 and is shifted by -5. Horizontally, a widget wider than the rect is aligned to its
    /// left. Vertically, a taller widget is aligned to its bottom, and top overflow is checked
    /// before bottom.
    /// </summary>
    static public void RepositionWidgetInRect(UIWidget uiWidget, Rect rect)
    {
        if (null == uiWidget)
        {
            return;
        }
        Rect widgetRect = new Rect(new Vector2(uiWidget.transform.localPosition.x - uiWidget.width * 0.5f, uiWidget.transform.localPosition.y - uiWidget.height * 0.5f)
            , new Vector2(uiWidget.width, uiWidget.height));
        if (widgetRect.xMin >= rect.xMin && widgetRect.xMax <= rect.xMax && widgetRect.yMin >= rect.yMin && widgetRect.yMax <= rect.yMax)
        {
            // 모두 이미 충족
            return;
        }

        Vector3    newWidgetPos = new Vector3();
        
        if (rect.width <= widgetRect.width)
        {
            newWidgetPos.x = (rect.xMin - widgetRect.xMin);
        }
        else if (rect.xMin > widgetRect.xMin)
        {
            newWidgetPos.x = (rect.xMin - widgetRect.xMin);
        }
        else if (rect.xMax < widgetRect.xMax)
        {
            newWidgetPos.x = (rect.xMax - widgetRect.xMax);
        }
        if (rect.height <= widgetRect.height)
        {
            newWidgetPos.y = (rect.yMin - widgetRect.yMin);
        }
        else if (rect.yMax < widgetRect.yMax)
        {
            newWidgetPos.y = (rect.yMax - widgetRect.yMax);
        }
        else if (rect.yMin > widgetRect.yMin)
        {
            newWidgetPos.y = (rect.yMin - widgetRect.yMin);
        }

        uiWidget.transform.localPosition            += newWidgetPos;    // 충족하지 못한 경우
    }

    /// <summary>
    /// Strips "0x" and "#", then reads RRGGBB and an optional AA. Example: "#FF8000" gives r 255, g
    /// 128, b 0, a 255. Fewer than six hex digits makes Substring throw, and non-hex digits make
    /// byte.Parse throw.
    /// </summary>
    static public Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = 255;
        if (hex.Length == 8)
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }
}
