
/// <summary>
/// Client platform codes 0 to 3, with Max 4 and None 5 above them.
/// </summary>
public enum OSType : byte
{
    Android     = 0,
    iOS         = 1,
    Windows     = 2,
    Facebook    = 3,

    Max         = 4,
    None        = 5,
}
