/*
 * Runs GET and POST requests as coroutines on a lazily created, scene-persistent NetworkManager
 * object and reports each result through a delegate. A request counts as failed when WWW reports a
 * non-empty error, in which case only failDel runs; otherwise successDel gets the response text.
 * Both delegates are invoked without a null check, so callers must pass both.
 */
using System.Text;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    private static NetworkManager instance;
    public static NetworkManager Instance
    {
        get
        {
            // The first access creates a GameObject with this component and marks it
            // DontDestroyOnLoad, so later accesses and scene loads reuse the same instance.
            if (instance == null)
            {
                GameObject obj = new GameObject("NetworkManager");

                instance = obj.AddComponent<NetworkManager>();

                DontDestroyOnLoad(obj);
            }

            return instance;
        }
    }

    public delegate void RequestSuccessDelegate(string response);
    public delegate void RequestFailDelegate(string error);

    public void SendGetRequest(string url, RequestSuccessDelegate successDel, RequestFailDelegate failDel)
    {
        StartCoroutine(SendGetRequestEnum(url, successDel, failDel));
    }

    public void SendPostRequest(string url, string postJson, RequestSuccessDelegate successDel, RequestFailDelegate failDel)
    {
        StartCoroutine(SendPostRequestEnum(url, postJson, successDel, failDel));
    }

    IEnumerator SendGetRequestEnum(string url, RequestSuccessDelegate successDel, RequestFailDelegate failDel)
    {
        WWW www = new WWW(url);

        yield return www;

        if(!string.IsNullOrEmpty(www.error))
        {
            failDel(www.error);
            yield break;
        }

        successDel(www.text);
    }

    IEnumerator SendPostRequestEnum(string url, string postJson, RequestSuccessDelegate successDel, RequestFailDelegate failDel)
    {
        // The JSON string is sent as UTF-8 bytes with a JSON Content-Type header; passing a body
        // makes WWW send a POST.
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");

        WWW www = new WWW(url, encoding.GetBytes(postJson), postHeader);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            failDel(www.error);
            yield break;
        }

        successDel(www.text);
    }
}
