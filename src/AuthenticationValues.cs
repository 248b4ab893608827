using System;


    /// <summary>
    /// Defines the AuthenticationMode to use for Photon
    /// </summary>
    public enum AuthModeOption
    {
        /// <summary>
        /// Implicit values 0, 1, 2 follow declaration order, so inserting or reordering members
        /// changes the number behind each name.
        /// </summary>
        Auth,
        AuthOnce,
        AuthOnceWss
    }

    /// <summary>Options for optional "Custom Authentication" services used with Photon. Used by OpResponseAuthenticate after connect.</summary>
    /// <remarks>Used by LoadBalancingPeer.OpAuthenticate, and its wrappers (e.g. LoadBalancingPeer.OpAuthenticateOnce).</remarks>
    public enum CustomAuthenticationType : byte
    {
        /// <summary>Use a custom authentification service. Currently the only implemented option.</summary>
        Custom = 0,

        /// <summary>Authenticates users by their Steam Account. Set auth values accordingly!</summary>
        Steam = 1,

        /// <summary>Authenticates users by their Facebook Account. Set auth values accordingly!</summary>
        Facebook = 2,

        /// <summary>Authenticates users by their Oculus Account and token.</summary>
        Oculus = 3,

        /// <summary>Authenticates users by their PSN Account and token.</summary>
        PlayStation = 4,

        /// <summary>Authenticates users by their Xbox Account and XSTS token.</summary>
        Xbox = 5,

        /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connect (more precisely for the underlying Authenticate operation).</summary>
        None = byte.MaxValue
    }


/// <summary>
/// Lists reasons for disconnects that are used in Photon's LoadBalancing (which includes
/// the Photon Cloud).
/// </summary>
public enum DisconnectCause
{
    /// <summary>Used server user limit disconnect by server.</summary>
    DisconnectByServerUserLimit = 1042,

    /// <summary>An exception occurred while trying to connect.</summary>
    ExceptionOnConnect = 1023,

    /// <summary>Timeout disconnect by server.</summary>
    DisconnectByServerTimeout = 1041,

    /// <summary>Logic disconnect by server.</summary>
    DisconnectByServerLogic = 1043,

    /// <summary>A general exception caused the disconnect.</summary>
    Exception = 1026,

    /// <summary>The authentication was rejected.</summary>
    InvalidAuthentication = 32767,

    /// <summary>The maximum of concurrent users was reached.</summary>
    MaxCcuReached = 32757,

    /// <summary>The region is not available for this application.</summary>
    InvalidRegion = 32756,

    /// <summary>A security exception occurred while trying to connect.</summary>
    SecurityExceptionOnConnect = 1022,

    /// <summary>Timeout disconnect by client.</summary>
    DisconnectByClientTimeout = 1040,

    /// <summary>An exception occurred while receiving.</summary>
    InternalReceiveException = 1039,

    /// <summary>The authentication ticket expired.</summary>
    AuthenticationTicketExpired = 32753,
}
