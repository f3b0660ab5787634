namespace Gateways;

/// <summary>A betting gateway: its keys, its poll interval and its settings.</summary>
internal abstract class GatewayHandler
{
    /// <summary>In milliseconds.</summary>
    public int Interval;

    public ApiModels.ApiResponse Config;

    public abstract string GetAccessKey();

    public abstract string GetSecretKey();

    public abstract string GetDefaultKey();
}
