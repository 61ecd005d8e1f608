using System.Runtime.InteropServices;

public class ShareiOSBridge
{
    /// <summary>
    /// __Internal resolves these from the app binary, so the native functions exist only in iOS
    /// builds.
    /// </summary>
    [DllImport("__Internal", EntryPoint="_TAG_ShareTextWithImage")]
    private static extern void _TAG_ShareTextWithImage(string iosPath, string message);
    [DllImport("__Internal", EntryPoint="_TAG_ShareSimpleText")]
    private static extern void _TAG_ShareSimpleText(string message);

    public static void ShareSimpleText(string message)
    {
#if UNITY_IOS
        _TAG_ShareSimpleText(message);
#endif
    }

    public static void ShareTextWithImage(string imagePath, string message)
    {
#if UNITY_IOS
        _TAG_ShareTextWithImage(imagePath, message);
#endif
    }

   
}
