/*
 * Runs an on-screen tutorial overlay that other code drives through EventCenter messages 4001 to
 * 4005, which are subscribed in Awake and removed in OnDestroy. SetMask advances numbered steps.
 * Each step turns highlight lights and chosen NoviceList objects on or off and replaces the
 * looping hand tween held in dm. BtnTrue, BoxBtn and Update decide which of three scene buttons
 * accept raycasts, and they raise further EventCenter messages to enable or disable other
 * controls. Step progress is read from and written to the shared Novice state. The finishing paths
 * store flags in PlayerPrefs and remove the view.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoviceView : UIView
{
    private GameObject mask;
    private GameObject hand;
    private GameObject text;
    private GameObject lBtn1;
    private GameObject lBtn2;
    private GameObject lBtn3;
    private Image btn1;
    private Image btn2;
    private Image btn3;
    /// <summary>
    /// The one hand tween in use. Each step pauses or kills the previous tween and replaces it.
    /// </summary>
    private Tween dm;
    /// <summary>
    /// Start and end local positions of the hand, one pair per hand animation.
    /// </summary>
    private Vector3 hf1 = new Vector3(138f, -649f, 0f);
    private Vector3 ht1 = new Vector3(138f, 93f, 0f);
    private Vector3 hf2 = new Vector3(388f, -649f, 0f);
    private Vector3 ht2 = new Vector3(349f, 174f, 0f);
    private Vector3 hf3 = new Vector3(629f, -649f, 0f);
    private Vector3 ht3 = new Vector3(599f, 92f, 0f);
    private Vector3 hf4 = new Vector3(241f, -536f, 0f);
    private Vector3 ht4 = new Vector3(174f, -479f, 0f);
    /// <summary>
    /// Indexes into BgTransformInfo.Instance.NoviceList that are shown during step 1. Novice2 and
    /// Novice3 serve steps 2 and 3 in the same way.
    /// </summary>
    private int[] Novice1 = new int[] {
        0,
        10,
        20,
        21,
        22
    };
    private int[] Novice2 = new int[] {
        3,
        13,
        23,
        4,
        14,
        24,
        5,
        15,
        25
    };
    private int[] Novice3 = new int[] {
        26,
        27,
        28,
        29
    };
    /// <summary>
    /// Cached waits, so every run of Judge and Next7 reuses one instance.
    /// </summary>
    private WaitForSeconds wfs_4 = new WaitForSeconds(0.5f);
    private WaitForSeconds wfs_7 = new WaitForSeconds(1.5f);

    private void Awake()
    {
        base.Awake();
        name = "NoviceView";
        // The hand, text, mask and light objects are looked up under this view. The three buttons
        // are found by name anywhere in the active scene, so they must exist and be active when
        // this runs.
        hand = transform.Find("hand").gameObject;
        text = transform.Find("Text").gameObject;
        mask = transform.Find("mask").gameObject;
        btn1 = GameObject.Find("Button1").GetComponent<Image>();
        btn2 = GameObject.Find("Button2").GetComponent<Image>();
        btn3 = GameObject.Find("Button3").GetComponent<Image>();
        lBtn1 = transform.Find("Light/light1").gameObject;
        lBtn2 = transform.Find("Light/light2").gameObject;
        lBtn3 = transform.Find("Light/light3").gameObject;
        EventCenter.StartListening<System.Collections.Generic.List<int>>(4001, Highlight);
        EventCenter.StartListening<int>(4002, SetMask);
        EventCenter.StartListening<bool>(4003, ShowHand);
        EventCenter.StartListening(4004, IsNovice2);
        EventCenter.StartListening(4005, BtnTrue);
    }

    /// <summary>
    /// While Novice.num is 6, every frame turns off raycasts on all three buttons and raises event
    /// 3011 with false again.
    /// </summary>
    private void Update()
    {
        if (Novice.num == 6)
        {
            btn1.raycastTarget = false;
            btn2.raycastTarget = false;
            btn3.raycastTarget = false;
            EventCenter.TriggerEvent(3011, false);
        }
    }

    public override void RegisterUIViewDelegate()
    {
        base.RegisterUIViewDelegate();
        didEscapeClickDelegate += delegate
        {
        };
    }

    /// <summary>
    /// Lets only the button matching the current step (1 to 3) receive clicks. Any other step value
    /// leaves the buttons as they are.
    /// </summary>
    private void BtnTrue()
    {
        if (Novice.num == 1)
        {
            btn1.raycastTarget = true;
            btn2.raycastTarget = false;
            btn3.raycastTarget = false;
        }
        else if (Novice.num == 2)
        {
            btn1.raycastTarget = false;
            btn2.raycastTarget = true;
            btn3.raycastTarget = false;
        }
        else if (Novice.num == 3)
        {
            btn1.raycastTarget = false;
            btn2.raycastTarget = false;
            btn3.raycastTarget = true;
        }
        if (Novice.isNovice1)
        {
           EventCenter.TriggerEvent(3011, false);
            EventCenter.TriggerEvent(3013, false);
        }
    }

    /// <summary>
    /// Steps 1 to 3 each light one button, swap the visible NoviceList group and start a new
    /// endless hand loop. Step 1 also sets Novice.isGuide and raises 3011 with false.
    /// </summary>
    private void SetMask(int num)
    {
        switch (num)
        {
            case 1:
                Novice.isGuide = true;
                lBtn1.SetActive(true);
                for (int j = 0; j < Novice1.Length; j++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice1[j]].SetActive(true);
                }
                hand.transform.localPosition = hf1;
                // SetLoops(-1) repeats forever, and SetUpdate(true) keeps the tween running when
                // Time.timeScale is 0.
                dm = hand.transform.DOLocalMove(ht1, 1.5f).SetLoops(-1).SetEase(Ease.Linear);
                dm.SetUpdate(true);
                EventCenter.TriggerEvent(3011, false);
                break;
            case 2:
                if (dm != null)
                {
                    dm.Pause();
                }
                lBtn1.SetActive(false);
                lBtn2.SetActive(true);
                // Gives that child its own Canvas with overrideSorting, so it can use a sorting
                // order separate from its parent canvas. A new Canvas is added each time this step
                // runs.
                btn2.transform.GetChild(0).gameObject.AddComponent<Canvas>().overrideSorting = true;
                for (int k = 0; k < Novice1.Length; k++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice1[k]].SetActive(false);
                }
                for (int l = 0; l < Novice2.Length; l++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice2[l]].SetActive(true);
                }
                hand.transform.localPosition = hf2;
                dm = hand.transform.DOLocalMove(ht2, 1.5f).SetLoops(-1).SetEase(Ease.Linear);
                dm.SetUpdate(true);
                break;
            case 3:
                if (dm != null)
                {
                    dm.Pause();
                }
                lBtn2.SetActive(false);
                lBtn3.SetActive(true);
                btn3.transform.GetChild(0).gameObject.AddComponent<Canvas>().overrideSorting = true;
                for (int m = 0; m < Novice2.Length; m++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice2[m]].SetActive(false);
                }
                for (int n = 0; n < Novice3.Length; n++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice3[n]].SetActive(true);
                }
                hand.transform.localPosition = hf3;
                dm = hand.transform.DOLocalMove(ht3, 1.5f).SetLoops(-1).SetEase(Ease.Linear);
                dm.SetUpdate(true);
                break;
            case 4:
                if (dm != null)
                {
                    // Killed rather than paused, since no step after this resumes it.
                    dm.Kill();
                }
                lBtn3.SetActive(false);
                for (int i = 0; i < Novice3.Length; i++)
                {
                    BgTransformInfo.Instance.NoviceList[Novice3[i]].SetActive(false);
                }
                StartCoroutine(Judge());
                break;
            case 5:
                text.SetActive(true);
                // Fades the text to transparent over 1.5 seconds, and HideView runs when the fade
                // completes.
                text.GetComponent<Text>().DOFade(0f, 1.5f).SetLoops(1).SetEase(Ease.Linear)
                    .OnComplete(HideView);
                break;
            case 6:
                Novice.isGuide = true;
                BoxBtn(false);
                hand.SetActive(false);
                break;
            case 7:
                if (dm != null)
                {
                    dm.Pause();
                }
                hand.SetActive(true);
                hand.transform.localPosition = hf4;
                // Yoyo looping moves the hand back and forth between the two points every 0.5
                // seconds.
                dm = hand.transform.DOLocalMove(ht4, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                dm.SetUpdate(true);
                break;
        }
    }

    /// <summary>
    /// After 0.5 seconds, advances Novice.num by one and runs that step. Example: from 4 it becomes
    /// 5, and step 5 fades the text and closes the view.
    /// </summary>
    private IEnumerator Judge()
    {
        yield return wfs_4;
        Novice.SetNum(++Novice.num);
        SetMask(Novice.num);
        PlayerPrefs.SetInt("isNovice1", 10);
    }

    /// <summary>
    /// Raises 3011, 3019 and 3013 with true, clears Novice.isGuide and removes the overlay.
    /// </summary>
    public void HideView()
    {
        EventCenter.TriggerEvent(3011, true);
        EventCenter.TriggerEvent(3019, true);
        EventCenter.TriggerEvent(3013, true);
        Novice.isGuide = false;
        RemoveFromSuperview();
    }

    /// <summary>
    /// Showing resumes dm, so an earlier step must already have created the tween.
    /// </summary>
    private void ShowHand(bool isShow)
    {
        hand.SetActive(isShow);
        if (isShow)
        {
            dm.PlayForward();
            dm.SetUpdate(true);
        }
    }

    /// <summary>
    /// Each value 1, 2 or 3 in the list makes the matching light blink with a 0.25 second yoyo
    /// fade. Other values are ignored. Next7 starts even for an empty list.
    /// </summary>
    public void Highlight(System.Collections.Generic.List<int> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == 1)
            {
                lBtn1.SetActive(true);
                lBtn1.GetComponent<Image>().DOFade(0f, 0.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
            else if (list[i] == 2)
            {
                lBtn2.SetActive(true);
                lBtn2.GetComponent<Image>().DOFade(0f, 0.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
            else if (list[i] == 3)
            {
                lBtn3.SetActive(true);
                lBtn3.GetComponent<Image>().DOFade(0f, 0.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
        StartCoroutine(Next7());
    }

    /// <summary>
    /// After 1.5 seconds, hides all lights, stops their fades and moves straight to step 7, which
    /// starts the yoyo hand.
    /// </summary>
    private IEnumerator Next7()
    {
        yield return wfs_7;
        lBtn1.SetActive(false);
        lBtn2.SetActive(false);
        lBtn3.SetActive(false);
        // The fades were started on the Images, so they are killed there.
        lBtn1.GetComponent<Image>().DOKill();
        lBtn2.GetComponent<Image>().DOKill();
        lBtn3.GetComponent<Image>().DOKill();
        Novice.SetNum(7);
        SetMask(Novice.num);
        Analysis.LogRotateBtnShowEvent();
    }

    /// <summary>
    /// Ends the second tutorial. It re-enables the buttons, closes the view, clears
    /// Novice.isNovice2 and stores "isNovice2" so the state survives restarts.
    /// </summary>
    private void IsNovice2()
    {
        BoxBtn(true);
        hand.SetActive(false);
        HideView();
        Novice.isNovice2 = false;
        PlayerPrefs.SetInt("isNovice2", 10);
       EventCenter.TriggerEvent(3023, false);
        EventCenter.TriggerEvent(3016, true);
    }

    /// <summary>
    /// Switches raycasts on all three buttons together. Event 3013 is always raised, and 3019 is
    /// raised only when enabling.
    /// </summary>
    public void BoxBtn(bool isTF)
    {
        btn1.raycastTarget = isTF;
        btn2.raycastTarget = isTF;
        btn3.raycastTarget = isTF;
        // Only re-enables that event when RefreshButton is active. GameObject.Find returns only
        // active objects, so an inactive button is not found.
        if (GameObject.Find("RefreshButton") != null)
        {
            EventCenter.TriggerEvent(3011, isTF);
        }
        EventCenter.TriggerEvent(3013, isTF);
        if (isTF)
        {
            EventCenter.TriggerEvent(3019, isTF);
        }
    }

    /// <summary>
    /// Removes exactly the handlers added in Awake, with the same ids and types.
    /// </summary>
    private void OnDestroy()
    {
        EventCenter.StopListening<System.Collections.Generic.List<int>>(4001, Highlight);
        EventCenter.StopListening<int>(4002, SetMask);
        EventCenter.StopListening<bool>(4003, ShowHand);
        EventCenter.StopListening(4004, IsNovice2);
        EventCenter.StopListening(4005, BtnTrue);
    }
}
