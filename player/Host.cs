// The host: does Unity's part for the game. It fixes the screen, starts the backend stand-in,
// registers the scenes and loads the first one, then runs the commands that a player types:
//   wait SECONDS | call Type.Method [args] | click PATH | click gui:TEXT | type PATH TEXT
//   tap X Y | key NAME | show [PATH] | scroll PATH DELTA | pause | resume | backend off|on | quit
// pause and resume: the application goes to the background and comes back, as when the player
// switches apps; backend off and on: the backend stops answering its pings, as when the network
// drops, and answers again.
// A PATH is "/Root/Child/..." from a root object of the running game; a segment NAME[N] is the Nth
// active object of that name among its siblings (from 1), as show prints it where a name repeats.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using CloudBuilderStub;
using UnityEngine;

namespace Player
{
	public static class Host
	{
		public const int ScreenWidth = 720;
		public const int ScreenHeight = 1280;

		static bool s_quit;

		// True after quit, or once the game has quit.
		public static bool HasQuit { get { return s_quit || UnityHost.QuitRequested; } }

		public static void Start(string dataDirectory)
		{
			UnityHost.Reset();
			UnityHost.SetScreen(ScreenWidth, ScreenHeight);
			UnityHost.DataDirectory = dataDirectory;
			CloudBuilderServer.Start(dataDirectory);
			s_quit = false;
			Scenes.Register();
			UnityHost.LoadFirstScene();
		}

		// Runs one command line; the answer is what the player reads.
		public static string Execute(string commandLine)
		{
			string line = commandLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return string.Empty;
			string[] parts = line.Split(new char[] { ' ' }, 2);
			string verb = parts[0];
			string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			try
			{
				switch (verb)
				{
					case "wait":
						UnityHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
						return string.Empty;
					case "call":
						return Call(rest);
					case "click":
						return Click(rest);
					case "type":
						return Type(rest);
					case "tap":
						string[] xy = rest.Split(' ');
						UnityHost.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
						UnityHost.RunFrames(2);
						return string.Empty;
					case "key":
						UnityHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
						UnityHost.RunFrames(1);
						return string.Empty;
					case "show":
						return Show(rest);
					case "scroll":
						return Scroll(rest);
					case "pause":
					case "resume":
						UnityHost.Pause(verb == "pause");
						UnityHost.RunFrames(1);
						return string.Empty;
					case "backend":
						if (rest != "off" && rest != "on")
							return "backend off|on";
						CloudBuilderServer.PingsUnanswered = rest == "off";
						return string.Empty;
					case "quit":
						UnityHost.Quit();
						s_quit = true;
						return string.Empty;
				}
				return "unknown command: " + verb;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
			{
				return "bad command: " + line + " (" + e.Message + ")";
			}
		}

		// The active object at the path, else null.
		public static GameObject Find(string path)
		{
			GameObject found = null;
			foreach (string segment in path.Trim('/').Split('/'))
			{
				string name = segment;
				int n = 1, open = segment.LastIndexOf('['), index;
				if (segment.EndsWith("]") && open > 0 && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out index))
				{
					name = segment.Substring(0, open);
					n = index;
				}
				found = ActiveSiblings(found).Where(go => go.name == name).Skip(n - 1).FirstOrDefault();
				if (found == null)
					return null;
			}
			return found;
		}

		// The active children of the object, or the active roots.
		static IEnumerable<GameObject> ActiveSiblings(GameObject parent)
		{
			IEnumerable<GameObject> objects = parent == null ? UnityHost.RootObjects() : parent.transform.Cast<Transform>().Select(t => t.gameObject);
			return objects.Where(go => go.activeInHierarchy);
		}

		// The object's path segment: NAME[N] where active siblings share its name.
		static string Segment(GameObject go)
		{
			List<GameObject> named = ActiveSiblings(go.transform.parent != null ? go.transform.parent.gameObject : null).Where(other => other.name == go.name).ToList();
			return named.Count > 1 ? go.name + "[" + (named.IndexOf(go) + 1) + "]" : go.name;
		}

