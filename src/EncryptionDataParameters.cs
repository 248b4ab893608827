/// <summary>Operation parameters used for the encryption protocol.</summary>
/// <remarks>Used in LoadBalancingPeer.OpExchangeKeysForEncryption()</remarks>
public static class EncryptionDataParameters
{
    /// <summary>Key for encryption mode which client and server should use. One of the options in <see cref="EncryptionMode"/></summary>
    public const byte Mode = 0;
    /// <summary>Key for second secret, used in secure secret exchange.</summary>
    public const byte Secret1 = 1;
    /// <summary>Key for third secret, used in secure secret exchange.</summary>
    public const byte Secret2 = 2;

}

/// <summary>Options for the encryption protocol.</summary>
/// <remarks>Used in <see cref="EncryptionDataParameters"/></remarks>
public enum EncryptionMode
{
    ///<summary>This is the default encryption mode: Messages get encrypted only on demand (when you send operations with the encrypt parameter set to true).</summary> 
    PayloadEncryption,
    ///<summary>With this encryption mode for UDP, the connection gets fully encrypted, including ACK and Ping datagrams.</summary> 
    DatagramEncryption = 10
}
