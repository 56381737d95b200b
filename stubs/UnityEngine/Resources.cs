// Stand-in for the game engine (UnityEngine): Resources, the assets under the Resources folder
// (read by AssetReader: <path>.txt is a TextAsset, <path>.json a prefab or a data asset), each
// loaded once and kept until EngineHost.Reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static Resources()
		{
			folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineHost.OnReset += cache.Clear;
		}

		static string folder;

		/// <summary>The asset at path (no extension, '/' separated), or null when there is none.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (cache.TryGetValue(path, out asset))
				return asset;
			string file = Path.Combine(folder, path);
			if (File.Exists(file + ".json"))
				return AssetReader.ReadJson(path, file + ".json", cache);
			if (File.Exists(file + ".txt"))
			{
				TextAsset text = new TextAsset(File.ReadAllText(file + ".txt"));
				text.name = Path.GetFileName(path);
				cache[path] = text;
				return text;
			}
			return null;
		}

		/// <summary>The asset at path if it is of the type; for a component type, that component of a prefab's root.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			return OfType(Load(path), systemTypeInstance);
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>Every asset of the type in the folder and its subfolders (or the one asset at path), by path order.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			foreach (string assetPath in AssetPaths(path))
			{
				Object asset = OfType(Load(assetPath), systemTypeInstance);
				if (asset != null)
					found.Add(asset);
			}
			return found.ToArray();
		}

		/// <summary>Every loaded asset stays in use here (the cache holds it), so nothing is unloaded.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation done = new AsyncOperation();
			done.m_IsDone = true;
			return done;
		}

		internal static Object OfType(Object asset, Type type)
		{
			if (asset == null)
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			GameObject prefab = asset as GameObject;
			if (prefab != null && typeof(Component).IsAssignableFrom(type))
				return prefab.GetComponent(type);
			return null;
		}

		static List<string> AssetPaths(string path)
		{
			List<string> paths = new List<string>();
			string file = Path.Combine(folder, path);
			if (File.Exists(file + ".json") || File.Exists(file + ".txt"))
				paths.Add(path);
			if (Directory.Exists(file))
			{
				foreach (string found in Directory.GetFiles(file, "*.*", SearchOption.AllDirectories))
				{
					string extension = Path.GetExtension(found);
					if (extension != ".json" && extension != ".txt")
						continue;
					string relative = Path.GetRelativePath(folder, found).Replace(Path.DirectorySeparatorChar, '/');
					string assetPath = relative.Substring(0, relative.Length - extension.Length);
					if (!paths.Contains(assetPath))
						paths.Add(assetPath);
				}
			}
			paths.Sort(StringComparer.Ordinal);
			return paths;
		}
	}
}
