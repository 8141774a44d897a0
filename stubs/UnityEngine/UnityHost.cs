// Not Unity API: the stand-in's engine loop, used only by the host program and the tests. It keeps
// the live objects, sends the scripts' messages by name (any access level) as Unity does, runs
// Invoke and coroutines, builds the scenes that the host registers, and steps frames of a fixed
// length with the input that the host feeds.
//
// Frame order: input, Start (scripts not started yet), FixedUpdate (as many fixed steps as fit),
// Update, Invoke, coroutines, LateUpdate, OnGUI, coroutines waiting for the end of the frame,
// Destroy, scene loads (LoadLevel, or LoadLevelAsync once its activation is allowed).
//
// Awake and OnEnable are sent when a script is added to an active object, or its object becomes
// active (OnDisable when it stops being so), or, for a scene, once the whole scene is built.
// A scene is an action that creates its root objects (new GameObject, AddComponent, field values
// set in code or with Set); its components' unset serialized fields are then filled as Unity's
// serialization would leave them: empty lists and arrays, "" strings, new [Serializable] objects;
// an unset component reference gets the scene's component of that type, else a blank child
// (named after the field) that carries a new one; an unset GameObject a blank child; an unset
// ScriptableObject the Resources asset of that type, else a default instance. Loading a scene
// destroys the root objects not kept by DontDestroyOnLoad and sends OnLevelWasLoaded(index).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public const float FrameTime = 1f / 30f;

		class Scene
		{
			public string name;
			public Action build;
		}

		class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
			public int frame;
		}

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Scene> s_scenes = new List<Scene>();
		static readonly Queue<Action> s_input = new Queue<Action>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static List<GameObject> s_buildObjects;
		static List<Component> s_buildComponents;
		static float s_fixedTime;
		static string s_dataDirectory = Path.Combine(AppContext.BaseDirectory, "data");
		static string s_resourcesDirectory = Path.Combine(AppContext.BaseDirectory, "Resources");
		static bool s_quitSent;

		internal static bool s_creatingAsset;
		internal static string s_pendingLevel;
		internal static readonly List<AsyncOperation> s_levelLoads = new List<AsyncOperation>();
		internal static bool s_quitRequested;

		// ---- The host's side ----

		// Where PlayerPrefs and Application.persistentDataPath are kept.
		public static string DataDirectory
		{
			get { return s_dataDirectory; }
			set
			{
				s_dataDirectory = value;
				PlayerPrefs.Reset();
			}
		}

		// The folder that Resources.Load reads (by default Resources next to the program).
		public static string ResourcesDirectory
		{
			get { return s_resourcesDirectory; }
			set
			{
				s_resourcesDirectory = value;
				Resources.Reset();
			}
		}

		public static void SetScreen(int width, int height)
		{
			Screen.s_width = width;
			Screen.s_height = height;
		}

		// Scenes are numbered in the order they are registered, from 0.
		public static void RegisterScene(string name, Action build)
		{
			s_scenes.Add(new Scene { name = name, build = build });
		}

		// The scene the game starts with: as in Unity, it gets no OnLevelWasLoaded.
		public static void LoadFirstScene() { LoadLevelNow(s_scenes[0].name, true); }

		// True once the game has called Application.Quit (OnApplicationQuit is then sent).
		public static bool QuitRequested { get { return s_quitRequested; } }

		// Sends OnApplicationQuit (once) and saves PlayerPrefs.
		public static void Quit()
		{
			if (!s_quitSent)
			{
				s_quitSent = true;
				SendToAll("OnApplicationQuit", null);
			}
			PlayerPrefs.Save();
		}

		// Sets a field (any access level) or property of an object while building a scene. A string
		// given for a reference is a path: "/Root/Child" in the scene, else a Resources path. A
		// reference set to null stays null, as one that the scene leaves empty.
		public static void Set(object target, string member, object value)
		{
			MemberInfo info = Serialization.FindMember(target.GetType(), member);
			if (info == null)
				throw new ArgumentException(target.GetType().Name + " has no field " + member);
			if (value == null)
				Serialization.s_keptNull.Add(new KeyValuePair<object, MemberInfo>(target, info));
			Serialization.SetMember(target, info, Serialization.Convert(value, Serialization.MemberType(info), null));
		}

		// The root objects of the running game.
		public static GameObject[] RootObjects()
		{
			return s_objects.FindAll(go => go.transform.parent == null).ToArray();
		}

		// A press at the screen point on the next frame, its release on the frame after.
		public static void Tap(float x, float y)
		{
			s_input.Enqueue(() => Input.Press(new Vector2(x, y)));
			s_input.Enqueue(Input.Release);
		}

		// A key held for the next frame.
		public static void PressKey(KeyCode key)
		{
			s_input.Enqueue(() => Input.s_keysDown.Add(key));
		}

		// The application goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
			SendToAll("OnApplicationFocus", !paused);
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		// Frames for that many seconds of the clock (timeScale aside).
		public static void Run(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
		}

		public static void Step()
		{
			Time.s_frameCount++;
			Time.s_time += FrameTime * Time.timeScale;
			Time.s_realtime += FrameTime;
			if (s_input.Count > 0)
				s_input.Dequeue()();

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.m_awake && IsRunning(mb))
				{
					mb.m_started = true;
					SendMessage(mb, "Start");
				}
			while (Time.fixedDeltaTime > 0f && s_fixedTime + Time.fixedDeltaTime <= Time.s_time)
			{
				s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixedUpdate = true;
				SendToRunning("FixedUpdate");
				Time.s_inFixedUpdate = false;
			}
			SendToRunning("Update");
			RunInvokes();
			ResumeCoroutines(false);
			SendToRunning("LateUpdate");
			SendToRunning("OnGUI");
			ResumeCoroutines(true);

			ProcessDestroys();
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				s_pendingLevel = null;
				LoadLevelNow(level);
			}
			AsyncOperation op = s_levelLoads.Find(o => o.allowSceneActivation && o.m_frame < Time.s_frameCount);
			if (op != null)
			{
				s_levelLoads.Remove(op);
				LoadLevelNow(op.m_scene);
				op.m_done = true;
			}

			Input.EndFrame();
			PlayerPrefs.Flush();
			if (s_quitRequested)
				Quit();
		}

		// Back to nothing at all (for tests): no objects, scenes, clock or input.
		public static void Reset()
		{
			foreach (GameObject go in RootObjects())
				DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_scenes.Clear();
			s_input.Clear();
			s_levelLoads.Clear();
			s_pendingLevel = null;
			s_quitRequested = s_quitSent = false;
			Time.s_time = Time.s_realtime = Time.s_levelLoadTime = s_fixedTime = 0f;
			Time.s_frameCount = 0;
			Time.timeScale = 1f;
			Input.EndFrame();
			PlayerPrefs.Reset();
			Resources.Reset();
		}

		// ---- Objects ----

		internal static GameObject[] LiveObjects() { return s_objects.ToArray(); }

		internal static void Register(GameObject go)
		{
			if (go.m_isAsset)
				return;
			s_objects.Add(go);
			if (s_buildObjects != null)
				s_buildObjects.Add(go);
		}

		internal static Component Attach(GameObject go, Component c)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (!go.m_isAsset && c is MonoBehaviour)
				s_behaviours.Add((MonoBehaviour)c);
			return c;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.m_isAsset)
				return;
			if (s_buildComponents != null)
				s_buildComponents.Add(c);
			else if (c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static bool IsRunning(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy;
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed)
				return;
			if (!mb.m_awake)
			{
				mb.m_awake = true;
				SendMessage(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_onEnableSent && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_onEnableSent = true;
				SendMessage(mb, "OnEnable");
			}
		}

		static void WakeTree(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.m_components.ToArray())
				Wake(c);
			foreach (Transform child in go.transform.m_children.ToArray())
				WakeTree(child.gameObject);
		}

		static void DisableTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(mb, co => true);
					if (mb.m_onEnableSent)
					{
						mb.m_onEnableSent = false;
						SendMessage(mb, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				DisableTree(child.gameObject);
		}

		// A copy made by Instantiate: its scripts wake now (or with the scene being built).
		internal static void WakeNew(GameObject root)
		{
			if (s_buildObjects == null && !root.m_isAsset)
				WakeTree(root);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.m_isAsset || s_buildObjects != null || go.m_destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !wasActive)
				WakeTree(go);
			else if (!active && wasActive)
				DisableTree(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_awake || mb.m_gameObject.m_isAsset || s_buildObjects != null || !mb.m_gameObject.activeInHierarchy)
				return;
			if (mb.m_enabled && !mb.m_onEnableSent)
			{
				mb.m_onEnableSent = true;
				SendMessage(mb, "OnEnable");
			}
			else if (!mb.m_enabled && mb.m_onEnableSent)
			{
				mb.m_onEnableSent = false;
				SendMessage(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in s_destroys.ToArray())
				if (entry.Value <= Time.s_time + 1e-4f)
				{
					s_destroys.Remove(entry);
					DestroyNow(entry.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy && !go.m_isAsset)
					DisableTree(go);
				DestroyTree(go);
				if (go.transform.parent != null)
					go.transform.parent.m_children.Remove(go.transform);
			}
			else if (component is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (component != null)
			{
				MonoBehaviour mb = component as MonoBehaviour;
				if (mb != null && mb.m_onEnableSent)
				{
					mb.m_onEnableSent = false;
					SendMessage(mb, "OnDisable");
				}
				DestroyComponent(component);
			}
			else
				obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_awake)
					SendMessage(mb, "OnDestroy");
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
				s_behaviours.Remove(mb);
			}
			c.gameObject.RemoveComponent(c);
			c.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (!(c is Transform))
					DestroyComponent(c);
			foreach (Transform child in go.transform.m_children.ToArray())
				DestroyTree(child.gameObject);
			go.transform.m_destroyed = true;
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		// ---- Scenes ----

		internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.name == name); }

		static void LoadLevelNow(string name, bool first = false)
		{
			int index = SceneIndex(name);
			foreach (GameObject go in RootObjects())
				if (!go.m_keepOnLoad)
					DestroyNow(go);
			Application.s_loadedLevelName = name;
			Time.s_levelLoadTime = Time.s_time;

			s_buildObjects = new List<GameObject>();
			s_buildComponents = new List<Component>();
			List<GameObject> built = s_buildObjects;
			try
			{
				s_scenes[index].build();
				for (int i = 0; i < s_buildComponents.Count; i++)
					if (!s_buildComponents[i].m_destroyed)
						Serialization.Fill(s_buildComponents[i], built);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_buildObjects = null;
				s_buildComponents = null;
				Serialization.s_keptNull.Clear();
			}
			foreach (GameObject go in built.ToArray())
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray())
						Wake(c);
			if (!first)
				SendToAll("OnLevelWasLoaded", index);
			// What the new scene destroyed at once (a second singleton) goes before it starts.
			ProcessDestroys();
		}

		// ---- Messages ----

		// The method that Unity would call for the message: the most derived one of that name, at any
		// access level, taking the argument if one is given (else none).
		static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (!s_methods.TryGetValue(key, out found))
			{
				found = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && found[m.GetParameters().Length] == null)
							found[m.GetParameters().Length] = m;
					if (found[0] != null || found[1] != null)
						break;
				}
				s_methods[key] = found;
			}
			return hasArg ? found[1] ?? found[0] : found[0] ?? found[1];
		}

		internal static object Call(object target, string name, object arg, bool hasArg, out bool found)
		{
			MethodInfo method = FindMethod(target.GetType(), name, hasArg);
			found = method != null;
			if (method == null)
				return null;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? null : new object[] { arg ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
			}
			return null;
		}

		internal static object Call(MonoBehaviour target, string name, object arg)
		{
			bool found;
			object result = Call(target, name, arg, arg != null, out found);
			if (!found)
				Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which does not exist");
			return result;
		}

		// Sends the message to the object; a method that returns an IEnumerator runs as a coroutine.
		internal static bool SendMessage(object target, string name, object arg = null, bool hasArg = false)
		{
			bool found;
			object result = Call(target, name, arg, hasArg, out found);
			MonoBehaviour mb = target as MonoBehaviour;
			if (result is IEnumerator && mb != null && mb.m_gameObject.activeInHierarchy)
				StartCoroutine(mb, (IEnumerator)result, name);
			return found;
		}

		static void SendToRunning(string name)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && IsRunning(mb))
					SendMessage(mb, name);
		}

		static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
					SendMessage(mb, name, arg, arg != null);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			s_invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + delay, repeat = repeat, frame = Time.frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(c => c.owner == owner && (method == null || c.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in s_invokes.ToArray())
			{
				if (call.time > Time.s_time + 1e-4f || call.frame >= Time.s_frameCount || !s_invokes.Contains(call))
					continue;
				if (call.repeat > 0f)
					call.time += call.repeat;
				else
					s_invokes.Remove(call);
				Call(call.owner, call.method, null);
			}
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == owner && match(co))
				{
					co.m_done = true;
					s_coroutines.Remove(co);
				}
		}

		// Runs the routine to its next yield: a nested IEnumerator runs at once, inside it.
		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_done = true;
					s_coroutines.Remove(co);
					return;
				}
				if (co.m_done)
					return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0)
					{
						co.m_done = true;
						s_coroutines.Remove(co);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.m_stack.Push((IEnumerator)current);
					continue;
				}
				co.m_waitFor = current;
				co.m_frame = Time.s_frameCount;
				if (current is WaitForSeconds)
					co.m_resumeTime = Time.s_time + ((WaitForSeconds)current).m_seconds;
				return;
			}
		}

		static bool IsReady(Coroutine co, bool endOfFrame)
		{
			object wait = co.m_waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || co.m_frame >= Time.s_frameCount)
				return false;
			if (wait is WaitForSeconds)
				return Time.s_time + 1e-4f >= co.m_resumeTime;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && IsReady(co, endOfFrame))
					Advance(co);
		}
	}
}
