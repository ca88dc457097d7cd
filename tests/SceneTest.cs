using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and ApplicationData are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh scene, a temporary PlayerPrefs file and cleared ApplicationData.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        readonly string PrefsFile = Path.GetTempFileName();

        protected SceneTest()
        {
            File.Delete(PrefsFile);
            PlayerPrefs.FilePath = PrefsFile;
            foreach (FieldInfo field in typeof(ApplicationData).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType != typeof(Color) && field.Name != "VersionNumber")
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            ApplicationData.CurrentLevel = -1;
            ApplicationData.CurrentWorld = 1;
            ApplicationData.LastRandom = -1;
            Engine.NewScene("");
        }

        public void Dispose()
        {
            PlayerPrefs.FilePath = null;
            File.Delete(PrefsFile);
        }

        protected static string ActiveScene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// Builds scene objects, as Engine.Build, at a position.
        /// </summary>
        protected static GameObject Build(string text, float x = 0.0f, float y = 0.0f)
        {
            GameObject go = Engine.Build(text);
            go.transform.position = new Vector3(x, y);
            return go;
        }

        internal static T Find<T>(string path)
        {
            return GameObject.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// A press and a release at a world point, one frame each.
        /// </summary>
        protected static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y);
            Input.MouseHeld = true;
            Engine.Frame();
            Input.MouseHeld = false;
            Engine.Frame();
        }
    }
}
