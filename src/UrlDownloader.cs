using UnityEngine;
using Creatures;
using System.IO;
using System;
using System.Collections;
using System.Text;

public class UrlDownloader : MonoSingleton<UrlDownloader>
{
	public Texture _texture;

	public void LoadTextureByUrl(string key, string url, UITexture _tex)
	{
		StartCoroutine(LoadCachedOrUrl(key, url, _tex)); // 로컬에 저장된 캐싱을 수행하기 위해서 url과 함께 mainTexture를 넘겨준다
	}

	IEnumerator LoadCachedOrUrl(string key, string url, UITexture tex) // 캐시된 파일이 없으면 url에서 로딩해서 저장한다
	{
		if (tex == null) 
		{
			Debug.LogError(" Err> LoadTextureByUrl () : tex argument is null...");
			yield break;
		}

		string loadUrl = GetDownloadUrl(key, url); // 캐시 파일이 없으면 url로 로딩한다
		if (string.IsNullOrEmpty(loadUrl)) yield break;

		WWW www = new WWW(loadUrl);
		yield return www;

		if (string.IsNullOrEmpty(www.error) == false)
		{
			Debug.LogError(" Err> LoadCachedOrUrl () : " + www.error);
			yield break;
		}
		
		tex.mainTexture = www.texture;
		
		if (loadUrl.StartsWith("file:///") == false) // file:///에서 로딩된 파일이 아니면 로컬에 저장하기 위해 동작한다
		{
			string saveFilePath = GetLocalFilePath(url);
			File.WriteAllBytes(saveFilePath, www.bytes); 
			string saveBase64Key = GetBase64String(key); 
			string saveBase64Url = GetBase64String(url);

			// PlayerPrefs maps Base64(key) to Base64(url), and GetDownloadUrl reads this pair on a
			// later call to decide whether the cached file can be used.
			PlayerPrefs.SetString(saveBase64Key, saveBase64Url); 
		}
	}
	
	private string GetDownloadUrl(string key, string url) // 키와 네트워크에서 받아온 url의 일치 여부에 따라서 url을 선택함
	{
		if (string.IsNullOrEmpty(key)) 
		{
			Debug.LogError(" Err> GetDownloadUrl () : key is null or empty");
			return null;
		}

		if (string.IsNullOrEmpty(url)) 
		{
			Debug.LogError(" Err> GetDownloadUrl () : url is null or empty");
			return null;
		}

		string savedBase64Key = GetBase64String(key);
		string savedBase64Url = PlayerPrefs.GetString(savedBase64Key);
		if (string.IsNullOrEmpty(savedBase64Url) == false) // key와 url이 일치할 때만 로컬로 저장된 파일을 사용함
		{
			string savedUrl = GetStringFromBase64(savedBase64Url);
			if (url.Equals(savedUrl, StringComparison.OrdinalIgnoreCase))
			{
				string savedLocalPath = GetLocalFilePath(url);
				// A matching key whose cache file is missing falls through to the network URL,
				// which downloads the texture and caches it again.
				if (File.Exists(savedLocalPath)) 
				{
					return "file:///" + savedLocalPath;
				}
			} 
			else // url이 다르면 로컬에 임시로 저장해둔 파일을 지운다
			{
				string savedLocalPath = GetLocalFilePath(savedUrl);
				if (File.Exists(savedLocalPath)) 
				{
					File.Delete(savedLocalPath);
				}
			}
		}

		return url;
	}
	
	private string GetLocalFilePath(string url) 
	{
		string base64Url = GetBase64String(url);
		// Base64 can contain '/', which the path would read as a directory separator, so it is
		// swapped for '_'; '+' and '=' are left as they are.
		if (base64Url != null) base64Url = base64Url.Replace('/', '_');
		return Application.persistentDataPath + "/" + base64Url;
	}

	public static string GetBase64String(string str)
	{
		if (string.IsNullOrEmpty(str)) return null;

		byte[] bytes = Encoding.UTF8.GetBytes(str);
		string base64 = Convert.ToBase64String(bytes);
		return base64;
	}
	
	public static string GetStringFromBase64(string base64)
	{
		if (string.IsNullOrEmpty(base64)) return null;

		byte[] bytes = Convert.FromBase64String(base64);
		string str = Encoding.UTF8.GetString(bytes);
		return str;
	}
}
