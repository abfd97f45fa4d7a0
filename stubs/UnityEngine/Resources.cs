// Stand-in for Unity's Resources: text files from the output's Resources/ folder, blank placeholder prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// Only a TextAsset read from Resources/&lt;path&gt;.txt beside the program, or a built
        /// GameObject, can come back; any other type gives null in this stub, where Unity loads
        /// assets of any type from Resources folders.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (_cache.TryGetValue(type.Name + ":" + path, out Object asset) && asset)
            {
                return asset;
            }
            asset = null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
            {
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            else if (type.IsAssignableFrom(typeof(GameObject)))
            {
                // The GameObject is built, not loaded: it gets the MonoBehaviour whose class name
                // matches the last path segment, or is null when no such class exists.
                asset = placeholder(path);
            }
            if (asset != null)
            {
                _cache[type.Name + ":" + path] = asset;
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is released here and the operation does no work; Unity unloads assets that
            // are no longer referenced.
            return new AsyncOperation();
        }

        internal static void reset()
        {
            _cache.Clear();
        }

        private static GameObject placeholder(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Type type = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t))
                    {
                        type = t;
                        break;
                    }
                }
                if (type != null)
                {
                    break;
                }
            }
            if (type == null)
            {
                return null;
            }
            GameObject root = Engine.NewAsset(name);
            Component main = root.AddComponent(type);
            foreach (FieldInfo f in Engine.fieldPlan(type))
            {
                Type ft = f.FieldType;
                if (f.GetValue(main) != null)
                {
                    continue;
                }
                if (ft.IsArray)
                {
                    f.SetValue(main, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(main, Activator.CreateInstance(ft));
                }
                else if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && Engine.addable(ft)))
                {
                    GameObject child = Engine.NewAsset(f.Name, root.transform);
                    f.SetValue(main, ft == typeof(GameObject) ? child : (object)child.GetComponent(ft) ?? child.AddComponent(ft));
                }
            }
            return root;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }
    }
}
