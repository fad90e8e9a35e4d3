/*
 * Sprite atlas asset that finds sprites by name through a dictionary built lazily from the
 * serialized tileSprites list. It also holds a reference to a source object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
  [System.Serializable]
  public class AtlasObject : ScriptableObject
  {
    [SerializeField]
    private Object _spriteObject;

    [SerializeField]
    public List<Sprite> tileSprites = new List<Sprite>();
    public string AtlasName { get; set; }

    public Sprite GetSprite(string name)
    {
      if (Name2Sprite.ContainsKey(name))
      {
        return Name2Sprite[name];
      }

      var sprite_list_str = string.Empty;
      foreach(var skey in Name2Sprite.Keys)
      {
        sprite_list_str += skey + " ";
      }
      // On a miss, logs the atlas name, the size and every known sprite name, then returns null.
      UDebug.LogError(string.Format("Atlas {0} do not have sprite {1}, sprites number is {2}, names is {3}", AtlasName, name, Name2Sprite.Count, sprite_list_str));

      return null;
    }

    [System.NonSerialized]
    private Dictionary<string, Sprite> _name2sprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> Name2Sprite
    {
      get
      {
        // Built on first access while empty. A duplicate sprite name keeps the last sprite in the
        // list.
        if (_name2sprite.Count==0)
        {
          tileSprites.ForEach(o => _name2sprite[o.name] = o);
        }
        return _name2sprite;
      }
    }

    public Object SpriteObject
    {
      get
      {
        return _spriteObject;
      }
      set
      {
        _spriteObject = value;
      }
    }
  }
}
