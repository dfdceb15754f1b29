// Stand-in for UnityEngine.GameObject: a named node of the hierarchy holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mPrefab;
		internal bool mKeep;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			StandInPlayer.Created(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			var before = new List<KeyValuePair<GameObject, bool>>();
			foreach (GameObject go in StandInPlayer.Tree(this)) before.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
			mActive = value;
			foreach (var p in before)
				if (p.Key.activeInHierarchy != p.Value) StandInPlayer.ActiveChanged(p.Key, !p.Value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return mTransform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			StandInPlayer.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c) && !c.mDestroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
				if (c.GetType().Name == type && !c.mDestroyed) return c;
			return null;
		}
		// calls the method of that name on each of its scripts that has one
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour && !c.mDestroyed) StandInPlayer.Send((MonoBehaviour)c, methodName, value);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in mComponents)
				if (c is T && !c.mDestroyed) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject go in StandInPlayer.Tree(this))
				if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		public static GameObject Find(string name) { return StandInPlayer.Find(name); }
	}
}
