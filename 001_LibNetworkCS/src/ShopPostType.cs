/// <summary>
/// Two values: Now is 0, and Max, the count, is 1.
/// </summary>
public enum ShopPostType : byte
{
    Now,
    Max
}
