// Stand-in for Unity's asset and media types: Sprite, Texture2D, audio, Animator, Animation, CanvasGroup (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
namespace UnityEngine
{
	public class Texture : Object { public int width, height; }
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		internal byte[] png;
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public bool LoadImage(byte[] data)
		{
			// Only data laid out as a PNG header is read, and only for its width and height; JPG
			// data, which Unity also decodes, fails here, and any failure sets the size to 8 by 8.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[12] != 'I' || data[15] != 'R') { width = height = 8; png = null; return false; }
			width = BE(data, 16); height = BE(data, 20); png = data;
			return true;
		}
		static int BE(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
		/// <summary>
		/// Pixels are never stored, so this returns the bytes last loaded or a fully transparent
		/// image of the current size, where Unity encodes the texture's actual pixels.
		/// </summary>
		public byte[] EncodeToPNG() => png ?? Blank(width, height);
		internal static byte[] Blank(int w, int h)
		{
			var raw = new byte[(w * 4 + 1) * h];
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
			var o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hd = new byte[13]; Put(hd, 0, w); Put(hd, 4, h); hd[8] = 8; hd[9] = 6;
			Chunk(o, "IHDR", hd); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Put(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
		static void Chunk(Stream o, string type, byte[] data)
		{
			var c = new byte[data.Length + 4];
			for (int i = 0; i < 4; i++) c[i] = (byte)type[i];
			data.CopyTo(c, 4);
			var b = new byte[4]; Put(b, 0, data.Length); o.Write(b); o.Write(c);
			uint crc = 0xFFFFFFFF;
			foreach (var x in c) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xEDB88320 : crc >> 1; }
			Put(b, 0, (int)~crc); o.Write(b);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(new Vector3((0.5f - pivot.x) * rect.width, (0.5f - pivot.y) * rect.height) / pixelsPerUnit, new Vector3(rect.width, rect.height) / pixelsPerUnit);
		public Vector2[] vertices { get { var b = bounds; return new Vector2[] { b.min, new Vector2(b.min.x, b.max.y), b.max, new Vector2(b.max.x, b.min.y) }; } }
		public Vector2[] uv => new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
		public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };
		public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = tex, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = tex?.name ?? "" };
		internal static Sprite Blank(string name) { var s = Create(new Texture2D(8, 8) { name = name }, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Plays nothing, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
	}

	public static class AudioListener { public static float volume = 1; public static bool pause; }

	public class AnimationClip : Object { public float length; public AnimationEvent[] events = new AnimationEvent[0]; }
	[Serializable] public class AnimationEvent { public float time; public string functionName, stringParameter; }
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		internal readonly Dictionary<string, object> vars = new Dictionary<string, object>();
		int serial;
		// Plays a state: the events of the clip of that name call their methods on this object at their times.
		public void Play(string state, int layer = -1, float normalizedTime = 0)
		{
			// Only the clip's events are acted on, and normalizedTime is ignored, where Unity
			// starts the state at that point.
			int s = ++serial;
			var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && c.name == state);
			if (clip != null)
				foreach (var e in clip.events)
					Engine.Later(e.time, () => { if (s == serial && on) go.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver); });
		}
		public void SetInteger(string n, int v) => vars[n] = v;
	}

	public class StateMachineBehaviour : Object { }

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public string Playing { get; private set; }
		public bool Play() { Playing = clip?.name ?? ""; return clip != null; }
		public bool Play(string n) { Playing = n; return true; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type[] types; public RequireComponent(params Type[] t) { types = t; } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu, int order = 0) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
