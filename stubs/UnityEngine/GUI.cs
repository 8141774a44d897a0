// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent,
// GUISkin, GUIUtility). Nothing is drawn: controls give back the values they are passed, and a
// button (or toggle) reports a press only when the host has asked for its text with PressNext.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;

		public GUIContent(string text) { this.text = text ?? string.Empty; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public float fixedWidth;
		public float fixedHeight;

		// A plain measure: half the font size per character, one font size high (12 when unset).
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 12;
			int length = content != null && content.text != null ? content.text.Length : 0;
			return new Vector2(length * size * 0.5f, size);
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
	}

	public static class GUI
	{
		static string s_pressed;

		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		// Host only, not Unity API: the next button or toggle drawn with this text (or with a
		// texture of this name) is pressed once.
		public static void PressNext(string text)
		{
			s_pressed = text;
		}

		internal static bool Pressed(string text)
		{
			if (s_pressed == null || s_pressed != text)
				return false;
			s_pressed = null;
			return true;
		}

		internal static string NameOf(Texture image)
		{
			return image != null ? image.name : string.Empty;
		}

		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Pressed(NameOf(image)); }

		public static void Label(Rect position, string text, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			func(id);
			return screenRect;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void Label(string text) { }
		public static bool Button(string text) { return GUI.Pressed(text); }
		public static bool Toggle(bool value, string text) { return GUI.Pressed(text) ? !value : value; }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			return value;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 pivot = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.AngleAxis(angle, Vector3.forward), Vector3.one)
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
