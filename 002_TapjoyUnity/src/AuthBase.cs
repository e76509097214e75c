/*
 * Defines the contract for a publisher login backend, which is created for one PublisherType fixed
 * by the constructor. Subclasses must supply profile, token, login-state and user-identity
 * queries. Lifecycle, login, friend, pause and push hooks are virtual and default to doing nothing
 * or returning true.
 */
using System.Collections.Generic;

public abstract class AuthBase
{
    public delegate void OnLoggedInResultDelegate(AuthBase auth);
    /// <summary>
    /// Nothing in this class invokes this callback; it hands the backend itself to the subscriber.
    /// </summary>
    public OnLoggedInResultDelegate OnLoggedInResult { get; set; }

    protected PublisherType m_Type = PublisherType.PUBLISHER_NONE;
    public PublisherType Type { get { return m_Type; } }

    protected AuthBase(PublisherType type)
    {
        m_Type = type;
    }

    /// <summary>
    /// The defaults for Init, Login and the Friend methods return true, so a subclass that does not
    /// override them reports success.
    /// </summary>
    public virtual bool Init()
    {
        return true;
    }
    public virtual void Destroy()
    { }
    public virtual bool Login(bool guest = false)
    {
        return true;
    }
    public virtual void Logout(bool byUser = false)
    { }
    public virtual void Unregister()
    { }
    public abstract void SetProfile(object profile);
    public abstract void SetAccessToken(string token);
    public abstract bool IsLoggedIn();
    public abstract bool IsGuest();
    public abstract List<object> GetLoggedInList();
    public abstract long UserNo();
    public abstract string UserID();
    public abstract string Token();
    public virtual bool FriendList()
    {
        return true;
    }
    public virtual bool FriendInvite(string url)
    {
        return true;
    }
    public virtual bool FriendMessage(int index = -1)
    {
        return true;
    }
    public virtual void onPause()
    { }
    public virtual void onResume()
    { }
    public virtual void SelectRace(long characterNo)
    { }
    public virtual void SetPushNotification(bool set)
    { }
    public virtual void SetPushNotification(PushType pushType)
    { }
}
