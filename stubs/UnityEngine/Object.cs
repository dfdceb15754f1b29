// Stand-in for UnityEngine.Object: names, Instantiate/Destroy and the "destroyed object equals null" rule.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Compares references only, while Unity's Equals, like ==, counts a destroyed object equal
		/// to null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return StandInPlayer.Clone(original, null); }
		/// <summary>
		/// The rotation argument is ignored here, while Unity gives the clone this rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return StandInPlayer.Clone(original, position); }

		public static void Destroy(Object obj) { StandInPlayer.DestroyLater(obj, 0f); }
		public static void Destroy(Object obj, float t) { StandInPlayer.DestroyLater(obj, t); }
		public static void DestroyObject(Object obj) { StandInPlayer.DestroyLater(obj, 0f); }
		public static void DestroyImmediate(Object obj) { StandInPlayer.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.mKeep = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
