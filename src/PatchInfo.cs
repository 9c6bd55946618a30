/*
 * Describes asset bundles for patching: PatchInfo holds one bundle's name, version, size, CRC,
 * language, download URL and asset names, and AssetNameInfo pairs a bundle name with a version.
 * PatchInfo can be built from a single asset name or from an array of loaded objects and updated
 * in place in the same two ways. Its URL is derived from a base URL, the version and the language.
 */
using System;
using System.Collections.Generic;

namespace Creatures
{
    public class PatchInfo : IDisposable
    {
        public string _bundleName = string.Empty;
        public int _version = 1;
        public long _size;
        public uint _crc;
        public string _url = string.Empty;
        public Language _language;
        public List<string> _assetNames = new List<string>();

        public bool _isExpandSelf;
        public bool _isExpandAssets;

        public PatchInfo()
        {
        }

        /// <summary>
        /// Keeps the names of all objects except one named like the bundle itself, sorted so the
        /// list order does not depend on the array order.
        /// </summary>
        public PatchInfo(string bundleName, int version, long size, uint crc, UnityEngine.Object[] assets, Language language)
        {
            _bundleName = bundleName;
            _version = version;
            _size = size;
            _crc = crc;
            _language = language;

            for (int i = 0; i < assets.Length; ++i)
            {
                if (bundleName.Equals(assets[i].name))
                    continue;

                _assetNames.Add(assets[i].name);
            }
            if(_assetNames.Count > 0)
            {
                _assetNames.Sort();
            }
        }

        public PatchInfo(string bundleName, int version, long size, uint crc, string assetName, Language language)
        {
            _bundleName = bundleName;
            _version = version;
            _size = size;
            _crc = crc;
            _language = language;
            _assetNames.Add(assetName);
        }

        /// <summary>
        /// Only empties the asset name list; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            _assetNames.Clear();
        }

        public void UpdateInfo(int version, long size, uint crc, string assetName, Language language)
        {
            _version = version;
            _size = size;
            _crc = crc;
            _language = language;
            _assetNames.Clear();
            _assetNames.Add(assetName);
        }

        /// <summary>
        /// Unlike the constructor, this keeps every object name, including one named like the
        /// bundle. Names are refilled only when the entry had names before, so an entry with none
        /// stays empty.
        /// </summary>
        public void UpdateInfo(int version, long size, uint crc, UnityEngine.Object[] assets, Language language)
        {
            _version = version;
            _size = size;
            _crc = crc;
            _language = language;

            //asset name 갱신
            int nBeforeAssetCnt = 0;
            nBeforeAssetCnt = _assetNames.Count;

            //기존 asset list 삭제
            _assetNames.Clear();

            if (nBeforeAssetCnt > 0)
            {
                for (int i = 0; i < assets.Length; ++i)
                {
                    _assetNames.Add(assets[i].name);
                }
            }

            if (_assetNames.Count > 0)
            {
                _assetNames.Sort();
            }
        }
        /// <summary>
        /// Same as the array UpdateInfo, except that _language keeps its old value.
        /// </summary>
        public void ReplaceInfo(int version, long size, uint crc, UnityEngine.Object[] assets, Language language)
        {
            _version = version;
            _size = size;
            _crc = crc;

            //asset name 갱신
            int nBeforeAssetCnt = 0;
            nBeforeAssetCnt = _assetNames.Count;

            //기존 asset list 삭제
            _assetNames.Clear();

            if (nBeforeAssetCnt > 0)
            {
                for (int i = 0; i < assets.Length; ++i)
                {
                    _assetNames.Add(assets[i].name);
                }
            }

            if (_assetNames.Count > 0)
            {
                _assetNames.Sort();
            }
        }
        /// <summary>
        /// Appends the zero-padded five-digit version and, unless the language is None, a language
        /// folder, then the bundle name; for version 12 the URL is baseUrl + "00012/" + language +
        /// "/" + bundle name. baseUrl is appended as is, so any separator must already be on its
        /// end.
        /// </summary>
        public void MakeBundleUrl(string baseUrl)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(baseUrl);
            sb.AppendFormat("{0:D5}/", _version);
            if (_language != Language.None)
            {
                sb.Append(_language.ToString());
                sb.Append("/");
            }

            sb.Append(_bundleName);
            _url = sb.ToString();
        }
    }

    public class AssetNameInfo
    {
        public string _bundleName = string.Empty;
        public int _version = 1;

        public AssetNameInfo(string bundleName, int version)
        {
            _bundleName = bundleName;
            _version = version;
        }

        public string GetAssetBundleName()
        {
            return _bundleName;
        }
    }
}
