// Stand-in for the Unity engine (textures, cameras, canvases, renderers, physics), written for this project.
// Nothing is drawn: textures hold pixels in memory, a camera renders its background colour, and ray casts hit
// the colliders whose boxes the ray crosses.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width; this.height = height; format = textureFormat;
			pixels = new Color[Math.Max(0, width * height)];
		}
		public TextureFormat format { get; private set; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		/// <summary>
		/// This stub keeps no mip levels, so miplevel and mipChain are ignored and every call uses
		/// the full-size pixels, whereas Unity reads and writes the mip level it is asked for.
		/// </summary>
		public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			var bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			var top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}
		/// <summary>
		/// Apply has nothing to upload here, whereas in Unity it sends the pixel changes to the
		/// GPU.
		/// </summary>
		public void Apply() { }
		// copies from RenderTexture.active into this texture at (destX, destY)
		public void ReadPixels(Rect source, int destX, int destY)
		{
			// With no active render texture this stub writes black, whereas Unity reads from the
			// screen.
			var from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, from != null ? from.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
		}

		// a real PNG (RGBA, 8 bits), rows top first
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					foreach (var channel in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f));
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new List<byte>();
			header.AddRange(BigEndian(width)); header.AddRange(BigEndian(height)); header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(Stream png, string type, byte[] data)
		{
			var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (var b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			png.Write(BigEndian(data.Length), 0, 4);
			png.Write(body, 0, body.Length);
			png.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		internal readonly Color[] pixels;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public static RenderTexture active { get; set; }
		internal Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return PlayerLoop.LiveObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); } }
		public Color backgroundColor { get; set; } = Color.black;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float fieldOfView { get; set; } = 60f;

		// nothing is drawn here: the target gets the background colour
		public void Render()
		{
			if (targetTexture != null) for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
		}

		// a perspective of fieldOfView (vertical) looking along the camera's forward
		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
		float Aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = (position.x / Math.Max(1, pixelWidth) * 2f - 1f) * TanHalfFov * Aspect, ny = (position.y / Math.Max(1, pixelHeight) * 2f - 1f) * TanHalfFov;
			// The ray starts at the camera's position here, whereas Unity starts it on the near
			// clip plane, so the origins differ by the near-plane distance along the ray.
			return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1f));
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var p = WorldToScreenPoint(position);
			return new Vector3(p.x / Math.Max(1, pixelWidth), p.y / Math.Max(1, pixelHeight), p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			float nx = local.x / depth / (TanHalfFov * Aspect), ny = local.y / depth / TanHalfFov;
			return new Vector3((nx + 1f) / 2f * pixelWidth, (ny + 1f) / 2f * pixelHeight, local.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class Renderer : Component
	{
		Material[] ownMaterials;
		public Material[] sharedMaterials { get; set; } = new Material[1];
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		// a blank model is a unit cube: its world box follows the object's position and scale
		public Bounds bounds
		{
			get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
		}
		// like Unity, reading materials gives this renderer its own copies of the shared ones
		public Material[] materials
		{
			get
			{
				if (ownMaterials == null)
				{
					ownMaterials = sharedMaterials.Select(m => m != null ? new Material(m) : new Material(Shader.Find("Standard")) { name = name }).ToArray();
					sharedMaterials = (Material[])ownMaterials.Clone();
				}
				return (Material[])ownMaterials.Clone();
			}
			set { ownMaterials = (Material[])value.Clone(); sharedMaterials = (Material[])value.Clone(); }
		}
		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { var m = materials; if (m.Length == 0) m = new Material[1]; m[0] = value; materials = m; }
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		// the distance along the ray to this collider's box in its own space, or null when missed
		internal virtual float? Intersect(Ray ray) { return null; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override float? Intersect(Ray ray)
		{
			var o = transform.InverseTransformPoint(ray.origin) - center;
			var d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			var half = size / 2f;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) return null; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f) return null;
			// A ray that starts inside the box counts as a hit at distance 0 here, whereas Unity's
			// ray casts do not report colliders that contain the ray's origin.
			var hitLocal = o + d * Math.Max(near, 0f) + center;
			return Vector3.Distance(ray.origin, transform.TransformPoint(hitLocal));
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = RaycastAll(ray, maxDistance).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			// Every live, enabled collider is tested, with no layer masks or trigger settings,
			// whereas Unity's default ray cast skips the Ignore Raycast layer.
			foreach (Collider c in PlayerLoop.LiveObjects(typeof(Collider), false))
			{
				var distance = c.enabled ? c.Intersect(ray) : null;
				if (distance.HasValue && distance.Value <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = distance.Value });
			}
			return hits.ToArray();
		}
	}
}
