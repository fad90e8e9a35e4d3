/*
 * AssetObtainer attaches this component to managed GameObjects to record the asset name and
 * whether the object is pooled.
 */
using UnityEngine;

namespace Summoner
{
  public class DestroyTip : MonoBehaviour
  {
    public string AssetName { get; set; }

    private bool _pooled;
    public bool Pooled
    {
      get
      {
        return _pooled;
      }
      set
      {
        _pooled = value;
      }
    }

    private bool _canDestoryed = false;
    public bool CanDestoryed
    {
      get
      {
        return _canDestoryed;
      }
      set
      {
        _canDestoryed = value;
      }
    }

    void OnDestroy()
    {
      // When a destroy was not allowed through CanDestoryed, an unpooled object is logged and a
      // pooled one is handed to AssetManager.DeleteAsset.
      if (!CanDestoryed)
      {
        if (!Pooled)
        {
          UDebug.LogWarning(string.Format("Can not destory this gameObject {0} yourself !", gameObject.name));
        }
        else
        {
          AssetManager.DeleteAsset(this.gameObject);
        }
      }
    }
  }
}
