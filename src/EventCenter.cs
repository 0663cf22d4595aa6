/*
 * Keeps one shared registry of named listeners and, when a name is dispatched, calls each listener
 * registered under it with one optional argument. The instance is created on first access to
 * DefaultCenter.
 */
using System;
using System.Collections.Generic;
internal struct EventInfo
{
    public string name;
    public Action<object> handler;

    public EventInfo(string _name, Action<object> _handler)
    {
        name = _name;
        handler = _handler;
    }
}

public class EventCenter 
{
    private static EventCenter instance;
    public static EventCenter DefaultCenter
    {
        get
        {
            if (instance == null)
            {
                instance = new EventCenter();
            }
            return instance;
        }
    }
    /// <summary>
    /// Entries compare by both name and handler, so adding the same pair twice keeps only one
    /// entry.
    /// </summary>
    private HashSet<EventInfo> notifications = new HashSet<EventInfo>();

    public void AddListener(string name, Action<object> handler)
    {
        EventInfo e = new EventInfo(name, handler);
        notifications.Add(e);
        UnityEngine.Debug.Log(notifications.Count);
    }

    public void RemoveListener(string name, Action<object> handler)
    {
        foreach (var item in notifications)
        {
            if (name.Equals(item.name) && handler.Equals(item.handler))
            {
                notifications.Remove(item);
                // Leaving the loop right after the removal keeps the set from being enumerated
                // again once it has changed.
                break;
            }
        }
    }

    public void Dispatch(string name, object obj = null)
    {
        // A HashSet keeps no fixed order, so handlers that share a name run in no set order.
        foreach (var item in notifications)
        {
            if (name.Equals(item.name))
            {
                item.handler(obj);
            }
        }
    }
}
