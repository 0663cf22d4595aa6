/*
 * Fires a repeating cannon particle effect that alternates between the left and right of this
 * object. Init takes the child named Cannon as a template, picks a random first side and starts
 * the chain. Each shot reuses a pooled clone or makes a new one, places it, and plays particles
 * and sound. The clone goes back to the pool after 4 s, while the next shot follows 1.5 to 2 s
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CannonCtrl : MonoBehaviour
{
    private static CannonCtrl _instance;
    private GameObject cannonEffect;
    private GameObject cannon;
    
    private bool isLeft;

    #region 位置偏移
    private Vector3 rightPos = new Vector3(380, 350f, 0);
    private Vector3 leftPos = new Vector3(-380, 350f, 0);

    private Vector3 rightRot = new Vector3(0f, -90, 0);
    private Vector3 leftRot = new Vector3(0, 90, 0);

    private Vector3 zise = new Vector3(0.1f,0.1f,0.1f);
    #endregion

    List<GameObject> effectList = new List<GameObject>();
    private bool isOne = true;
    WaitForSeconds wfs = new WaitForSeconds(4);

    CannonCtrl() { }
    public static CannonCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Found lazily by the GameObject name CannonCtrl, so an object with that name and
                // this component must exist in the scene.
                _instance = GameObject.Find("CannonCtrl").GetComponent<CannonCtrl>();
            }
            return _instance;
        }
    }

    public void Init()
    {
        cannonEffect = transform.Find("Cannon").gameObject;
        // The whistle plays once per Init, on the first shot only.
        isOne = true;
        // The int overload excludes the upper bound, so this yields 0 or 1 with even odds.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            isLeft = false;
        }
        else
        {
            isLeft = true;
        }
        CannonAnim();
    }

    void CannonAnim()
    {
        if (isOne)
        {
            SoundManager.Instance.Play("Audio/Whistling");
            isOne = false;
        }
        // With 1.5 to 2 s between shots and each clone held for 4 s, about three clones are made
        // before the pool starts supplying them.
        if (effectList.Count == 0)
        {
            cannon = GameObject.Instantiate(cannonEffect);
            // Clones are parented here, so they go with this object when it is destroyed.
            cannon.transform.SetParent(transform);
            SetInfo(cannon);
        }
        else
        {
            cannon = effectList[0];
            effectList.Remove(cannon);
            SetInfo(cannon);
        }
    }


    private void SetInfo(GameObject go)
    {
        if(isLeft)
        {
            go.transform.localPosition = leftPos;
            go.transform.localEulerAngles = leftRot;
        }
        else
        {
            go.transform.localPosition = rightPos;
            go.transform.localEulerAngles = rightRot;
        }
        go.transform.localScale = zise;
        // Flipping after every shot makes the sides alternate.
        isLeft = !isLeft;
        go.GetComponent<ParticleSystem>().Play();
        SoundManager.Instance.Play("Audio/Cannon");
        StartCoroutine(Add(go));
        StartCoroutine(Next(Random.Range(1.5f,2f)));
    }

    IEnumerator Next(float time)
    {
        yield return new WaitForSeconds(time);
        CannonAnim();
    }

    IEnumerator Add(GameObject go)
    {
        yield return wfs;
        effectList.Add(go);
    }

    private void OnDestroy()
    {
        if (effectList != null)
        {
            effectList.Clear();
        }        
    }
}
