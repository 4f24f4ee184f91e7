// Analytics stand-in: the analytics SDK can't be had here. The scripts only name its namespace.
namespace GameAnalyticsSDK
{
    internal static class Namespace { }
}
