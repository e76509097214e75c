using System.Text;

public enum ResourceType : byte
{
    Money   = 0,
    Rune    = 1,
    Cash    = 2,
    
    /// <summary>
    /// Max is the count of resource types (3), not a real type.
    /// </summary>
    Max     = 3,
}
