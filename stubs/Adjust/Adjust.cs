// Stand-in for the Adjust SDK (com.adjust.sdk, attribution): Adjust, AdjustConfig, AdjustEvent, AdjustAttribution, AdjustEnvironment, AdjustLogLevel. Accepts every call and sends nothing; no attribution ever arrives.
using System;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production,
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress,
    }

    public class AdjustAttribution
    {
        public string adid { get; set; }
        public string network { get; set; }
        public string adgroup { get; set; }
        public string campaign { get; set; }
        public string creative { get; set; }
        public string clickLabel { get; set; }
        public string trackerName { get; set; }
        public string trackerToken { get; set; }
    }

    /// <summary>
    /// Takes the settings and keeps none: the attribution delegate is never called, since nothing is sent.
    /// </summary>
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
        }
    }

    /// <summary>
    /// Takes the event's revenue and parameters and keeps none; tracking it sends nothing.
    /// </summary>
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
        }

        public void setRevenue(double amount, string currency)
        {
        }

        public void addCallbackParameter(string key, string value)
        {
        }

        public void addPartnerParameter(string key, string value)
        {
        }
    }

    /// <summary>
    /// Every call is accepted and nothing leaves the device.
    /// </summary>
    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }

        public static void setOfflineMode(bool enabled)
        {
        }

        public static void setEnabled(bool enabled)
        {
        }

        public static void setDeviceToken(string deviceToken)
        {
        }

        public static void gdprForgetMe()
        {
        }
    }
}
