/*
 * Creates one component of type T on a new GameObject named after T, parents it, and keeps it;
 * each closed T holds its own static instance.
 */
using UnityEngine;

public class BaseController<T> : MonoBehaviour where T : Component
{
    static T _instance;
    public static T Instance
    {
        get { return _instance; }
    }

    public static T Start(Transform lfTransform)
    {
        var type = typeof(T);
        var key = type.Name;
        var obj = new GameObject(key);
        obj.transform.SetParent(lfTransform);
        _instance = obj.AddComponent<T>();
        return _instance;
    }
}
