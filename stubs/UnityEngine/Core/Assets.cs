// Engine stand-in: the asset types (ScriptableObject, Sprite, Texture, Material, Shader, Font, Mesh,
// AudioClip). The project holds none of its art, so they stand empty; an AudioClip holds samples, read
// from a WAV file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Serializer.New(type);
            Serializer.FillDefaults(o);
            o.Enable();
            return o;
        }
        internal void Enable() { World.SendAsset(this, "Awake"); World.SendAsset(this, "OnEnable"); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] encoded;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Keeps the image bytes; a PNG or JPEG header gives the size.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            encoded = data;
            // Only a PNG is sized here, from the big-endian width and height at bytes 16 to 23.
            // Any other data keeps the size given to the constructor, and no pixels are decoded.
            // Unity decodes the image and resizes the texture.
            if (data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// The body is empty, unlike Unity, which frees the texture's GPU memory.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            int id;
            // Ids are handed out as 1, 2, 3 and so on, in the order in which names are first asked
            // for.
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material() { }
        /// <summary>
        /// Only the colour is copied, whereas Unity's copy constructor copies the shader and every
        /// property.
        /// </summary>
        public Material(Material source) { if (source != null) color = source.color; }
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// Any name other than "_Color" is ignored, while Unity stores a colour under any property
        /// name.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") m_Color = value; }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    /// <summary>A font without glyph art: each character advances by half its size.</summary>
    public class Font : Object
    {
        public Material material { get; } = new Material();
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            // This always succeeds, with an advance of half the size (at least 1). Unity returns
            // false for a character that is not in the font texture.
            info = new CharacterInfo { index = ch, size = size, advance = Math.Max(1, size / 2) };
            return true;
        }
    }

    public class AudioClip : Object
    {
        private float[] data = new float[0];
        private int _channels = 1, _frequency = 44100;

        public int samples { get { return data.Length / _channels; } }
        public int channels { get { return _channels; } }
        public int frequency { get { return _frequency; } }
        public float length { get { return _frequency == 0 ? 0 : (float)samples / _frequency; } }
        public bool LoadAudioData() { return true; }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * _channels;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = start + i < data.Length ? data[start + i] : 0f;
            return true;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The stream argument is ignored, and the clip is a zero-filled buffer of
            // lengthSamples times channels.
            return new AudioClip { name = name, data = new float[lengthSamples * channels], _channels = channels, _frequency = frequency };
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(buffer, 0, data, offsetSamples * _channels, Math.Min(buffer.Length, data.Length - offsetSamples * _channels));
            return true;
        }

        /// <summary>Reads a PCM WAV file (8, 16, 24 or 32 bit, or 32-bit float); null when the bytes are no WAV.</summary>
        internal static AudioClip FromWav(byte[] bytes, string name)
        {
            if (bytes == null || bytes.Length < 44 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return null;
            int pos = 12, channels = 1, rate = 44100, bits = 16, format = 1;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(bytes, body);
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, bytes.Length - body);
                    int step = bits / 8, count = size / step;
                    float[] samples = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int o = body + i * step;
                        samples[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(bytes, o)
                            : bits == 8 ? (bytes[o] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(bytes, o) / 32768f
                            : bits == 24 ? ((bytes[o] | bytes[o + 1] << 8 | (sbyte)bytes[o + 2] << 16) / 8388608f)
                            : BitConverter.ToInt32(bytes, o) / 2147483648f;
                    }
                    return new AudioClip { name = name, data = samples, _channels = Math.Max(1, channels), _frequency = rate };
                }
                pos = body + size + (size & 1);
            }
            return null;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A sprite atlas without art: GetSprite gives a blank sprite of that name.</summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            Sprite s;
            // An unknown name gets a new blank sprite, which is cached and returned again on later
            // calls. Unity returns null for a name that is not in the atlas.
            if (!sprites.TryGetValue(name, out s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
