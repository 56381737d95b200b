// Stand-in for the game engine (UnityEngine): ScriptableObject, a data asset (CreateInstance; the
// asset loader makes one with CreateAsset, fills its fields, then calls FinishAssetLoad).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>A new instance: Awake and OnEnable run now.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateAsset(type);
			so.FinishAssetLoad();
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type type = EngineCore.FindType(className);
			return type == null ? null : CreateInstance(type);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		/// <summary>
		/// For the asset loader: a new instance of type (field initializers run) with no Awake or
		/// OnEnable yet. Set its fields, then call FinishAssetLoad.
		/// </summary>
		public static ScriptableObject CreateAsset(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		/// <summary>Calls Awake then OnEnable (whichever the class has), as the engine does once an asset is loaded.</summary>
		public void FinishAssetLoad()
		{
			EngineCore.CallCallback(this, "Awake");
			EngineCore.CallCallback(this, "OnEnable");
		}
	}
}
