/*
 * Lazily built singleton that pools EffectCtrl objects for block-clear effects and maps block
 * sprite names to label colours. SpawnDeadEffect reuses the last pooled effect or clones the
 * DeadEffect template, and EffectCtrl.Cycle puts the effect back when it finishes. All state is
 * static and is set up on the first Instance read, which needs UI Root/EffectPanel and its
 * DeadEffect child in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager {

    private static List<EffectCtrl> pool;
    private static GameObject originalObj;
    private static Transform parent;
    private static Vector3 farPosition;
    private static Vector3 originalScale;
    private static Dictionary<string, Color> colorDict;
    private static EffectManager instance = null;

    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectManager();
                pool = new List<EffectCtrl>();
                parent = GameObject.Find("UI Root/EffectPanel").transform;
                originalObj = parent.Find("DeadEffect").gameObject;
                farPosition = new Vector3(1000, 1000, 0);
                originalScale = new Vector3(1, 1, 1);

                colorDict = new Dictionary<string, Color>();
                colorDict.Add("block1", new Color(245/255.0f, 178/255.0f, 90/255.0f));            //橘色
                colorDict.Add("block2", new Color(90/255.0f, 163/255.0f, 232/255.0f));            //蓝色
                colorDict.Add("block3", new Color(211/255.0f, 130/255.0f, 231/255.0f));           //紫色
                colorDict.Add("block4", new Color(244/255.0f, 157/255.0f, 222/255.0f));           //粉色
                colorDict.Add("block5", new Color(145/255.0f, 224/255.0f, 114/255.0f));           //绿色
                colorDict.Add("block6", new Color(250/255.0f, 227/255.0f, 95/255.0f));            //黄色
                colorDict.Add("block7", new Color(105/255.0f, 207/255.0f, 242/255.0f));           //水色
            }
            return instance;
        }
        // The setter ignores its value, so the instance cannot be replaced.
        set { }
    }

    public void SpawnDeadEffect(Node node)  //实例化消失效果
    {
        EffectCtrl ctrl;
        // The pool is used last in, first out. A pooled object is removed before Init, so it is
        // not handed out again while it plays.
        if (pool.Count > 0)     //池中有对象
        {
            ctrl = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else    //池中没有对象
        {
            // A new clone gets EffectCtrl added at run time. Its Awake looks up the Effect and
            // Label children, so the template must have both.
            ctrl = SpawnEffectObj().AddComponent<EffectCtrl>();
        }
        ctrl.Init(node);
    }

    public void Cycle(EffectCtrl ctrl)   //回收效果
    {
        pool.Add(ctrl);
    }

    /// <summary>
    /// Keys are block sprite names. Indexing the Dictionary throws KeyNotFoundException for any
    /// name other than block1 to block7.
    /// </summary>
    public Color GetBlockColor(string key)
    {
        return colorDict[key];
    }

    private GameObject SpawnEffectObj()    //实例化空物体，用于挂载
    {
        GameObject ga = Object.Instantiate(originalObj);
        ga.transform.parent = parent;
        // Clones start far off at (1000, 1000) until Init moves them.
        ga.transform.position = farPosition;
        ga.transform.localScale = originalScale;
        return ga;
    }

}
