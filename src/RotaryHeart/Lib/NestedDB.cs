/*
 * A Unity asset type holding three levels of serializable dictionaries. String keys map to Example
 * entries, each Example maps int keys to NestedExample entries, and each NestedExample maps
 * QueryTriggerInteraction values to strings. CreateAssetMenu lets the editor's create menu make
 * the asset.
 */
using System;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

namespace RotaryHeart.Lib
{
    [CreateAssetMenu(fileName = "NestedDB.asset", menuName = "Nested DB")]
    public class NestedDB : ScriptableObject
    {
        /// <summary>
        /// The attribute carries the name "id", which matches the string field on Example.
        /// </summary>
        [SerializeField, ID("id")]
        public MainDict nested;
    }

    [Serializable]
    public class Example
    {
        public string id;
        public QueryTriggerInteraction enumVal;
        public NestedDict nestedData;
    }

    [Serializable]
    public class NestedExample
    {
        public GameObject prefab;
        public float speed;
        public Color color;
        public Nested2Dict deepNested;
    }

    /* Custom dictionary types */
    [Serializable]
    public class MainDict : SerializableDictionaryBase<string, Example>
    {
    }

    [Serializable]
    public class NestedDict : SerializableDictionaryBase<int, NestedExample>
    {
    }

    [Serializable]
    public class Nested2Dict : SerializableDictionaryBase<QueryTriggerInteraction, string>
    {
    }
}
