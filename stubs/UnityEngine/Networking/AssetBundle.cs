// Engine stand-in: UnityEngine.AssetBundle and AssetBundleCreateRequest. The project holds no
// bundles: a file that exists loads as a bundle (there is none when it doesn't), and its assets stand
// blank, named as asked, except an AudioClip, read from the file when it holds WAV audio.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private byte[] bytes;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), bytes = File.ReadAllBytes(path) } : null;
            return new AssetBundleCreateRequest { assetBundle = bundle, done = true };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            AudioClip clip = typeof(T) == typeof(AudioClip) ? AudioClip.FromWav(bytes, name) : null;
            return clip != null ? (T)(Object)clip : (T)Placeholders.Blank(typeof(T), name);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            T asset = LoadAsset<T>(name);
            return asset == null ? new T[0] : new[] { asset };
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
