// Stand-in for Unity's Resources and its asset types (Sprite, AudioClip, TextAsset): Load reads the
// Resources folder that Engine.ResourcesPath names: .json a prefab, .txt/.csv a TextAsset, .png a
// Sprite (a blank placeholder, not decoded), .wav an AudioClip whose length comes from its header.
// The same path gives the same object every time; a missing one gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            foreach (string ext in new[] { ".json", ".txt", ".csv", ".png", ".wav" })
            {
                string file = Path.Combine(Engine.ResourcesPath, path + ext);
                if (!cache.TryGetValue(file, out Object asset) && File.Exists(file))
                {
                    asset = Read(file, ext);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    cache[file] = asset;
                }
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        static Object Read(string file, string ext)
        {
            switch (ext)
            {
                case ".json": return Serializer.LoadPrefab(File.ReadAllText(file));
                case ".png": return new Sprite();
                case ".wav": return new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
                default: return new TextAsset { text = File.ReadAllText(file) };
            }
        }

        /// <summary>Seconds of sound: the data chunk's size over the fmt chunk's bytes per second.</summary>
        static float WavLength(byte[] wav)
        {
            int byteRate = 0, data = 0;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                string id = Encoding.ASCII.GetString(wav, i, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(wav, i + 16);
                if (id == "data") data = BitConverter.ToInt32(wav, i + 4);
            }
            return byteRate == 0 ? 0 : (float)data / byteRate;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
