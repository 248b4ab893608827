/// <summary>
/// Available connection states.
/// </summary>
public enum ConnectionState
{
    /// <summary>Not connected.</summary>
    Disconnected,

    /// <summary>Connection is being established.</summary>
    Connecting,

    /// <summary>Connection is established.</summary>
    Connected,

    /// <summary>Connection is being closed.</summary>
    Disconnecting,

    /// <summary>The application is being initialized.</summary>
    InitializingApplication
}
