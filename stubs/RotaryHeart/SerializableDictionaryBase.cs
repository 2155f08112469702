// Stand-in for the rest of RotaryHeart's Serializable Dictionary asset (src/RotaryHeart holds its attributes
// and DrawableDictionary): SerializableDictionaryBase, a dictionary kept in two serialized lists (keys and
// values, side by side), so whatever copies or saves serialized fields keeps its entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : IDictionary<TKey, TValue>
    {
        [SerializeField] List<TKey> _keys = new List<TKey>();
        [SerializeField] List<TValue> _values = new List<TValue>();

        static readonly EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;

        /// <summary>
        /// Each lookup here walks the key list from the start, so lookup time grows with Count.
        /// RotaryHeart's dictionary keeps its entries in a hashed Dictionary and only copies them
        /// into the two lists for serialization.
        /// </summary>
        int IndexOf(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            for (int i = 0; i < _keys.Count; i++)
                if (comparer.Equals(_keys[i], key)) return i;
            return -1;
        }

        public TValue this[TKey key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0) throw new KeyNotFoundException("The key " + key + " is not in the dictionary.");
                return _values[i];
            }
            set
            {
                int i = IndexOf(key);
                if (i < 0) { _keys.Add(key); _values.Add(value); }
                else _values[i] = value;
            }
        }

        public ICollection<TKey> Keys => _keys.ToList();
        public ICollection<TValue> Values => _values.ToList();
        public int Count => _keys.Count;
        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0) throw new ArgumentException("An item with the same key has already been added: " + key);
            _keys.Add(key);
            _values.Add(value);
        }

        public bool ContainsKey(TKey key) => IndexOf(key) >= 0;

        public bool Remove(TKey key)
        {
            int i = IndexOf(key);
            if (i < 0) return false;
            _keys.RemoveAt(i);
            _values.RemoveAt(i);
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            int i = IndexOf(key);
            value = i < 0 ? default : _values[i];
            return i >= 0;
        }

        public void Clear()
        {
            _keys.Clear();
            _values.Clear();
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Contains(KeyValuePair<TKey, TValue> item) =>
            TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);

        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (var pair in this) array[arrayIndex++] = pair;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (int i = 0; i < _keys.Count; i++) yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
