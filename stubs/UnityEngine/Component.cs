// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the link to the GameObject, lookups,
// enabled state and coroutines. Unity's messages (Awake, Start, Update, ...) are called by the
// Player, found by name by reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public string tag { get => owner.tag; set => owner.tag = value; }

        internal void AttachTo(GameObject go) => owner = go;

        public bool CompareTag(string tagName) => owner.CompareTag(tagName);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);

        /// <summary>The object has become active in the hierarchy: Awake once, then OnEnable.</summary>
        internal virtual void OnBecameActive()
        {
            if (awoken || isDestroyed) return;
            awoken = true;
        }

        internal virtual void OnBecameInactive() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledInternal = true;
        internal bool enableCalled;

        public bool enabled
        {
            get { return enabledInternal; }
            set
            {
                if (enabledInternal == value) return;
                enabledInternal = value;
                if (!awoken || isDestroyed || !gameObject.activeInHierarchy) return;
                if (value) CallOnEnable(); else CallOnDisable();
            }
        }

        public bool isActiveAndEnabled => !isDestroyed && enabledInternal && gameObject.activeInHierarchy;

        internal override void OnBecameActive()
        {
            if (isDestroyed) return;
            if (!awoken)
            {
                awoken = true;
                if (this is MonoBehaviour) Player.Send(this, "Awake");
                if (isDestroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledInternal) CallOnEnable();
        }

        internal override void OnBecameInactive()
        {
            if (enabledInternal && awoken) CallOnDisable();
            if (this is MonoBehaviour mb) Player.StopCoroutinesOf(mb);
        }

        void CallOnEnable()
        {
            if (enableCalled) return;
            enableCalled = true;
            Player.ScheduleStart(this);
            if (this is MonoBehaviour) Player.Send(this, "OnEnable");
        }

        internal void CallOnDisable()
        {
            if (!enableCalled) return;
            enableCalled = false;
            if (this is MonoBehaviour) Player.Send(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (isDestroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", name));
                return null;
            }
            return Player.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Player.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) Player.StopCoroutine(this, routine); }
    }
}
