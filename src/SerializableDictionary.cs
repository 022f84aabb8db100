/*
 * Lets Unity serialize a dictionary by copying its entries into two parallel lists before saving
 * and rebuilding the dictionary from them after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver {
  [SerializeField]
  private List<TKey> _keys = new List<TKey>();
  [SerializeField]
  private List<TValue> _values = new List<TValue>();

  public void OnBeforeSerialize() {
    _keys.Clear();
    _values.Clear();

    foreach (var pair in this) {
      _keys.Add(pair.Key);
      _values.Add(pair.Value);
    }
  }

  public void OnAfterDeserialize() {
    // Entries are replaced wholesale, and a repeated key makes Add throw.
    Clear();

    if (_keys.Count != _values.Count)
      throw new Exception(string.Format("there are {0} _keys and {1} _values after deserialization. Make sure that both key and value types are serializable.", _keys.Count, _values.Count));

    for (var i = 0; i < _keys.Count; i++) {
      Add(_keys[i], _values[i]);
    }
  }
}

/// <summary>
/// Maps a scene name to its best diamond count, as GameProgress uses it.
/// </summary>
public class LevelCollectedDiamonds : SerializableDictionary<string, int> {}
