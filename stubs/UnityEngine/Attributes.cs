// Stand-in for the game engine (UnityEngine): the inspector and component attributes the
// scripts carry (HideInInspector, SerializeField, Multiline, Range, RequireComponent,
// AddComponentMenu, PropertyAttribute).
using System;

namespace UnityEngine
{
	/// <summary>Base of attributes that change how a field shows in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>A non-public field marked with it is serialized (saved in assets, copied by Instantiate).</summary>
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class MultilineAttribute : PropertyAttribute
	{
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	/// <summary>The component types that AddComponent adds along with the marked component.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
