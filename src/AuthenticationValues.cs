using ExitGames.Client.Photon;
using UnityEngine;
#if UNITY_FACEBOOK
using Facebook.Unity;
#endif

public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}

public static class EncryptionDataParameters  // keys for encryption setup
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption,
    DatagramEncryption = 10
}
