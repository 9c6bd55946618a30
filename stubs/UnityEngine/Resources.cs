// Stand-in for Unity's UnityEngine.Resources: loads text assets and prefab view files from the folder Player.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// A GameObject (or one of its components) from the view file "path.prefab.txt", a TextAsset
        /// from any other file named path plus an extension. With no file: for GameObject an empty
        /// object named after the path's last part (the designer's blank placeholder), for TextAsset
        /// null, for other assets a blank one. The same path and type give the same asset again.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((path, systemTypeInstance), out Object asset) && asset)
                return asset;
            string file = Path.Combine(Player.ResourcesPath, path);
            string directory = Path.GetDirectoryName(file);
            string fileName = Path.GetFileName(file);
            bool wantsObject = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance);
            if (wantsObject && File.Exists(file + ".prefab.txt"))
                asset = BuildPrefab(File.ReadAllLines(file + ".prefab.txt"));
            else if ((systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)) && Directory.Exists(directory))
                foreach (string candidate in Directory.GetFiles(directory, fileName + ".*"))
                    if (Path.GetFileNameWithoutExtension(candidate) == fileName)
                    {
                        asset = new TextAsset(File.ReadAllBytes(candidate)) { name = fileName };
                        break;
                    }
            if (asset == null && systemTypeInstance == typeof(TextAsset))
                return null;
            if (asset == null && wantsObject)
                asset = new GameObject(fileName, true);
            else if (asset == null)
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = fileName;
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                asset = ((GameObject)asset).GetComponent(systemTypeInstance);
            loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        /// <summary>
        /// Builds a template from lines "name [Component1, Component2] {field=path}", two spaces of indent a level
        /// below the first line, the root; a line ending in "(inactive)" is an object saved inactive.
        /// </summary>
        static GameObject BuildPrefab(string[] lines)
        {
            List<GameObject> levels = new List<GameObject>();
            List<(GameObject, string)> links = new List<(GameObject, string)>();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                    continue;
                Match match = Regex.Match(line, @"^( *)(.*?)\s*(?:\[(.*?)\])?\s*(?:\{(.*)\})?\s*(\(inactive\))?\s*$");
                int level = match.Groups[1].Length / 2;
                GameObject gameObject = new GameObject(match.Groups[2].Value, true);
                gameObject.activeSelf = !match.Groups[5].Success;
                if (level > 0)
                    gameObject.transform.Attach(levels[level - 1].transform);
                levels.RemoveRange(level, levels.Count - level);
                levels.Add(gameObject);
                foreach (string typeName in match.Groups[3].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    Type type = ComponentType(typeName);
                    if (type == null)
                        Debug.LogWarning("Resources: no component type " + typeName);
                    else if (gameObject.FindComponent(type) == null)
                        gameObject.Attach(type);
                }
                if (match.Groups[4].Success)
                    links.Add((gameObject, match.Groups[4].Value));
            }
            foreach ((GameObject gameObject, string link) in links)
                Link(gameObject, link);
            return levels[0];
        }

        /// <summary>
        /// The references and values a scene's designer sets in the inspector: "{field=path, ...}"
        /// sets a field of the object's components to the object at the path below it (an empty
        /// path: the object itself), or to its component of the field's type; a number field takes
        /// the number written ("{_moveSpeed=0.5}").
        /// </summary>
        static void Link(GameObject gameObject, string link)
        {
            foreach (string pair in link.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = pair.Split('=', 2);
                string path = parts[1].Trim();
                foreach (Component component in gameObject.components)
                {
                    System.Reflection.FieldInfo field = component.GetType().GetField(parts[0].Trim(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (field == null)
                        continue;
                    if (field.FieldType.IsPrimitive)
                    {
                        field.SetValue(component, Convert.ChangeType(path, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                        continue;
                    }
                    GameObject target = path.Length == 0 ? gameObject : gameObject.transform.Find(path).gameObject;
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? target : (object)target.GetComponent(field.FieldType));
                }
            }
        }

        static Type ComponentType(string typeName)
        {
            if (!componentTypes.TryGetValue(typeName, out Type found))
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (Type type in assembly.GetTypes())
                        if ((type.Name == typeName || type.FullName == typeName) && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                            found = type;
                componentTypes[typeName] = found;
            }
            return found;
        }
    }
}
