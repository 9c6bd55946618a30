using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The connect info file and the patch info file. The patch server is the local folder
    /// _patchFolder: it holds connectinfo.txt, and a folder per connect target holding
    /// patchinfo.txt and the bundles (at version/language/name, see PatchInfo.MakeBundleUrl).
    /// Fetched files are kept in persistentDataPath.
    /// patchinfo.txt has one bundle a line: name TAB version TAB size TAB crc TAB language TAB
    /// its asset names separated by commas.
    /// </summary>
    public class PatchInfoFile
    {
        public static string _patchFolder = Path.Combine(Environment.CurrentDirectory, "patch");

        private const string ConnectInfoFileName = "connectinfo.txt";
        private const string PatchInfoFileName = "patchinfo.txt";
        private const string OBBPatchInfoFileName = "obbpatchinfo.txt";

        private string _connectInfoRemotePath;
        private string _patchInfoRemotePath;
        private string _bundleBaseUrl;
        private Dictionary<string, PatchInfo> _assetBundleInfos = new Dictionary<string, PatchInfo>();

        public VoidCallback _downloadFileCallback;
        public bool isFailDownloadFile;
        public float downloadProgress;

        public string connectInfoLocalPath
        {
            get { return Path.Combine(Application.persistentDataPath, ConnectInfoFileName); }
        }

        private string patchInfoLocalPath
        {
            get { return Path.Combine(Application.persistentDataPath, PatchInfoFileName); }
        }

        public Dictionary<string, PatchInfo> assetBundleInfos
        {
            get { return _assetBundleInfos; }
        }

        public void UpdateConnectInfoPath()
        {
            _connectInfoRemotePath = Path.Combine(_patchFolder, ConnectInfoFileName);
        }

        public void UpdatePatchInfoRemotePath(ConnectTarget target)
        {
            _bundleBaseUrl = new Uri(Path.Combine(_patchFolder, target.ToString()) + "/").AbsoluteUri;
            _patchInfoRemotePath = Path.Combine(_patchFolder, target.ToString(), PatchInfoFileName);
        }

        public void DownloadConnectInfoFile()
        {
            FetchFile(_connectInfoRemotePath, connectInfoLocalPath);
        }

        public void DownloadPatchInfoFile()
        {
            FetchFile(_patchInfoRemotePath, patchInfoLocalPath);
        }

        /// <summary>
        /// A missing file sets isFailDownloadFile; a fetched one calls _downloadFileCallback.
        /// </summary>
        private void FetchFile(string remotePath, string localPath)
        {
            downloadProgress = 0f;
            if (File.Exists(remotePath) == false)
            {
                isFailDownloadFile = true;
                return;
            }

            File.Copy(remotePath, localPath, true);
            downloadProgress = 1f;
            _downloadFileCallback();
        }

        public void ParsingPatchInfo()
        {
            _assetBundleInfos.Clear();
            AddPatchInfos(File.ReadAllLines(patchInfoLocalPath), _bundleBaseUrl);
        }

        /// <summary>
        /// The bundles of the expansion file (OBB) are listed in obbpatchinfo.txt beside
        /// patchinfo.txt and lie in the folder "obb" of the patch folder; they replace the server's
        /// entries of the same name.
        /// </summary>
        public void BuildOBBPatchInfo()
        {
            string obbInfoPath = Path.Combine(Path.GetDirectoryName(_patchInfoRemotePath), OBBPatchInfoFileName);
            AddPatchInfos(File.ReadAllLines(obbInfoPath), new Uri(Path.Combine(_patchFolder, "obb") + "/").AbsoluteUri);
        }

        private void AddPatchInfos(string[] lines, string baseUrl)
        {
            foreach (string line in lines)
            {
                string[] fields = line.TrimEnd('\r').Split('\t');
                if (fields.Length < 6)
                {
                    continue;
                }

                Language language = (Language)Enum.Parse(typeof(Language), fields[4]);
                PatchInfo patchInfo = new PatchInfo(fields[0], int.Parse(fields[1]), long.Parse(fields[2]), uint.Parse(fields[3]), string.Empty, language);
                patchInfo._assetNames = new List<string>(fields[5].Split(','));
                patchInfo.MakeBundleUrl(baseUrl);
                _assetBundleInfos[patchInfo._bundleName] = patchInfo;
            }
        }
    }
}
