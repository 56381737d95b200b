// Stand-in for the game engine (UnityEngine): Object, the base of every engine object (name,
// destroyed objects equal to null, Instantiate, Destroy, DestroyImmediate, DontDestroyOnLoad).
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other is Object)
				return this == (Object)other;
			return other == null && this == null;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Copies original (a GameObject or a Component: its whole GameObject) as a scene object.</summary>
		public static Object Instantiate(Object original)
		{
			return Instantiator.Copy(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiator.Copy(original, true, position, rotation);
		}

		/// <summary>Destroys obj at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null || obj.m_DestroyQueued)
				return;
			obj.m_DestroyQueued = true;
			EngineCore.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			EngineCore.DestroyNow(obj);
		}

		/// <summary>Keeps the object's GameObject (and its children) through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.m_DontDestroyOnLoad = true;
		}
	}
}
