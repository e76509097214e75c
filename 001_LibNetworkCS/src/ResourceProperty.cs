
/// <summary>
/// Resource bit flags Gold 1, Wood 2 and Stone 4 that combine by OR, with None 0 for no flag set.
/// </summary>
public enum ResourceProperty
{
    None        = 0,
    Gold        = 1 << 0,
    Wood        = 1 << 1,
    Stone       = 1 << 2,
}
