
/// <summary>
/// Resource production source: Home 0 or Occupation 1.
/// </summary>
public enum PcBuffResourceProductKind : byte
{
    Home        = 0,
    HOME        = Home,
    Occupation  = 1,
    OCCUPATION  = Occupation,
}