		static string Click(string path)
		{
			if (path.StartsWith("gui:"))
			{
				GUI.PressNext(path.Substring(4));
				UnityHost.RunFrames(1);
				return string.Empty;
			}
			GameObject go = Find(path);
			if (go == null)
				return "nothing active at " + path;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			UnityHost.RunFrames(1);
			return string.Empty;
		}

		// scroll PATH DELTA: the scroll view at the path moves by DELTA, as NGUI's mouse wheel moves it.
		static string Scroll(string rest)
		{
			int space = rest.LastIndexOf(' ');
			GameObject go = space > 0 ? Find(rest.Substring(0, space)) : null;
			UIScrollView view = go != null ? go.GetComponent<UIScrollView>() : null;
			if (view == null)
				return "no active scroll view at " + (space > 0 ? rest.Substring(0, space) : rest);
			view.Scroll(float.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture));
			UnityHost.RunFrames(1);
			return string.Empty;
		}

		// type PATH TEXT: the path is the shortest start of the line that names an active input
		// (a path may hold spaces, as "/UI Root/...").
		static string Type(string rest)
		{
			for (int end = rest.IndexOf(' '); ; end = rest.IndexOf(' ', end + 1))
			{
				GameObject go = Find(end < 0 ? rest : rest.Substring(0, end));
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input != null)
				{
					// What the game's handlers throw is logged, as Unity does.
					try
					{
						input.value = end < 0 ? string.Empty : rest.Substring(end + 1);
						input.Submit();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					UnityHost.RunFrames(1);
					return string.Empty;
				}
				if (end < 0)
					return "no active input at the start of " + rest;
			}
		}

		// call Type.Method [args]: on the active component of that type, as a button wired to it would.
		static string Call(string rest)
		{
			string[] parts = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int dot = parts[0].LastIndexOf('.');
			if (dot <= 0)
				return "call Type.Method [args]";
			string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
			MonoBehaviour target = null;
			foreach (GameObject root in UnityHost.RootObjects())
				foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
					if (target == null && mb.enabled && (mb.GetType().Name == typeName || mb.GetType().FullName == typeName))
						target = mb;
			if (target == null)
				return "no active " + typeName;
			foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != methodName || parameters.Length < parts.Length - 1 || (parameters.Length > parts.Length - 1 && !parameters[parts.Length - 1].IsOptional))
					continue;
				object[] args = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
					args[i] = i + 1 < parts.Length ? Argument(parts[i + 1], parameters[i].ParameterType) : parameters[i].DefaultValue;
				try
				{
					method.Invoke(target, args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				UnityHost.RunFrames(1);
				return string.Empty;
			}
			return typeName + " has no public method " + methodName + " taking " + (parts.Length - 1) + " arguments";
		}

		static object Argument(string text, System.Type type)
		{
			if (type == typeof(GameObject))
				return Find(text);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Find(text);
				return go != null ? go.GetComponent(type) : null;
			}
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		// The active objects under the path (every root when none), one a line, indented by depth.
		static string Show(string path)
		{
			StringBuilder text = new StringBuilder();
			if (path.Length > 0)
			{
				GameObject go = Find(path);
				if (go == null)
					return "nothing active at " + path;
				Show(go, 0, text);
			}
			else
				foreach (GameObject root in UnityHost.RootObjects())
					if (root.activeInHierarchy)
						Show(root, 0, text);
			return text.ToString().TrimEnd('\n');
		}

		static void Show(GameObject go, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(Segment(go));
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled)
				text.Append(" \"").Append(label.text).Append('"');
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
				text.Append(" [").Append(sprite.spriteName).Append(']');
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null)
				text.Append(toggle.value ? " (on)" : " (off)");
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && !button.isEnabled)
				text.Append(" (disabled)");
			Item item = go.GetComponent<Item>();
			if (item != null && Camera.main != null)
			{
				Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
				text.Append(" item ").Append(item.Type).Append(" at ").Append(Mathf.RoundToInt(point.x)).Append(' ').Append(Mathf.RoundToInt(point.y));
			}
			text.Append('\n');
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					Show(child.gameObject, depth + 1, text);
		}
	}
}
