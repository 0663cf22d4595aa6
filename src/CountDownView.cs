/*
 * Shows a countdown by stepping the child Image through spriteList from last to first, one sprite
 * per second, each with a tick sound. It then plays an end sound, enables the background buttons,
 * sets the start flag and removes itself.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable
public class CountDownView : UIView
{
    GameObject countDown;
    Tween ds;

    WaitForSeconds wfs = new WaitForSeconds(1f);

    public List<Sprite> spriteList = new List<Sprite>();

    private void Awake()
    {
        base.Awake();
        base.name = "CountDownView";
        countDown = this.transform.Find("Image").gameObject;
    }

    void Start()
    {
        StartCoroutine(CountDown());
    }

    // 动态添加 View类 必须实现。
    public override void RegisterUIViewDelegate()
    {
        base.RegisterUIViewDelegate();

        // A non-null escape handler that does nothing means UIView.Escape calls it instead of
        // removing the view mid-countdown.
        didEscapeClickDelegate += (UIView uiview) =>
        {
            
        };
    }

    IEnumerator CountDown()
    {
        for (int i = spriteList.Count - 1; i >= 0; i--)
        {
            countDown.GetComponent<Image>().sprite = spriteList[i];
            countDown.transform.localScale = new Vector3(5, 5, 1);
            // Scale goes from 5 to 1 over 0.5 s, so each sprite rests for the second half of its
            // one-second step.
            countDown.transform.DOScale(1, 0.5f).SetLoops(1, LoopType.Restart).SetEase(Ease.Linear);
            SoundManager.Instance.Play("Audio/countdown");
            yield return wfs;
        }
        SoundManager.Instance.Play("Audio/countdown_end");
        BgTransformInfo.Instance.SetButton(true);
        BgTransformInfo.Instance.isStart = true;
        RemoveFromSuperview();
    }
}
