// Stand-in for the game engine (UnityEngine): Transform, a GameObject's place in the hierarchy
// (parent, children, Find by path) and its local / world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		// --- hierarchy ---

		/// <summary>Setting it keeps the world position, rotation and scale (the local values change).</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, m_Parent))
				return;
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if (newParent != null)
				newParent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			if (!m_GameObject.isAsset)
				EngineCore.ActiveChanged(m_GameObject, wasActive);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>The child at this path of names ("a/b"), active or not, or null.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>The children as they are now (changes while looping do not disturb it).</summary>
		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// --- local values ---

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return ToEuler(m_LocalRotation); }
			set { m_LocalRotation = FromEuler(value); }
		}

		// --- world values ---

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : Multiply(m_Parent.rotation, m_LocalRotation); }
			set { m_LocalRotation = m_Parent == null ? value : Multiply(Inverse(m_Parent.rotation), value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		/// <summary>A point in this transform's local space, in world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = Rotate(m_LocalRotation, Scale(m_LocalScale, point)) + m_LocalPosition;
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		/// <summary>A world point in this transform's local space (a zero scale axis gives 0).</summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			return Divide(Rotate(Inverse(m_LocalRotation), p - m_LocalPosition), m_LocalScale);
		}

		// --- vector and rotation arithmetic (Unity's conventions: Euler angles in degrees, applied Z, X, then Y) ---

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z)); }

		static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v' = v + w t + q x t, with t = 2 (q x v)
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		static Quaternion Axis(float degrees, int axis)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			float c = (float)Math.Cos(half);
			return new Quaternion(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f, c);
		}

		static Quaternion FromEuler(Vector3 e)
		{
			return Multiply(Axis(e.y, 1), Multiply(Axis(e.x, 0), Axis(e.z, 2)));
		}

		static Vector3 ToEuler(Quaternion q)
		{
			// Rotation matrix entries of R = Ry * Rx * Rz.
			double m12 = 2.0 * (q.y * q.z - q.w * q.x);
			double m02 = 2.0 * (q.x * q.z + q.w * q.y);
			double m22 = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
			double m10 = 2.0 * (q.x * q.y + q.w * q.z);
			double m11 = 1.0 - 2.0 * (q.x * q.x + q.z * q.z);
			double x = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
			double y, z;
			if (Math.Abs(m12) < 0.999999)
			{
				y = Math.Atan2(m02, m22);
				z = Math.Atan2(m10, m11);
			}
			else
			{
				double m20 = 2.0 * (q.x * q.z - q.w * q.y);
				double m00 = 1.0 - 2.0 * (q.y * q.y + q.z * q.z);
				y = Math.Atan2(-m20, m00);
				z = 0.0;
			}
			return new Vector3(Degrees(x), Degrees(y), Degrees(z));
		}

		static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0;
			return (float)(d < 0.0 ? d + 360.0 : d);
		}
	}
}
