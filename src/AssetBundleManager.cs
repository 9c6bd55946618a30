using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Patched asset bundles: which are missing from the cache, their download into the cache
    /// (persistentDataPath/AssetBundles, a file per URL and version), their loading, and the list
    /// of which bundle holds each asset.
    /// </summary>
    public class AssetBundleManager : GSingleton<AssetBundleManager>
    {
        public static int _cashingCount = 0;
        public static Action<float, bool> _downloadProgressFunc;
        private static long _maximumCachingSize = long.MaxValue;

        private PatchInfoFile _patchInfoFile;
        private Dictionary<string, AssetNameInfo> _assetNameInfos = new Dictionary<string, AssetNameInfo>();

        public bool isWWWError = false;

        public PatchInfoFile patchInfoFile
        {
            get { return _patchInfoFile; }
        }

        public void Initialize()
        {
            _patchInfoFile = new PatchInfoFile();
            isWWWError = false;
        }

        private static string GetCachePath(string url, int version)
        {
            string name = Convert.ToBase64String(Encoding.UTF8.GetBytes(url)).Replace('/', '_');
            return Path.Combine(Application.persistentDataPath, "AssetBundles", version.ToString() + "_" + name);
        }

        public static bool IsCached(string url, int version)
        {
            return File.Exists(GetCachePath(url, version));
        }

        /// <summary>
        /// The bundles of the patch info, common or of the language, not yet in the cache.
        /// </summary>
        public static List<PatchInfo> CheckVersionCach(Language language)
        {
            List<PatchInfo> list = new List<PatchInfo>();
            foreach (PatchInfo patchInfo in instance.patchInfoFile.assetBundleInfos.Values)
            {
                if ((patchInfo._language == Language.None || patchInfo._language == language) && IsCached(patchInfo._url, patchInfo._version) == false)
                {
                    list.Add(patchInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// Reports progress to _downloadProgressFunc each frame and (1, true) when the bundle is in
        /// the cache; a failed download sets isWWWError.
        /// </summary>
        public static IEnumerator DownloadAssetBundle(string bundleName, string url, int version)
        {
            WWW www = new WWW(url);
            while (www.isDone == false)
            {
                _downloadProgressFunc(0f, false);
                yield return null;
            }

            if (www.error != null)
            {
                Debug.LogError(" Err> DownloadAssetBundle " + bundleName + " : " + www.error);
                instance.isWWWError = true;
                yield break;
            }

            WriteCache(url, version, www.bytes);
            _downloadProgressFunc(1f, true);
        }

        private static void WriteCache(string url, int version, byte[] bytes)
        {
            string path = GetCachePath(url, version);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Counts _cashingCount up once the bundle is in the cache, downloading it when it is not.
        /// </summary>
        public static IEnumerator LoadFromCacheOrDownload(string bundleName, string url, int version)
        {
            if (IsCached(url, version) == false)
            {
                WWW www = new WWW(url);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError(" Err> LoadFromCacheOrDownload " + bundleName + " : " + www.error);
                    instance.isWWWError = true;
                    yield break;
                }
                WriteCache(url, version, www.bytes);
            }
            _cashingCount++;
        }

        public void BuildAssetNameList(List<PatchInfo> assetBundleList)
        {
            _assetNameInfos.Clear();
            foreach (PatchInfo patchInfo in assetBundleList)
            {
                foreach (string assetName in patchInfo._assetNames)
                {
                    _assetNameInfos[assetName] = new AssetNameInfo(patchInfo._bundleName, patchInfo._version);
                }
            }
        }

        public static long GetAvailableDiskSpace()
        {
            return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace;
        }

        public static void SetCachSize(long size)
        {
            _maximumCachingSize = size;
        }
    }
}
