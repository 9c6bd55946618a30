/*
 * Starts a form-encoded POST on one HttpClient shared by every call and watches it from a Unity
 * coroutine. The coroutine polls once a frame until the task finishes or the wait runs out, then
 * logs a timeout, a failure or the response body.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Creatures;
using UnityEngine;

/// <summary>
/// Posts form data to a web server (the payment servers' receipt checks) and logs the answer.
/// </summary>
public class HTTPHandler : MonoSingleton<HTTPHandler>
{
    private static readonly HttpClient _client = new HttpClient();

    /// <summary>
    /// The post gives up after timeoutSeconds.
    /// </summary>
    public void Post(int timeoutSeconds, string url, Dictionary<string, string> postData)
    {
        StartCoroutine(PostCoroutine(timeoutSeconds, url, postData));
    }

    private IEnumerator PostCoroutine(int timeoutSeconds, string url, Dictionary<string, string> postData)
    {
        Task<HttpResponseMessage> post = _client.PostAsync(url, new FormUrlEncodedContent(postData));
        float waited = 0f;

        // The wait adds Time.deltaTime each frame, so with timeoutSeconds 5 at 60 frames a second
        // it gives up after about 300 frames; with 0 it does not wait at all.
        while (false == post.IsCompleted && waited < timeoutSeconds)
        {
            waited += Time.deltaTime;
            yield return null;
        }

        if (false == post.IsCompleted)
        {
            Debug.LogError(" Err> HTTPHandler.Post : time out " + url);
        }
        else if (post.IsFaulted || false == post.Result.IsSuccessStatusCode)
        {
            // A faulted task logs the innermost exception's message; a finished request with a
            // failing status logs the status code instead, such as NotFound.
            Debug.LogError(" Err> HTTPHandler.Post : " + url + " " + (post.IsFaulted ? post.Exception.GetBaseException().Message : post.Result.StatusCode.ToString()));
        }
        else
        {
            Debug.Log(" HTTPHandler.Post : " + url + " " + post.Result.Content.ReadAsStringAsync().Result);
        }
    }
}
