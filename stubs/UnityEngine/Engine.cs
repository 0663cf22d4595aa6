// Stand-in for the Unity engine (UnityEngine): the scene, the component lifecycle, coroutines,
// invokes, Destroy and Instantiate, run frame by frame by the host (see Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int frameCount;
        internal static double now;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public double wakeTime;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
            public float repeatRate;
        }

        internal static void Clear()
        {
            foreach (GameObject root in roots)
            {
                MarkDestroyed(root);
            }
            roots.Clear();
            behaviours.Clear();
            routines.Clear();
            invocations.Clear();
            doomed.Clear();
            frameCount = 0;
            now = 0;
        }

        internal static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject root in roots.ToArray())
            {
                GameObject found = null;
                if (parts.Length > 1)
                {
                    Transform t = root.name == parts[0] ? root.transform.Find(name.Substring(parts[0].Length + 1)) : null;
                    found = t == null ? null : t.gameObject;
                }
                else
                {
                    found = FindInTree(root, name);
                }
                if (found != null && found.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindInTree(GameObject go, string name)
        {
            if (!go.activeSelf)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform)
            {
                GameObject found = FindInTree(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs Awake on every component of the object and its children that is active in the
        /// hierarchy and has not been awoken yet.
        /// </summary>
        internal static void AwakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    // Only Awake runs here. Unity would also call OnEnable right after Awake on an
                    // enabled component, but this stub never calls OnEnable or OnDisable.
                    Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in go.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        private static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls an instance method of any visibility by name, with the value when one is given
        /// and the method takes it. An exception is reported to the log and the frame goes on.
        /// </summary>
        internal static void Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, args.Length);
            if (method == null && args.Length > 0)
            {
                method = FindMethod(target.GetType(), methodName, 0);
                args = new object[0];
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            string key = type.FullName + "." + methodName + "/" + parameterCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == parameterCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? string.Empty, LogType.Exception);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine();
            routine.owner = owner;
            routine.steps = steps;
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        private static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
            routine.frame = frameCount;
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.wakeTime = wait == null ? now : now + wait.seconds;
            return true;
        }

        /// <summary>
        /// null waits a frame, WaitForSeconds its time, and anything with isDone until it is done.
        /// </summary>
        private static bool Ready(Routine routine)
        {
            if (frameCount <= routine.frame || now < routine.wakeTime - 1e-6)
            {
                return false;
            }
            object current = routine.steps.Current;
            PropertyInfo isDone = current == null ? null : current.GetType().GetProperty("isDone");
            return isDone == null || (bool)isDone.GetValue(current);
        }

        internal static void Schedule(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            Invocation invocation = new Invocation();
            invocation.owner = owner;
            invocation.methodName = methodName;
            invocation.time = now + time;
            invocation.repeatRate = repeatRate;
            invocations.Add(invocation);
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invocations.RemoveAll(invocation => invocation.owner == owner);
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in go.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // A component destroyed on its own is only detached and its OnDestroy is not
                // called. Unity does call OnDestroy on an awoken MonoBehaviour that is destroyed
                // this way.
                Component component = (Component)obj;
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && IsInTree(behaviour.transform, go.transform))
                {
                    Call(behaviour, "OnDestroy");
                }
            }
            MarkDestroyed(go);
            go.transform.SetParent(null, false);
            roots.Remove(go);
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
        }

        private static bool IsInTree(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (ReferenceEquals(t, root))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the whole hierarchy with its components and their field values: lists are
        /// copied, and references to objects inside the copied hierarchy point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CloneTree(source, map, sources);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach (Component component in sources)
            {
                Component target = (Component)map[component];
                for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, private and non-serialized ones included.
                    // Unity's Instantiate copies only serialized fields and leaves the others as a
                    // fresh instance has them.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(component), map));
                    }
                }
                if (component is Behaviour)
                {
                    ((Behaviour)target).enabled = ((Behaviour)component).enabled;
                }
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component target = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(target);
                    map[component] = target;
                    sources.Add(component);
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, sources);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            IList list = value as IList;
            // Only generic lists get a new copy. Arrays and other class objects are shared with
            // the source, whereas Unity copies serialized arrays and serializable class values.
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }

        private class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        /// <summary>
        /// One frame: pending Starts in the order the components were added, then Updates,
        /// invokes and coroutines; destroyed objects go at the end of the frame.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            frameCount++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && Live(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.owner.destroyed)
                {
                    invocations.Remove(invocation);
                }
                else if (now >= invocation.time - 1e-6 && invocations.Contains(invocation))
                {
                    if (invocation.repeatRate > 0)
                    {
                        invocation.time += invocation.repeatRate;
                    }
                    else
                    {
                        invocations.Remove(invocation);
                    }
                    Call(invocation.owner, invocation.methodName);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                // Coroutines stop only when their owner is destroyed, so they keep advancing on a
                // deactivated game object. Unity stops a behaviour's coroutines when its game
                // object is deactivated.
                if (routine.owner.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (Ready(routine) && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (Object obj in doomed.ToArray())
            {
                DestroyNow(obj);
            }
            doomed.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// Sends a message such as OnApplicationPause or OnApplicationQuit to every awoken
        /// component.
        /// </summary>
        internal static void SendToAll(string methodName, object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && !behaviour.destroyed)
                {
                    Call(behaviour, methodName, args);
                }
            }
        }
    }
}
