/*
 * Copies each field of an SDK attribution result into settable string properties and keeps the
 * source object too, so later code holds one snapshot of that attribution.
 */
using UnityEngine;
using com.adjust.sdk;

namespace AdjustSDK
{
  public class AdjustAttributionData
  {
    public string adid { get; set; }
    public string network { get; set; }
    public string adgroup { get; set; }
    public string campaign { get; set; }
    public string creative { get; set; }
    public string clickLabel { get; set; }
    public string trackerName { get; set; }
    public string trackerToken { get; set; }

    public AdjustAttribution adjustAttribution;
    public AdjustAttributionData(AdjustAttribution adjustAttribution = default(AdjustAttribution))
    {
      // With no argument or a null one, nothing is copied, so every property and the stored source
      // stay null.
      if (adjustAttribution != null)
      {
        this.adjustAttribution = adjustAttribution;
        this.trackerName = adjustAttribution.trackerName;
        this.trackerToken = adjustAttribution.trackerToken;
        this.network = adjustAttribution.network;
        this.campaign = adjustAttribution.campaign;
        this.adgroup = adjustAttribution.adgroup;
        this.creative = adjustAttribution.creative;
        this.clickLabel = adjustAttribution.clickLabel;
        this.adid = adjustAttribution.adid;
      }
    }
  }
}
