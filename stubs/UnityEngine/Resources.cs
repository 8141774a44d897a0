// Stand-in for the Unity engine's Resources: Load reads <Resources dir>/<path>.* (the game's
// src/Resources, copied next to the program; UnityHost.ResourcesDirectory). By extension:
//   .json  a parameter asset or a prefab view (below);
//   .txt .csv .bytes .xml  a TextAsset;
//   .png .jpg  a Texture2D (or Sprite) read from the file; .wav .mp3 .ogg an AudioClip;
//   .ttf .otf a Font; .mat a Material: blank placeholders.
// Art asked for by type with no file comes back as a blank asset of that type. A loaded asset is
// kept, so a second load gives the same object.
//
// A parameter asset (a ScriptableObject) is a JSON object with its class name under "type" and
// its fields by name: {"type": "GridSettings", "columns": 6, "title": "x", "mode": "Fast",
// "size": [1, 2], "color": [1, 1, 1, 1], "curve": {"keys": [[0, 0], [1, 1]]},
// "other": "Path/To/OtherAsset", "list": [ ... ]}. Enums by name or number; a struct or
// [Serializable] class as an object of its fields, or as an array of its public fields in order;
// a reference to another asset by its Resources path.
//
// A prefab view (a GameObject tree) has no "type":
// {"name": "Panel", "active": true, "tag": "Untagged", "layer": 5 or "UI",
//  "position": [0, 0, 0], "rotation": [0, 0, 90] (Euler angles), "scale": [1, 1, 1],
//  "components": [{"type": "UILabel", "text": "Hi"}, ...]  (or {"UILabel": {"text": "Hi"}, ...}),
//  "children": [ {the same, for each child} ]}
// All but "name" may be left out; the root's name defaults to the file's. A field value that is
// a string starting with "/" points into the same view: "/" is the root, "/A/B" its child A's
// child B (the GameObject, its Transform, or its component of the field's type). Fields left
// unset are filled as Unity's serialization does (see Serialization.Fill); a reference given
// null stays empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static Dictionary<string, string> s_assetTypes;
		static readonly string[] s_viewKeys = { "name", "active", "tag", "layer", "position", "rotation", "scale", "components", "children" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(UnityHost.ResourcesDirectory, Path.GetDirectoryName(path) ?? string.Empty);
			string stem = Path.GetFileName(path);
			List<string> files = new List<string>();
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir))
					if (string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase))
						files.Add(file);
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				Object asset = LoadFile(file, systemTypeInstance);
				// As Unity loads a prefab for a component type: the component of its root.
				if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
					asset = ((GameObject)asset).GetComponent(systemTypeInstance);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			if (IsArt(systemTypeInstance))
				return Cached("blank:" + path.ToLowerInvariant() + ":" + systemTypeInstance.FullName, () => Blank(systemTypeInstance, stem));
			return null;
		}

		static bool IsArt(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object) && type != typeof(GameObject)
				&& type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
		}

		static Object Blank(Type type, string name)
		{
			Object asset = (Object)Serialization.New(type);
			asset.name = name;
			return asset;
		}

		static Object Cached(string key, Func<Object> load)
		{
			Object asset;
			if (!s_loaded.TryGetValue(key, out asset))
				s_loaded[key] = asset = load();
			return asset;
		}

		static Object LoadFile(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json":
					return Cached(file, () => LoadJson(file, name));
				case ".txt":
				case ".csv":
				case ".xml":
				case ".bytes":
					return Cached(file, () => { TextAsset text = new TextAsset(File.ReadAllBytes(file)); text.name = name; return text; });
				case ".png":
				case ".jpg":
				case ".jpeg":
					if (type == typeof(Sprite))
						return Cached(file + ":sprite", () => Blank(typeof(Sprite), name));
					return Cached(file, () => { Texture2D texture = new Texture2D(1, 1); texture.LoadImage(File.ReadAllBytes(file)); texture.name = name; return texture; });
				case ".wav":
				case ".mp3":
				case ".ogg":
					return Cached(file, () => Blank(typeof(AudioClip), name));
				case ".ttf":
				case ".otf":
					return Cached(file, () => Blank(typeof(Font), name));
				case ".mat":
					return Cached(file, () => Blank(typeof(Material), name));
			}
			return null;
		}

		static Object LoadJson(string file, string name)
		{
			JsonElement json = JsonDocument.Parse(File.ReadAllText(file, Encoding.UTF8), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
			JsonElement typeName;
			if (!json.TryGetProperty("type", out typeName))
				return LoadView(json, name);
			Type type = Serialization.FindType(typeName.GetString());
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError(file + ": no ScriptableObject class " + typeName.GetString());
				return null;
			}
			ScriptableObject asset = (ScriptableObject)Serialization.New(type);
			asset.name = name;
			// Kept before its fields are read, so that assets that point at each other load.
			s_loaded[file] = asset;
			Serialization.Apply(asset, json, null, new[] { "type" });
			Serialization.Fill(asset, null);
			UnityHost.SendMessage(asset, "Awake");
			UnityHost.SendMessage(asset, "OnEnable");
			return asset;
		}

		// The tree is built first and its fields set after, so that a path can point anywhere in it.
		static GameObject LoadView(JsonElement json, string name)
		{
			bool wasCreatingAsset = UnityHost.s_creatingAsset;
			UnityHost.s_creatingAsset = true;
			try
			{
				List<KeyValuePair<Component, JsonElement>> values = new List<KeyValuePair<Component, JsonElement>>();
				List<GameObject> objects = new List<GameObject>();
				GameObject root = BuildView(json, name, values, objects);
				foreach (KeyValuePair<Component, JsonElement> value in values)
					Serialization.Apply(value.Key, value.Value, root, new[] { "type" });
				for (int i = 0; i < objects.Count; i++)
					foreach (Component c in objects[i].m_components.ToArray())
						Serialization.Fill(c, objects);
				return root;
			}
			finally
			{
				UnityHost.s_creatingAsset = wasCreatingAsset;
			}
		}

		static GameObject BuildView(JsonElement json, string defaultName, List<KeyValuePair<Component, JsonElement>> values, List<GameObject> objects)
		{
			JsonElement e;
			GameObject go = new GameObject(json.TryGetProperty("name", out e) ? e.GetString() : defaultName);
			objects.Add(go);
			if (json.TryGetProperty("active", out e))
				go.m_activeSelf = e.GetBoolean();
			if (json.TryGetProperty("tag", out e))
				go.tag = e.GetString();
			if (json.TryGetProperty("layer", out e))
				go.layer = e.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(e.GetString()) : e.GetInt32();
			if (json.TryGetProperty("position", out e))
				go.transform.localPosition = (Vector3)Serialization.FromJson(e, typeof(Vector3), null);
			if (json.TryGetProperty("rotation", out e))
				go.transform.localRotation = Quaternion.Euler((Vector3)Serialization.FromJson(e, typeof(Vector3), null));
			if (json.TryGetProperty("scale", out e))
				go.transform.localScale = (Vector3)Serialization.FromJson(e, typeof(Vector3), null);
			if (json.TryGetProperty("components", out e))
			{
				if (e.ValueKind == JsonValueKind.Array)
					foreach (JsonElement component in e.EnumerateArray())
						AddViewComponent(go, component.GetProperty("type").GetString(), component, values);
				else
					foreach (JsonProperty component in e.EnumerateObject())
						AddViewComponent(go, component.Name, component.Value, values);
			}
			if (json.TryGetProperty("children", out e))
				foreach (JsonElement child in e.EnumerateArray())
					BuildView(child, "GameObject", values, objects).transform.SetParent(go.transform, false);
			return go;
		}

		static void AddViewComponent(GameObject go, string typeName, JsonElement fields, List<KeyValuePair<Component, JsonElement>> values)
		{
			Type type = Serialization.FindType(typeName);
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("Prefab view " + go.name + ": no component class " + typeName);
				return;
			}
			Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
			values.Add(new KeyValuePair<Component, JsonElement>(c, fields));
		}

		// The first parameter asset of the type (or a subclass) among the Resources JSON files.
		internal static Object FindAssetOfType(Type type)
		{
			if (s_assetTypes == null)
			{
				s_assetTypes = new Dictionary<string, string>();
				if (Directory.Exists(UnityHost.ResourcesDirectory))
					foreach (string file in Directory.GetFiles(UnityHost.ResourcesDirectory, "*.json", SearchOption.AllDirectories))
					{
						try
						{
							JsonElement json = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
							JsonElement typeName;
							string path = Path.ChangeExtension(Path.GetRelativePath(UnityHost.ResourcesDirectory, file), null).Replace('\\', '/');
							if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("type", out typeName))
								s_assetTypes[path] = typeName.GetString();
						}
						catch (JsonException) { }
					}
			}
			List<string> paths = new List<string>(s_assetTypes.Keys);
			paths.Sort(StringComparer.Ordinal);
			foreach (string path in paths)
			{
				Type assetType = Serialization.FindType(s_assetTypes[path]);
				if (assetType != null && type.IsAssignableFrom(assetType))
					return Load(path, type);
			}
			return null;
		}

		// A new Resources directory: nothing loaded from the old one is kept.
		internal static void Reset()
		{
			s_loaded.Clear();
			s_assetTypes = null;
		}
	}
}
