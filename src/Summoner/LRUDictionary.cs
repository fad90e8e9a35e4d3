using System.Collections;
using System.Collections.Generic;

namespace Summoner
{
  /// <summary>
  /// Capacity-bounded map; the linked list holds keys from most to least recently used, and the
  /// least recent is evicted.
  /// </summary>
  public class LRUDictionary<TKey, TValue>
  {

    private int _capacity;
    private IDictionary<TKey, TValue> _dictionary;
    private LinkedList<TKey> _linkedList;

    public LRUDictionary(int capacity = 100)
    {
      _capacity = capacity;
      _dictionary = new Dictionary<TKey, TValue>();
      _linkedList = new LinkedList<TKey>();
    }

    /// <summary>
    /// 添加元素
    /// </summary>
    public void Set(TKey key, TValue value)
    {
      _dictionary[key] = value;
      // LinkedList.Remove searches linearly, so each touch costs O(n) in the number of keys.
      _linkedList.Remove(key);
      _linkedList.AddFirst(key);

      // Capacity 2 holding A and B, then Set C: A is evicted, leaving C, B.
      if (_linkedList.Count > _capacity)
      {
        _dictionary.Remove(_linkedList.Last.Value);
        _linkedList.RemoveLast();
      }
    }

    /// <summary>
    /// 获取元素
    /// </summary>
    public bool TryGet(TKey key, out TValue value)
    {
      bool ret = _dictionary.TryGetValue(key, out value);
      if (ret)
      {
        _linkedList.Remove(key);
        _linkedList.AddFirst(key);
      }
      return ret;
    }

    /// <summary>
    /// 判断是否包含元素
    /// </summary>
    public bool ContainsKey(TKey key)
    {
      return _dictionary.ContainsKey(key);
    }

    /// <summary>
    /// 删除元素
    /// </summary>
    public void Remove(TKey key)
    {
      if (_dictionary.ContainsKey(key))
      {
        _linkedList.Remove(key);
        _dictionary.Remove(key);
      }
    }

    /// <summary>
    /// 元素数量
    /// </summary>
    public int Count
    {
      get { return _dictionary.Count; }
    }

    /// <summary>
    /// 缓存容量
    /// </summary>
    public int Capacity
    {
      get { return _capacity; }
      set
      {
        // Zero or negative values are ignored; shrinking evicts from the tail right away.
        if (value > 0 && _capacity != value)
        {
          _capacity = value;
          while (_linkedList.Count > _capacity)
          {
            _dictionary.Remove(_linkedList.Last.Value);
            _linkedList.RemoveLast();
          }
        }
      }
    }

    public TValue this[TKey key]
    {
      get
      {
        // The getter reads before reordering, so a missing key throws KeyNotFoundException
        // without touching the list.
        TValue value = _dictionary[key];
        _linkedList.Remove(key);
        _linkedList.AddFirst(key);
        return value;
      }
      // Unlike Set, the indexer never evicts, so the count can exceed capacity: AssetObtainer
      // keeps live reference counts through it, and an evicted count would be lost.
      set
      {
        _linkedList.Remove(key);
        _linkedList.AddFirst(key);
        _dictionary[key] = value;
      }
    }

    public ICollection<TKey> Keys
    {
      get { return _dictionary.Keys; }
    }

    public ICollection<TValue> Values
    {
      get { return _dictionary.Values; }
    }

  }
}
