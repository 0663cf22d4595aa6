/*
 * Loads comma-separated config tables from StreamingAssets into typed lists and caches one list
 * per element type. LoadConfig starts a WWW coroutine and turns each data row into a
 * column-to-cell dictionary. It then round-trips those rows through Json.NET to build List<T>,
 * stores the list and hands it to the callback. GetConfig and GetAllConfig read only that cache,
 * so they see nothing until a load has finished. Instance is set in Awake and is null before then.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigUtil : MonoBehaviour {

    private static ConfigUtil instance;
    public ConfigUtil () { }
    public static ConfigUtil Instance {
        get { return instance; }
    }

    void Awake () {
        instance = this;
    }

    static Dictionary<System.Type, object> cacheDict = new Dictionary<System.Type, object> ();

    /// <summary>
    /// Returns default(T) when the type has not been loaded yet or index is at or past the end of
    /// the cached list.
    /// </summary>
    public static T GetConfig<T> (int index) {
        System.Type type = typeof (T);
        if (cacheDict.ContainsKey (type)) {
            List<T> list = GetAllConfig<T> ();
            if (index < list.Count) {
                return list[index];
            }
        }
        return default (T);
    }

    public static List<T> GetAllConfig<T> () {
        System.Type type = typeof (T);
        if (cacheDict.ContainsKey (type)) {
            object l = cacheDict[type];
            return (List<T>) l;
        }
        return new List<T> ();
    }

    static string GetPath (string name) {
        string path = string.Empty;
        switch (Application.platform) {
            case RuntimePlatform.Android: {
                    path = Application.streamingAssetsPath + "/" + name;
                }
                break;
            default: {
                    path = "file://" + Application.streamingAssetsPath + "/" + name;
                }
                break;
        }
        return path;
    }
    public void LoadConfig<T> (string name, System.Action<List<T>> action) {
        System.Type type = typeof (T);
        if (cacheDict.ContainsKey (type)) {
            object l = cacheDict[type];
            action ((List<T>) l);
        } else {
            LoadLines (GetPath (name), (fileData) => {
                List<Dictionary<string, string>> list = new List<Dictionary<string, string>> ();
                string[] header = fileData[1].Split (',');
                for (int i = 2; i < fileData.Length; i++) {
                    string[] buffer = fileData[i].Split (',');
                    Dictionary<string, string> temp = new Dictionary<string, string> ();
                    for (int j = 0; j < buffer.Length; j++) {
                        if (!buffer[j].Equals (string.Empty)) {
                            temp[header[j]] = buffer[j];
                        }
                    }
                    if (temp.Count != 0) {
                        list.Add (temp);
                    }
                }
                if (list != null) {
                    string listJson = JsonConvert.SerializeObject (list);
                    List<T> listData = JsonConvert.DeserializeObject<List<T>> (listJson);
                    cacheDict[typeof (T)] = listData;

                    action (listData);
                }
            });
        }
    }
    void LoadLines (string path, System.Action<string[]> action) {
        StartCoroutine (LoadText (path, (obj) => {
            // Lines may end in "\r\n" or "\n". Blank lines are removed, so the row numbers count
            // only non-empty lines.
            action (obj.Split (new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries));
        }));
    }
    IEnumerator LoadText (string path, System.Action<string> action) {
        WWW www = new WWW (path);
        yield return www;
        // On error the callback is not invoked, so LoadConfig's action never runs and nothing is
        // cached for that type.
        if (!string.IsNullOrEmpty (www.error)) {
            Debug.LogError (www.error + path);
        } else {
            action (www.text);
        }
        www.Dispose ();
    }
}
