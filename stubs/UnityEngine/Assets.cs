// Stand-in for the engine's asset loading: Resources (assets the host registers under a path,
// ScriptableObject assets read from JSON files under a Resources folder) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> _registered = new Dictionary<string, List<Object>>();
		static readonly Dictionary<string, Object> _loadedFiles = new Dictionary<string, Object>();
		static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		/// <summary>The host registers prefabs, clips and sprites under a Resources path.</summary>
		internal static void Register(string path, Object asset)
		{
			List<Object> list;
			if (!_registered.TryGetValue(path, out list)) _registered[path] = list = new List<Object>();
			list.Add(asset);
		}

		internal static void Clear() { _registered.Clear(); _loadedFiles.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type) { return LoadAll(path, type).FirstOrDefault(); }

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> list;
			if (_registered.TryGetValue(path, out list)) return list.Where(type.IsInstanceOfType).ToArray();
			if (!typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(Object)) return new Object[0];
			string file = Directory.Exists(Application.dataPath)
				? Directory.GetFiles(Application.dataPath, "*.asset", SearchOption.AllDirectories)
					.FirstOrDefault(f => f.Replace('\\', '/').EndsWith("/Resources/" + path + ".asset"))
				: null;
			Object asset = file == null ? null : LoadFile(file, type);
			return asset != null && type.IsInstanceOfType(asset) ? new[] { asset } : new Object[0];
		}

		/// <summary>Loads by project path ("Assets/..."), as the editor does.</summary>
		public static T LoadAssetAtPath<T>(string assetPath) where T : Object
		{
			string file = Application.dataPath + assetPath.Substring("Assets".Length);
			return File.Exists(file) ? LoadFile(file, typeof(T)) as T : null;
		}

		/// <summary>A ScriptableObject asset: its fields as JSON. The same file gives the same object.</summary>
		static Object LoadFile(string file, Type type)
		{
			Object asset;
			if (_loadedFiles.TryGetValue(file, out asset)) return asset;
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, _json);
			asset.name = Path.GetFileNameWithoutExtension(file);
			_loadedFiles[file] = asset;
			return asset;
		}

		/// <summary>Frees the assets read from files; the next Load reads them again.</summary>
		public static void UnloadUnusedAssets() { _loadedFiles.Clear(); }
	}

	/// <summary>
	/// Engine bundles are not rebuilt: a bundle file is a text list, a line per asset, of its name
	/// and the Resources path it is registered under.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, string> _paths = new Dictionary<string, string>();
		bool _unloaded;

		internal AssetBundle(string text)
		{
			foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				string[] parts = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 2) _paths[parts[0]] = parts[1].Trim();
			}
		}

		public Object Load(string name, Type type)
		{
			string path;
			return !_unloaded && _paths.TryGetValue(name, out path) ? Resources.Load(path, type) : null;
		}

		/// <summary>Closes the bundle; with false, what was loaded from it stays alive.</summary>
		public void Unload(bool unloadAllLoadedObjects) { _unloaded = true; }
	}
}
