// Stand-in for the Unity engine: Resources read from the Resources folder beside the build output,
// and PlayerPrefs kept in a plain file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Paths are without extension and case-insensitive. A .txt file is a TextAsset, .wav an
    /// AudioClip, .png a Sprite and .prefab a GameObject asset, which stays out of the scene.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.GetDirectoryName(path.Trim('/'));
            string file = Path.GetFileName(path.Trim('/'));
            foreach (string found in Files(folder))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(found), file, StringComparison.OrdinalIgnoreCase))
                {
                    Object asset = Asset(found);
                    if (systemTypeInstance.IsInstanceOfType(asset))
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The folder's assets of type T, ordered by file name.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(path.Trim('/')).Select(Asset).OfType<T>().ToArray();
        }

        static IEnumerable<string> Files(string folder)
        {
            string directory = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string part in (folder ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                directory = Directory.Exists(directory)
                    ? Directory.GetDirectories(directory).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    : null;
                if (directory == null)
                {
                    return new string[0];
                }
            }
            return Directory.Exists(directory) ? Directory.GetFiles(directory).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal) : new string[0];
        }

        static Object Asset(string file)
        {
            if (!Assets.TryGetValue(file, out Object asset))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".txt":
                        asset = new TextAsset(File.ReadAllText(file));
                        break;
                    case ".wav":
                        // The clip holds no sound data, where Unity loads the file's audio.
                        asset = new AudioClip();
                        break;
                    case ".png":
                        // No pixels are read and the texture is 0 by 0, where Unity loads the
                        // image into the sprite's texture.
                        asset = new Sprite { texture = new Texture2D(0, 0) { name = name } };
                        break;
                    case ".prefab":
                        asset = Engine.Parse(File.ReadAllLines(file), true);
                        break;
                }
                if (asset != null)
                {
                    asset.name = name;
                }
                Assets[file] = asset;
            }
            return asset;
        }
    }

    /// <summary>
    /// Values by key, kept in a plain file whose path the host sets. Without a path they live in
    /// memory only.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        static string StoreFile;

        public static string FilePath
        {
            get { return StoreFile; }
            set
            {
                StoreFile = value;
                Values.Clear();
                if (value != null && File.Exists(value))
                {
                    foreach (string line in File.ReadAllLines(value))
                    {
                        string[] parts = line.Split('\t');
                        Values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                            : parts[1] == "float" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture)
                            : parts[2];
                    }
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out object value) && value is int found ? found : 0;
        }

        public static float GetFloat(string key)
        {
            return Values.TryGetValue(key, out object value) && value is float found ? found : 0.0f;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out object value) && value is string found ? found : "";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            // Values reach the file only through Save here; Unity also writes PlayerPrefs when the
            // application quits.
            if (StoreFile != null)
            {
                File.WriteAllLines(StoreFile, Values.Select(entry => entry.Key + "\t"
                    + (entry.Value is int ? "int" : entry.Value is float ? "float" : "string") + "\t"
                    + Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
            }
        }
    }
}
