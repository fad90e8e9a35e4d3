/*
 * Wraps the Adjust Unity SDK behind one shared instance. InitSDK builds a config from loosely
 * typed arguments, registers this object's attribution handler and starts the SDK; after that,
 * each event method builds an AdjustEvent and hands it to Adjust.trackEvent. The toggle methods
 * pass straight through to the SDK. Attribution updates arrive through the callback, which logs
 * them and keeps the latest as an AdjustAttributionData.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;

namespace AdjustSDK
{
  public class AdjustManager
  {
    private static AdjustManager _instance;
    private AdjustAttributionData _adjustAttributionData;

    public AdjustManager()
    {
      
    }

    /// <summary>
    /// Created lazily on first access; every later read returns that same object.
    /// </summary>
    public static AdjustManager Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new AdjustManager();
        }
        return _instance;
      }
    }

    /// <summary>
    /// Expects at least three arguments in this order: app token string, AdjustEnvironment,
    /// AdjustLogLevel. Fewer throws IndexOutOfRangeException and a wrong type throws
    /// InvalidCastException.
    /// </summary>
    public void InitSDK(params object[] objs)
    {
      AdjustConfig adjustConfig = new AdjustConfig(
        (string)objs[0], // appToken
        (AdjustEnvironment)objs[1] // environment
        );
      adjustConfig.setLogLevel((AdjustLogLevel)objs[2]);
      adjustConfig.setAttributionChangedDelegate(AttributionChangedCallback, "Adjust");
      Adjust.start(adjustConfig);
    }


    public  void SetSimpleEvent(string eventName)
    {
      AdjustEvent adjustEvent = new AdjustEvent(eventName);
      Adjust.trackEvent(adjustEvent);
    }

    public void SetRevenueEvent(string eventName, int Amount, string Currency)
    {
      AdjustEvent adjustEvent = new AdjustEvent(eventName);
      adjustEvent.setRevenue(Amount, Currency);
      Adjust.trackEvent(adjustEvent);
    }

    public void SetCallbackEvent(string eventName, Dictionary<string, string> callbackDic)
    {
      AdjustEvent adjustEvent = new AdjustEvent(eventName);
      // A null dictionary throws here before anything is tracked; an empty one tracks the event
      // with no extra parameters.
      foreach (KeyValuePair<string, string> keyValuePair in callbackDic)
      {
        adjustEvent.addCallbackParameter(keyValuePair.Key, keyValuePair.Value);
      }
      Adjust.trackEvent(adjustEvent);
    }

    public void SetPartnerEvent(string eventName, Dictionary<string, string> callbackDic)
    {
      AdjustEvent adjustEvent = new AdjustEvent(eventName);
      foreach (KeyValuePair<string, string> keyValuePair in callbackDic)
      {
        adjustEvent.addPartnerParameter(keyValuePair.Key, keyValuePair.Value);
      }
      Adjust.trackEvent(adjustEvent);
    }

    public void SetOfflineMode(bool OfflineMode)
    {
      Adjust.setOfflineMode(OfflineMode);
    }

    public void SetEnabled(bool enable)
    {
      Adjust.setEnabled(enable);
    }

    public void SetDeviceToken(string deviceToken)
    {
      Adjust.setDeviceToken(deviceToken);
    }

    public void GdprForgetMe()
    {
      Adjust.gdprForgetMe();
    }


    /// <summary>
    /// Each call replaces the stored snapshot with one built from the newest attribution; null
    /// tracker fields are skipped in the log.
    /// </summary>
    public  void AttributionChangedCallback(AdjustAttribution attributionData)
    {
      Debug.LogError("Attribution changed!");
      if (attributionData.trackerName != null)
      {
        Debug.LogError("Tracker name: " + attributionData.trackerName);
      }

      if (attributionData.trackerToken != null)
      {
        Debug.LogError("Tracker token: " + attributionData.trackerToken);
      }
      _adjustAttributionData = new AdjustAttributionData(attributionData);
    }
  }
}
