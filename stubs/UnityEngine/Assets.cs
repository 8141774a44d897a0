// Stand-in for the Unity engine's asset classes (textures, sprites, materials, shaders, meshes,
// fonts, audio clips, text assets): plain state, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_width = 1;
		protected int m_height = 1;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public float mipMapBias;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		// The file that LoadImage read, kept while the pixels are unchanged.
		byte[] m_encoded;

		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		// Reads the size from a PNG header; other data leaves the texture as it is and fails.
		public bool LoadImage(byte[] data)
		{
			// Unity also decodes JPG data and loads the pixels. This stub reads no pixels and
			// keeps only the size and the file's bytes.
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 24)
				return false;
			for (int i = 0; i < signature.Length; i++)
				if (data[i] != signature[i])
					return false;
			m_width = ReadInt(data, 16);
			m_height = ReadInt(data, 20);
			m_encoded = (byte[])data.Clone();
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_encoded != null)
				return (byte[])m_encoded.Clone();
			// With no loaded file this writes a PNG of the texture's size with every pixel byte
			// zero, whereas Unity encodes the texture's pixels.
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + m_width * 4];
				for (int y = 0; y < m_height; y++)
					zlib.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, m_width);
			WriteInt(header, 4, m_height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int ReadInt(byte[] data, int at)
		{
			return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}

		static void WriteInt(byte[] data, int at, int value)
		{
			data[at] = (byte)(value >> 24);
			data[at + 1] = (byte)(value >> 16);
			data[at + 2] = (byte)(value >> 8);
			data[at + 3] = (byte)value;
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			byte[] number = new byte[4];
			WriteInt(number, 0, data.Length);
			png.Write(number, 0, 4);
			png.Write(body, 0, body.Length);
			WriteInt(number, 0, (int)~crc);
			png.Write(number, 0, 4);
		}
	}

	public class Sprite : Object
	{
		// A blank sprite is one world unit square.
		Bounds m_bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		/// <summary>
		/// This property is settable only in this stub, because Unity's sprite bounds are
		/// read-only.
		/// </summary>
		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader here, whereas Unity gives null for a shader it cannot
			// find.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return m_textures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float value;
			return m_floats.TryGetValue(propertyName, out value) ? value : 0f;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		// Joins the meshes' vertices, each moved by its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance instance in combine)
			{
				if (instance.mesh == null)
					continue;
				foreach (Vector3 v in instance.mesh.vertices)
					all.Add(instance.transform.MultiplyPoint3x4(v));
			}
			vertices = all.ToArray();
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;

		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
		public TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }

		public override string ToString() { return text; }
	}
}
