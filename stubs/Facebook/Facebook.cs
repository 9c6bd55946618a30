// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod, the Facebook.MiniJSON namespace): it initialises, but no one is signed in and a login reports cancelled.
using System;
using System.Collections;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET
    }
}

namespace Facebook.MiniJSON
{
    static class NamespaceMark
    {
    }
}

public class FBResult
{
    public string Error;
    public string Text = "";
}

public static class FB
{
    /// <summary>Holds the coroutines that answer calls on the next frame, as the SDK answers asynchronously.</summary>
    class Host : MonoBehaviour
    {
    }

    static Host host;

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity = null)
    {
        CallNextFrame(() =>
        {
            IsInitialized = true;
            onInitComplete();
        });
    }

    public static void ActivateApp()
    {
    }

    /// <summary>Answers with no error while still logged out: the player cancelled.</summary>
    public static void Login(string scope, Action<FBResult> callback)
    {
        CallNextFrame(() => callback(new FBResult()));
    }

    public static void Logout()
    {
    }

    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
    {
        CallNextFrame(() => callback(new FBResult { Error = "Not logged in" }));
    }

    static void CallNextFrame(Action action)
    {
        if (host == null)
        {
            GameObject gameObject = new GameObject("FB");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            host = gameObject.AddComponent<Host>();
        }
        host.StartCoroutine(NextFrame(action));
    }

    static IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }
}
