// Stand-in for the Unity engine's yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// AsyncOperation) and for WWW/WWWForm. There is no network: a http(s) request fails after a frame
// as an unreachable host does; a file:// request reads the file at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_methodName;
		// The nested routines run by yielding an IEnumerator, innermost last.
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_waitFor;
		internal float m_resumeTime;
		internal int m_frame;
		internal bool m_done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal string m_scene;
		internal int m_frame;

		public bool allowSceneActivation = true;

		public bool isDone { get { return m_done; } }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public Dictionary<string, string> headers = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public sealed class WWW : IDisposable
	{
		readonly int m_frame;
		byte[] m_bytes = new byte[0];
		string m_error;
		bool m_remote;

		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			m_frame = Time.frameCount;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path))
					m_bytes = File.ReadAllBytes(path);
				else
					m_error = "Couldn't open file " + path;
			}
			else
			{
				m_remote = true;
				Debug.Log("WWW: no network for " + url);
			}
		}

		/// <summary>
		/// The form is ignored, so this makes the same request as the plain constructor; Unity's
		/// WWW sends a POST with the form's fields.
		/// </summary>
		public WWW(string url, WWWForm form) : this(url) { }

		public bool isDone { get { return !m_remote || Time.frameCount > m_frame; } }

		public string error
		{
			get
			{
				if (m_remote)
					return isDone ? "Couldn't resolve host name" : null;
				return m_error;
			}
		}

		public byte[] bytes { get { return error == null && isDone ? m_bytes : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(1, 1);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose() { }
	}
}
