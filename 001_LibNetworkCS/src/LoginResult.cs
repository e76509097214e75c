
/// <summary>
/// Login outcome as an int: Success 0, DeleteReady 1, Blocked 2.
/// </summary>
public enum LoginResult
{
    Success = 0,
    DeleteReady = 1,
    ReadyForDelete = DeleteReady,
    Blocked = 2,
}
