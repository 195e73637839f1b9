// Stand-in for Unity's data services: Application.persistentDataPath (the PERSISTENT_DATA_PATH
// environment variable points it elsewhere), PlayerPrefs kept in a file there, JsonUtility over public and
// [SerializeField] fields, Resources.Load of the game's Resources folder and of the host's assets,
// and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WaveShooter");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? float.Parse(Values[key], System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToNode(obj).ToJsonString(); }

        public static T FromJson<T>(string json) { return (T)FromNode(JsonNode.Parse(json), typeof(T)); }

        private static JsonNode ToNode(object value)
        {
            if (value == null || value is Object) return null;
            Type type = value.GetType();
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (value is string || type.IsPrimitive) return JsonValue.Create(value);
            if (value is IList)
            {
                JsonArray array = new JsonArray();
                foreach (object item in (IList)value) array.Add(ToNode(item));
                return array;
            }
            JsonObject obj = new JsonObject();
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) obj[f.Name] = ToNode(f.GetValue(value));
            }
            return obj;
        }

        private static object FromNode(JsonNode node, Type type)
        {
            if (node == null) return null;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    if (type.IsArray) list[i] = FromNode(array[i], element); else list.Add(FromNode(array[i], element));
                }
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            JsonObject obj = node.AsObject();
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                if (obj.ContainsKey(f.Name) && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(result, FromNode(obj[f.Name], f.FieldType));
            }
            return result;
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from the game's Resources folder beside the build, or an asset the host registered.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Host.assets.TryGetValue(path, out Object asset)) return asset as T;
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = path } as T;
                }
            }
            return null;
        }
    }

    namespace SceneManagement
    {
        public enum LoadSceneMode { Single }

        public struct Scene
        {
            public string name { get; internal set; }
        }

        public static class SceneManager
        {
            public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
            public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
            internal static void ClearHandlers() { sceneLoaded = null; }
            internal static void RaiseSceneLoaded(string name)
            {
                if (sceneLoaded != null) sceneLoaded(new Scene { name = name }, LoadSceneMode.Single);
            }
        }
    }
}
