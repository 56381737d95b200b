// Stand-in for the game engine (UnityEngine): how Instantiate copies (not engine API). A GameObject
// (or a Component's GameObject) is copied with its whole hierarchy as scene objects; each
// component's serialized fields are copied (public or [SerializeField], not [NonSerialized],
// static, readonly or const; [Serializable] classes, arrays and lists by value); references to
// objects inside the copied hierarchy point at the copies, others are kept; scripts' unset fields
// are filled as a loaded asset's are (FillUnset). Then the active copies get Awake / OnEnable, in
// hierarchy order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Instantiator
	{
		/// <summary>How deep [Serializable] classes nest before the serializer stops (null beyond), as in the engine.</summary>
		const int MaxDepth = 7;

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

		internal static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
				sourceObject = sourceComponent.gameObject;
			if (sourceObject == null)
				return CopyAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(sourceObject, null, map, sources);
			copy.name = sourceObject.name + "(Clone)";
			foreach (Component source in sources)
			{
				CopyFields(source, map[source], map);
				if (source is MonoBehaviour)
					FillUnset(map[source]);
			}
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			if (copy.activeInHierarchy)
				EngineCore.Activate(copy);
			return sourceComponent != null ? map[sourceComponent] : copy;
		}

		/// <summary>A copy of a non-GameObject object (ScriptableObject, Material, ...); a ScriptableObject then gets Awake / OnEnable.</summary>
		static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, null);
			copy.name = original.name + "(Clone)";
			ScriptableObject so = copy as ScriptableObject;
			if (so != null)
			{
				FillUnset(so);
				so.FinishAssetLoad();
			}
			return copy;
		}

		/// <summary>The GameObjects and new components, no fields copied yet and nothing woken.</summary>
		static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform from = source.transform;
			Transform to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (parent != null)
			{
				to.m_Parent = parent.transform;
				parent.transform.m_Children.Add(to);
			}
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
					continue;
				Component d = EngineCore.CreateComponent(c.GetType());
				go.Attach(d);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in from.m_Children)
				CopyTree(child.m_GameObject, go, map, sources);
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, 0));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object copy;
				if (map != null && map.TryGetValue((Object)value, out copy))
					return copy;
				return value;
			}
			if (type.IsValueType || type == typeof(string))
				return value;
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array source = (Array)value;
				Array array = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
				return array;
			}
			if (IsList(type))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, element, map, depth));
				return list;
			}
			if (depth >= MaxDepth)
				return null;
			object plain = New(type);
			foreach (FieldInfo f in SerializedFields(type))
				f.SetValue(plain, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
			return plain;
		}

		/// <summary>A new [Serializable] class or struct; as the engine does, one without a parameterless constructor is made without running one.</summary>
		internal static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>
		/// What the engine's serializer leaves in the serialized fields of a script or data asset it
		/// has loaded: no null string (""), array or List (empty), nor [Serializable] class or struct
		/// (a new one with its own fields filled the same way, up to MaxDepth deep, but no new one
		/// inside one of its own class). References to engine objects stay as they are.
		/// </summary>
		internal static void FillUnset(Object target)
		{
			List<Type> outer = new List<Type>();
			foreach (FieldInfo f in SerializedFields(target.GetType()))
				f.SetValue(target, Filled(f.GetValue(target), f.FieldType, outer));
		}

		/// <summary>The value with its unset parts filled; outer holds the classes it is nested in.</summary>
		static object Filled(object value, Type type, List<Type> outer)
		{
			if (type == typeof(string))
				return value ?? "";
			if (type.IsArray || IsList(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)value ?? (type.IsArray ? Array.CreateInstance(element, 0) : (IList)Activator.CreateInstance(type));
				for (int i = 0; i < list.Count; i++)
					list[i] = Filled(list[i], element, outer);
				return list;
			}
			if (type.IsPrimitive || type.IsEnum || typeof(Object).IsAssignableFrom(type) || (type.IsValueType && type.Namespace == "UnityEngine")
				|| outer.Count >= MaxDepth || (value == null && outer.Contains(type)))
				return value;
			if (value == null)
				value = New(type);
			outer.Add(type);
			foreach (FieldInfo f in SerializedFields(type))
				f.SetValue(value, Filled(f.GetValue(value), f.FieldType, outer));
			outer.RemoveAt(outer.Count - 1);
			return value;
		}

		/// <summary>The fields the engine serializes, over the class and its bases.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		/// <summary>
		/// Types the engine serializes: primitives, enums, strings, engine objects (by reference),
		/// the engine's structs, [Serializable] classes and structs of the game, and one-level
		/// arrays and List&lt;T&gt; of those.
		/// </summary>
		static bool IsSerializable(Type t)
		{
			bool result;
			if (s_Serializable.TryGetValue(t, out result))
				return result;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				result = true;
			else if (t.IsArray)
				result = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			else if (IsList(t))
				result = IsElement(t.GetGenericArguments()[0]);
			else if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
				result = false;
			else if (t.IsValueType && t.Namespace == "UnityEngine")
				result = true;
			else if (t.Namespace != null && t.Namespace.StartsWith("System"))
				result = false;
			else
				result = t.IsDefined(typeof(SerializableAttribute), false);
			s_Serializable[t] = result;
			return result;
		}

		static bool IsElement(Type t)
		{
			return !t.IsArray && !IsList(t) && IsSerializable(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}
	}
}
