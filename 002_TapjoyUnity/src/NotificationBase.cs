/// <summary>
/// 각 플랫폼에 맞춰 구현
/// </summary>
public abstract class NotificationBase
{
    protected bool _IsInit;

    abstract public bool Init();
    abstract public void Destroy();
    abstract public void Update();

    /// <summary>
    /// Schedules a push either for an absolute time or after a delay in seconds, and returns
    /// whether it was scheduled.
    /// </summary>
    abstract public bool LocalNotification(int id, string title, string body, string slider, System.DateTime dateTime);
    abstract public bool LocalNotification(int id, string title, string body, string slider, int seconds);

    abstract public void CancelNotification(int id);
    /// <summary>
    /// Virtual with an empty body, so subclasses may leave it out.
    /// </summary>
    virtual public void CancelAllNotification() { }
}
