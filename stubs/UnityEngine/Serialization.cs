// Stand-in for the Unity engine's serialization, in the parts that a scene or a prefab gives the
// scripts: which fields are serialized (public or [SerializeField] instance fields that are not
// readonly, const or [NonSerialized], of a serializable type), the copy that Instantiate makes,
// the values read from a JSON file or given by the host, and the filling of unset fields
// (empty lists and arrays, "" strings, new [Serializable] objects, and blank placeholders for
// unset references, as UnityHost's comment says).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;

		static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static readonly Dictionary<Type, ScriptableObject> s_defaults = new Dictionary<Type, ScriptableObject>();
		// The references that the host or a JSON file set to null: Fill leaves them so (those of a
		// scene are forgotten once it is built).
		internal static readonly List<KeyValuePair<object, MemberInfo>> s_keptNull = new List<KeyValuePair<object, MemberInfo>>();

		// A type by its name or full name, from any loaded assembly (the game's are not this one).
		public static Type FindType(string name)
		{
			Type found;
			if (s_types.TryGetValue(name, out found))
				return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type type in types)
						if (type != null && (type.FullName == name || (type.Name == name && found == null)))
							found = type;
				}
				if (found == null && pass == 0)
					LoadReferencedAssemblies();
			}
			if (found != null)
				s_types[name] = found;
			return found;
		}

		static void LoadReferencedAssemblies()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
					try { Assembly.Load(reference); }
					catch (Exception) { }
		}

		static bool IsList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

		static Type ElementType(Type type) { return type.IsArray ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null; }

		// A plain class that Unity serializes in place.
		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
				&& type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsArray && !type.IsGenericType;
		}

		static bool IsSerializableType(Type type)
		{
			Type element = ElementType(type);
			if (element != null)
				return ElementType(element) == null && IsSerializableType(element);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && !type.IsGenericType) || IsSerializableClass(type);
		}

		public static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (s_fields.TryGetValue(type, out fields))
				return fields;
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(Declared))
					if (!field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializableType(field.FieldType)
						&& (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.Name.Contains("<"))
						fields.Add(field);
			s_fields[type] = fields;
			return fields;
		}

		// A field or a settable property by name, at any access level.
		public static MemberInfo FindMember(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, Declared);
				if (field != null && !field.IsInitOnly)
					return field;
				PropertyInfo property = t.GetProperty(name, Declared);
				if (property != null && property.CanWrite)
					return property;
			}
			return null;
		}

		public static Type MemberType(MemberInfo member)
		{
			return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		}

		public static void SetMember(object target, MemberInfo member, object value)
		{
			if (member is FieldInfo)
				((FieldInfo)member).SetValue(target, value);
			else
				((PropertyInfo)member).SetValue(target, value, null);
		}

		public static object New(Type type)
		{
			if (type.IsValueType || type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- Instantiate ----

		// The copy of the tree, with map from each original object to its copy; no message is sent.
		public static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			List<Component> pairs = new List<Component>();
			GameObject clone = CloneObjects(original, map, pairs);
			foreach (Component c in pairs)
			{
				Component copy = (Component)map[c];
				foreach (FieldInfo field in SerializedFields(c.GetType()))
					field.SetValue(copy, CopyValue(field.GetValue(c), map, 0));
				if (c is Behaviour)
					((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
			}
			return clone;
		}

		static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject clone = new GameObject(original.name);
			clone.m_activeSelf = original.m_activeSelf;
			clone.tag = original.tag;
			clone.layer = original.layer;
			map[original] = clone;
			foreach (Component c in original.m_components)
			{
				if (c.m_destroyed)
					continue;
				Component copy = c is Transform ? clone.transform : UnityHost.Attach(clone, (Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = copy;
				pairs.Add(c);
			}
			foreach (Transform child in original.transform.m_children)
				CloneObjects(child.gameObject, map, pairs).transform.SetParent(clone.transform, false);
			return clone;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (IsList(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (IsSerializableClass(type) && depth < MaxDepth)
			{
				object copy = s_memberwiseClone.Invoke(value, null);
				foreach (FieldInfo field in SerializedFields(type))
					field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Instantiate of an asset or ScriptableObject: a new object with the original's fields.
		public static Object CloneAsset(Object original)
		{
			Object copy = (Object)New(original.GetType());
			for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(Declared))
					if (!field.IsLiteral && !field.IsStatic)
						field.SetValue(copy, field.GetValue(original));
			foreach (FieldInfo field in SerializedFields(original.GetType()))
				field.SetValue(copy, CopyValue(field.GetValue(original), new Dictionary<Object, Object>(), 0));
			return copy;
		}

		// ---- Unset fields ----

		// Fills the unset serialized fields of a component (owner: its GameObject) or of a
		// ScriptableObject (no owner); scene is the set of objects searched for an existing component.
		public static void Fill(object target, List<GameObject> scene, int depth = 0)
		{
			Component component = target as Component;
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				Type element = ElementType(type);
				if (type == typeof(string))
				{
					if (value == null)
						field.SetValue(target, string.Empty);
				}
				else if (element != null)
				{
					if (value == null)
						field.SetValue(target, type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type));
					else if (IsSerializableClass(element) && depth < MaxDepth)
						foreach (object item in (IList)value)
							if (item != null)
								Fill(item, scene, depth + 1);
				}
				else if (typeof(Object).IsAssignableFrom(type))
				{
					if ((Object)value == null && !s_keptNull.Exists(kept => ReferenceEquals(kept.Key, target) && kept.Value == field))
					{
						object placeholder = Placeholder(type, field.Name, component, scene);
						if (placeholder != null)
							field.SetValue(target, placeholder);
					}
				}
				else if (IsSerializableClass(type) && depth < MaxDepth)
				{
					if (value == null)
						field.SetValue(target, value = New(type));
					Fill(value, scene, depth + 1);
				}
			}
		}

		static bool IsEngineBase(Type type)
		{
			return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour);
		}

		static object Placeholder(Type type, string fieldName, Component owner, List<GameObject> scene)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				Object asset = Resources.FindAssetOfType(type);
				if (asset != null)
					return asset;
				ScriptableObject instance;
				if (!s_defaults.TryGetValue(type, out instance))
					s_defaults[type] = instance = ScriptableObject.CreateInstance(type);
				return instance;
			}
			if (owner == null || scene == null)
				return null;
			if (type == typeof(GameObject))
				return BlankChild(owner, fieldName, scene);
			if (!typeof(Component).IsAssignableFrom(type) || IsEngineBase(type))
				return null;
			foreach (GameObject go in scene)
				if (!go.m_destroyed && go.GetComponent(type) != null)
					return go.GetComponent(type);
			if (type.IsAbstract)
				return null;
			GameObject blank = BlankChild(owner, fieldName, scene);
			return type == typeof(Transform) ? blank.transform : blank.AddComponent(type);
		}

		// A new child of the owner, counted in its scene.
		static GameObject BlankChild(Component owner, string name, List<GameObject> scene)
		{
			GameObject blank = new GameObject(name);
			blank.transform.SetParent(owner.transform, false);
			if (!scene.Contains(blank))
				scene.Add(blank);
			return blank;
		}

		// ---- Values read from JSON or given by the host ----

		// Resolves a reference written as a string: "/..." is a path in the same view (from its root)
		// or scene (from a root object's name); anything else is a Resources path.
		public static Object Reference(string text, Type type, GameObject viewRoot)
		{
			if (!text.StartsWith("/"))
				return Resources.Load(text, type);
			GameObject go = null;
			if (viewRoot != null)
			{
				Transform t = viewRoot.transform.Find(text.Substring(1));
				go = t != null ? t.gameObject : null;
			}
			else
			{
				string[] parts = text.Substring(1).Split(new char[] { '/' }, 2);
				foreach (GameObject root in UnityHost.LiveObjects())
					if (root.transform.parent == null && root.name == parts[0])
					{
						Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
						if (t != null)
						{
							go = t.gameObject;
							break;
						}
					}
			}
			if (go == null)
			{
				Debug.LogWarning("No object at " + text);
				return null;
			}
			if (type == typeof(GameObject) || type == typeof(Object))
				return go;
			return type == typeof(Transform) ? go.transform : go.GetComponent(type);
		}

		// A value of the type from a plain object: a string for a reference (see Reference), a
		// number, bool or string for a type that converts from it implicitly, or as Convert does.
		public static object Convert(object value, Type type, GameObject viewRoot)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (value is string && typeof(Object).IsAssignableFrom(type))
				return Reference((string)value, type, viewRoot);
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (method.Name == "op_Implicit" && method.ReturnType == type && method.GetParameters()[0].ParameterType == value.GetType())
					return method.Invoke(null, new object[] { value });
			if (type == typeof(string))
				return System.Convert.ToString(value, CultureInfo.InvariantCulture);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public static object FromJson(JsonElement json, Type type, GameObject viewRoot)
		{
			switch (json.ValueKind)
			{
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.String:
					return Convert(json.GetString(), type, viewRoot);
				case JsonValueKind.True:
				case JsonValueKind.False:
					return Convert(json.GetBoolean(), type, viewRoot);
				case JsonValueKind.Number:
					object number = json.TryGetInt32(out int i) ? (object)i : json.TryGetInt64(out long l) ? (object)l : json.GetDouble();
					if (type == typeof(float) || type == typeof(double) || type.IsEnum || type.IsPrimitive || type == typeof(string))
						return Convert(number, type, viewRoot);
					return ImplicitFrom(number, type, viewRoot);
				case JsonValueKind.Array:
					Type element = ElementType(type);
					if (element != null)
					{
						IList list = type.IsArray ? Array.CreateInstance(element, json.GetArrayLength()) : (IList)Activator.CreateInstance(type);
						int n = 0;
						foreach (JsonElement item in json.EnumerateArray())
						{
							object v = FromJson(item, element, viewRoot);
							if (type.IsArray)
								list[n++] = v;
							else
								list.Add(v);
						}
						return list;
					}
					// A struct or class from its fields in the order they are declared: [x, y, z].
					object composite = New(type);
					List<FieldInfo> fields = new List<FieldInfo>(type.GetFields(BindingFlags.Instance | BindingFlags.Public));
					int k = 0;
					foreach (JsonElement item in json.EnumerateArray())
						if (k < fields.Count)
							fields[k].SetValue(composite, FromJson(item, fields[k++].FieldType, viewRoot));
					return composite;
				default:
					object target = New(type);
					Apply(target, json, viewRoot, null);
					return target;
			}
		}

		// A number for a type that converts from int, long, float or double.
		static object ImplicitFrom(object number, Type type, GameObject viewRoot)
		{
			foreach (object candidate in new object[] { number, System.Convert.ToSingle(number, CultureInfo.InvariantCulture), System.Convert.ToDouble(number, CultureInfo.InvariantCulture), System.Convert.ToInt64(number, CultureInfo.InvariantCulture) })
				try { return Convert(candidate, type, viewRoot); }
				catch (InvalidCastException) { }
			return Convert(number, type, viewRoot);
		}

		// Sets the members named in the JSON object (those in skip aside).
		public static void Apply(object target, JsonElement json, GameObject viewRoot, ICollection<string> skip)
		{
			foreach (JsonProperty property in json.EnumerateObject())
			{
				if (skip != null && skip.Contains(property.Name))
					continue;
				MemberInfo member = FindMember(target.GetType(), property.Name);
				if (member == null)
				{
					Debug.LogWarning(target.GetType().Name + " has no field " + property.Name);
					continue;
				}
				try
				{
					SetMember(target, member, FromJson(property.Value, MemberType(member), viewRoot));
					if (property.Value.ValueKind == JsonValueKind.Null)
						s_keptNull.Add(new KeyValuePair<object, MemberInfo>(target, member));
				}
				catch (Exception e)
				{
					Debug.LogWarning(target.GetType().Name + "." + property.Name + ": " + e.Message);
				}
			}
		}
	}
}
