// Stand-in for the Unity engine (UnityEngine): camera, meshes, renderers, materials, particles, textures and audio.
// Nothing is drawn or played: each keeps the state the game sets and computes what the game reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.LiveObjects())
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain fields, so editing the array in place changes the mesh. In Unity, the
        /// getters return copies.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0], uv3 = new Vector2[0], uv4 = new Vector2[0];
        /// <summary>
        /// Fixed at one and read-only here, while Unity lets subMeshCount be set.
        /// </summary>
        public int subMeshCount => 1;
        public Bounds bounds => Bounds.FromPoints(vertices);
        /// <summary>
        /// Empty here because bounds are computed again from the vertices on every read.
        /// </summary>
        public void RecalculateBounds() { }
        /// <summary>Normals only serve lighting, which nothing here does.</summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, so edits reach every user of it. Unity's mesh getter
        /// makes a copy on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(string name) { this.name = name; }
        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
        public Color GetColor(string propertyName) => m_Colors.TryGetValue(propertyName, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
        /// <summary>World bounds of the mesh in the MeshFilter beside it.</summary>
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                return Bounds.FromPoints(Array.ConvertAll(mf.sharedMesh.vertices, transform.TransformPoint));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f, minVertexDistance = 0.1f;
        public int numCornerVertices;
        public Color startColor = Color.white;
    }

    public class ParticleSystem : Component
    {
        float m_Duration = 5f, m_StartSizeX = 1f, m_Rate = 10f, m_VelocityZ;
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white), m_ColorOverLifetime = new MinMaxGradient(Color.white);
        /// <summary>
        /// Stays false until Play is called, since nothing plays on awake here. Play and Stop only
        /// flip the flag and emit no particles.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public MainModule main => new MainModule { m_System = this };
        public EmissionModule emission => new EmissionModule { m_System = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { m_System = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { m_System = this };

        // The modules write through to their system, as in Unity.
        public struct MainModule
        {
            internal ParticleSystem m_System;
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            /// <summary>
            /// Only the constant of a MinMaxCurve is stored. This stub's MinMaxCurve has no curve
            /// or random modes.
            /// </summary>
            public MinMaxCurve startSizeX { get { return m_System.m_StartSizeX; } set { m_System.m_StartSizeX = value.constant; } }
        }
        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public MinMaxCurve rateOverTime { get { return m_System.m_Rate; } set { m_System.m_Rate = value.constant; } }
        }
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_System;
            public MinMaxCurve z { get { return m_System.m_VelocityZ; } set { m_System.m_VelocityZ = value.constant; } }
        }
        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem m_System;
            public MinMaxGradient color { get { return m_System.m_ColorOverLifetime; } set { m_System.m_ColorOverLifetime = value; } }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Color color) : this() { this.color = colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { color = max; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A real PNG of the (blank, white) image.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); for (int x = 0; x < width * 4; x++) raw.WriteByte(255); }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new List<byte>();
            ihdr.AddRange(BigEndian(width)); ihdr.AddRange(BigEndian(height)); ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static void Chunk(Stream s, string type, byte[] data)
        {
            s.Write(BigEndian(data.Length));
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            s.Write(BigEndian((int)~crc));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, however long the clip is. Unity clears it when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Debug.Log("[Audio] one-shot " + clip?.name + " at " + volumeScale.ToString("F2")); }
    }
}
