using System;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters;
using UnityEngine;

namespace RotaryHeart.Lib.SerializableDictionary
{
    /// <summary>
    /// A marker attribute with no members, valid only on fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DrawKeyAsPropertyAttribute : Attribute { }

    //Mark the serializable field of collections other than dictionary
    [AttributeUsage(AttributeTargets.Field)]
    public class IDAttribute : Attribute
    {
        public string Id { get { return _id; } }

        private string _id;

        /// <summary>
        /// The id is stored exactly as given; null is not checked.
        /// </summary>
        public IDAttribute(string id)
        {
            _id = id;
        }
    }

    /* Required objects, asigned in DrawableDictionary */
    public class RequiredReferences : ScriptableObject
    {
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Material _material;
        [SerializeField] private AudioClip _audioClip;
    }

    /* Serializable ReorderableList to persist on each DrawableDictionary */
    [Serializable]
    public class ReorderableList
    {
        
    }

    /* Base type to identify drawables when drawing (SerializableDictionaryPropertyDrawer) */
    public abstract class DrawableDictionary
    {
        /// <summary>
        /// HideInInspector keeps these helper fields out of the default inspector, while isExpanded
        /// stays visible.
        /// </summary>
        [HideInInspector]
        public ReorderableList reorderableList;

        [HideInInspector]
        public RequiredReferences reqReferences;

        /* If the dictionary view is visible or not */
        public bool isExpanded;
    }
}
