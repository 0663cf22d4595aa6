/*
 * At start, records each board cell bg1 to bg100 by world position, local position and first
 * child, hiding that child; other scripts read these lists through Instance.
 */
using System.Collections.Generic;
using UnityEngine;


public class BgTransformInfo : MonoBehaviour
{
    private static BgTransformInfo _instance;
    public List<Vector3> posList = new List<Vector3>();
    public List<Vector3> localposList = new List<Vector3>();
    public List<GameObject> xxList = new List<GameObject>();
    private BgTransformInfo() { }
    public static BgTransformInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                // Found by name on first access, so the Boardbg object must carry this component.
                _instance = GameObject.Find("Boardbg").GetComponent<BgTransformInfo>();
            }
            return _instance;
        }
    }
    void Start()
    {
        // Entry i-1 of each list belongs to cell bg{i}, so the three lists stay aligned.
        for (int i = 1; i < 101; i++)
        {
            Vector3 pos = GameObject.Find("bg" + i).transform.position;
            Vector3 localpos = GameObject.Find("bg" + i).transform.localPosition;
            GameObject xx = GameObject.Find("bg" + i).transform.GetChild(0).gameObject;
            xx.SetActive(false);
            posList.Add(pos);
            localposList.Add(localpos);
            xxList.Add(xx);
        }
    }

    void Update()
    {

    }
}
