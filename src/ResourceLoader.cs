namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Loads assets and makes prefab copies through Resources. A path is a folder and a file name,
    /// with or without the separating '/' and the file's extension ("UI/", "Portrait.prefab" and
    /// "UI", "Portrait" name the same prefab).
    /// </summary>
    public static class ResourceLoader
    {
        public static Object LoadResource(string path, System.Type type)
        {
            return Resources.Load(ResourcePath(path), type);
        }

        public static Object LoadResource(string folder, string fileName)
        {
            return LoadResource(folder, fileName, typeof(Object));
        }

        public static Object LoadResource(string folder, string fileName, System.Type type)
        {
            return LoadResource(Combine(folder, fileName), type);
        }

        public static GameObject CreatePrefab(string path)
        {
            return CreatePrefab(path, (Transform)null);
        }

        public static GameObject CreatePrefab(string folder, string fileName)
        {
            return CreatePrefab(Combine(folder, fileName), (Transform)null);
        }

        public static GameObject CreatePrefab(string folder, string fileName, Transform parent)
        {
            return CreatePrefab(Combine(folder, fileName), parent);
        }

        public static GameObject CreatePrefab(string folder, string fileName, Vector3 position)
        {
            return CreatePrefab(folder, fileName, position, Quaternion.identity);
        }

        public static GameObject CreatePrefab(string folder, string fileName, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = (GameObject)LoadResource(folder, fileName, typeof(GameObject));
            return (GameObject)Object.Instantiate(prefab, position, rotation);
        }

        /// <summary>
        /// The copy keeps the prefab's local position, rotation and scale under parent.
        /// </summary>
        public static GameObject CreatePrefab(string path, Transform parent)
        {
            GameObject prefab = (GameObject)LoadResource(path, typeof(GameObject));
            GameObject copy = Object.Instantiate(prefab);

            if (null != parent)
            {
                copy.transform.SetParent(parent, false);
            }

            return copy;
        }

        private static string Combine(string folder, string fileName)
        {
            return folder.EndsWith("/") ? folder + fileName : folder + "/" + fileName;
        }

        /// <summary>
        /// Resources paths have no extension: "UI/Portrait.prefab" becomes "UI/Portrait".
        /// </summary>
        private static string ResourcePath(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }
    }
}
