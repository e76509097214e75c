// Stand-in for NGUI's UIGrid / UITable / UIWrapContent: lay their children out in cells (inactive children are skipped).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Sorting sorting = Sorting.None;
    /// <summary>Cells per row; 0 puts every child in one row.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>NGUI springs children to their cells; here they are placed at once either way.</summary>
    public bool animateSmoothly = false;
    public Comparison<Transform> onCustomSort;
    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow = false;

    internal static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }
    internal static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    internal static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    /// <summary>Sorts keeping the child order of equal items.</summary>
    internal static List<Transform> StableSort(List<Transform> list, Comparison<Transform> cmp)
    {
        return list.OrderBy(t => t, Comparer<Transform>.Create(cmp)).ToList();
    }

    internal static List<Transform> Sorted(List<Transform> list, Sorting sorting, Comparison<Transform> custom)
    {
        switch (sorting)
        {
            case Sorting.Alphabetic: return StableSort(list, SortByName);
            case Sorting.Horizontal: return StableSort(list, SortHorizontal);
            case Sorting.Vertical: return StableSort(list, SortVertical);
            case Sorting.Custom: return custom != null ? StableSort(list, custom) : list;
            default: return list;
        }
    }

    /// <summary>The children (inactive ones too) in layout order.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++) list.Add(myTrans.GetChild(i));
        return Sorted(list, sorting, onCustomSort);
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    /// <summary>Parents the child to the grid and lays the grid out again.</summary>
    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        ResetPosition(GetChildList());
    }

    /// <summary>Takes the child out of the layout (it stays parented) and lays the rest out again.</summary>
    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }

    public virtual void Reposition()
    {
        ResetPosition(GetChildList());
    }

    /// <summary>Puts each active child in its cell: x by cellWidth, rows down by cellHeight after maxPerLine cells.</summary>
    protected void ResetPosition(List<Transform> list)
    {
        repositionNow = false;
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            if (t == null || !t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (maxPerLine > 0 && ++x >= maxPerLine)
            {
                x = 0;
                ++y;
            }
            else if (maxPerLine <= 0)
            {
                ++x;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Sorting sorting = Sorting.None;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    /// <summary>Set to lay the children out on the next LateUpdate.</summary>
    public bool repositionNow = false;

    /// <summary>The active children in layout order.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (t && t.gameObject.activeSelf) list.Add(t);
        }
        return UIGrid.Sorted(list, (UIGrid.Sorting)(int)sorting, onCustomSort);
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void LateUpdate()
    {
        if (repositionNow) Reposition();
    }

    /// <summary>Stacks the active children downwards, each taking the height of its widgets; then runs onReposition.</summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        float y = 0f;
        foreach (Transform t in GetChildList())
        {
            Vector3 pos = t.localPosition;
            t.localPosition = new Vector3(0f, -y, pos.z);
            y += NGUIMath.CalculateRelativeWidgetSize(t).y;
        }
        if (onReposition != null) onReposition();
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>Range of real indices the content may scroll through.</summary>
    public int minIndex = 0;
    public int maxIndex = 0;
    /// <summary>Asked to fill a child for a real index.</summary>
    public OnInitializeItem onInitializeItem;

    protected int itemSize = 100;
    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal = false;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        if (mPanel != null) mPanel.onClipMove = OnMove;
    }

    /// <summary>The panel's content moved; the children would wrap round here.</summary>
    protected virtual void OnMove(UIPanel panel) { }

    /// <summary>Collects the children, orders them along the scroll direction and lays them out again.</summary>
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; i++) mChildren.Add(mTrans.GetChild(i));
        List<Transform> sorted = UIGrid.StableSort(mChildren, mHorizontal ? (Comparison<Transform>)UIGrid.SortHorizontal : UIGrid.SortVertical);
        mChildren.Clear();
        mChildren.AddRange(sorted);
        ResetChildPositions();
    }

    /// <summary>Finds the scroll view (and its panel) this content sits in; false when there is none.</summary>
    protected bool CacheScrollView()
    {
        mTrans = transform;
        mScroll = NGUITools.FindExistingInParents<UIScrollView>(gameObject);
        if (mScroll != null)
        {
            mPanel = mScroll.panel;
        }
        else
        {
            mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        }
        if (mScroll == null) return false;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>Puts child i at i * itemSize along the scroll direction (down for vertical) and asks for its content.</summary>
    protected void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    protected void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = mHorizontal
            ? Mathf.RoundToInt(item.localPosition.x / itemSize)
            : Mathf.RoundToInt(item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
