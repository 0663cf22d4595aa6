/*
 * Loads Unity assets from Resources, either at once or over frames, and keeps each loaded asset in
 * a cache keyed by its path. The instance is set in Start, so Instance is null until that
 * component has started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager instance;

    private Dictionary<string, UnityEngine.Object> Cache = new Dictionary<string, UnityEngine.Object>();

    public static ResourcesManager Instance
    {
        get { return instance; }
    }

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Unity资源加载
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T Load<T>(string path) where T : UnityEngine.Object
    {
        // An entry whose object has since been destroyed compares equal to null in Unity, so that
        // path is loaded again.
        if (Cache.ContainsKey(path) && Cache[path] != null)
        {
            return Cache[path] as T;
        }
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        T resource = null;
        resource = UnityEngine.Resources.Load<T>(path);
        // A failed load returns null and is not cached, so the next call tries again.
        if (resource != null)
        {
            Cache[path] = resource;
        }
        return resource;
    }

    /// <summary>
    /// 异步加载
    /// </summary>
    public void LoadAsyn<T>(string path, Action<float> progressAction, Action<T> completeAction) where T : UnityEngine.Object
    {
        // Loads as T, so an asset of another type at the same path is passed over.
        ResourceRequest rr = Resources.LoadAsync<T>(path);
        StartCoroutine(LoadResourceAsyn(rr, path, progressAction, completeAction));
    }

    private IEnumerator LoadResourceAsyn<T>(ResourceRequest rr, string path, Action<float> progressAction, Action<T> completeAction) where T : UnityEngine.Object
    {
        // With no request this yields one frame and ends without calling either callback.
        if (rr == null)
        {
            yield return null;
        }
        else
        {
            // Progress is reported once per frame for as long as the request is still running.
            while (!rr.isDone)
            {
                if (progressAction != null)
                {
                    progressAction(rr.progress);
                }
                yield return null;
            }
            // When nothing was found, the completion callback receives null.
            var asset = rr.asset as T;
            if (asset != null)
            {
                Cache[path] = asset;
            }
            if (completeAction != null)
            {
                completeAction(asset);
            }
        }
    }

    public void ClearCache()
    {
        // The keys are copied first, because changing a dictionary while enumerating its own Keys
        // throws.
        foreach (string key in new List<string>(Cache.Keys))
        {
            Cache[key] = null;
            Cache.Remove(key);
        }
    }
}
