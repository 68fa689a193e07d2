/*
 * Runs a callback when a WWW request finishes. WhenDone attaches this component to a new
 * GameObject that survives scene loads. Its Start coroutine adds the request to the shared static
 * list, waits until isDone, calls the callback, disposes the request and destroys the object.
 * OnDestroy then removes the list entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HAsyncWWW : MonoBehaviour
{
    static List<WWW> _wwws = new List<WWW>();
    public static List<WWW> wwws
    {
        get
        {
            return _wwws;
        }
    }

    WWW www;
    Action<WWW> callback;

    IEnumerator Start()
    {
        _wwws.Add(www);
        while (!www.isDone)
        {
            yield return www;
        }
        callback(www);
        www.Dispose();
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        _wwws.Remove(www);
    }

    public static WWW WhenDone(WWW www, Action<WWW> callback)
    {
        if (www == null)
        {
            throw new ArgumentException("Parameter 'www' must not be null.");
        }
        if (callback == null)
        {
            throw new ArgumentException("Parameter 'callback' must not be null.");
        }
        var gameObject = new GameObject("HAsyncWWW(" + www.url + ")");
        var monoBehaviour = gameObject.AddComponent<HAsyncWWW>();
        // The fields are set right after AddComponent, and Start only runs before the object's
        // first Update, so Start sees both values.
        GameObject.DontDestroyOnLoad(gameObject);
        monoBehaviour.www = www;
        monoBehaviour.callback = callback;
        return www;
    }

    public static WWW WhenDone(string url, Action<WWW> callback)
    {
        return WhenDone(new WWW(url), callback);
    }
}
