/// <summary>
/// Five connection states numbered 0 to 4, Disconnected being the default.
/// </summary>
public enum ConnectionState
{
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4
}
