/// <summary>
/// Bit flags that may be combined. Each member must use its own bit, with 1 &lt;&lt; 7 next.
/// </summary>
public enum StructureOption
{
    // 움직이지 않음
    Unmoveable		= 1 << 0,
    // 그리드 맵 사용안함.
    NotGridMap		= 1 << 1,
    GridPassThrough	= NotGridMap,
    // 타겟팅 안됨
    NoneTargeting	= 1 << 2,
    // 배틀중에서는 보이지 않음 : 트랩 오브젝트 등
    HideOnBattle	= 1 << 3,
    // 건설메뉴에 보이지 않음
    HideBuildMenu	= 1 << 4,
    // 불멸( 파괴 불가능 )
    Unbeatable		= 1 << 5,
    // 다른건물 위에 건설 가능 (몸달린 나무 건설 가능)
    Walkable		= 1 << 6,
}
