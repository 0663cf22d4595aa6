/*
 * Transient message popup. Awake caches the ContentText label. ShowTips sets the label's text and
 * font size, then a coroutine waits the given seconds before the view destroys itself through
 * UICanvas and runs the optional callback. Escape gets an empty handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Ricimi;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;

public class TipsView : UIView
{
    #region Private Method

    Text _TipsText;

    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        base.Awake();
        this.name = "TipsView";
        _TipsText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "ContentText");
    }

    #endregion
    #region Super method

    public override void RegisterUIViewDelegate()
    {
        base.RegisterUIViewDelegate();
        this.didEscapeClickDelegate += delegate (UIView uiview)
        {
        };
    }
    #endregion
    /// <summary>
    /// Shows the tips.
    /// </summary>
    /// <param name="tipsStr">Tips string.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="onComplete">On complete.</param>
    public void ShowTips(string tipsStr, float duration, Action onComplete,int FontSize)
    {
        GameObject panelGo = _TipsText.transform.parent.gameObject;
        _TipsText.text = tipsStr;
        _TipsText.fontSize = FontSize;
        // The wait runs as a coroutine on this view, so destroying or deactivating the object
        // earlier stops it and the callback never runs. WaitForSeconds uses scaled time, so a
        // timeScale of 0 holds the tip open.
        StartCoroutine(Delay(duration, delegate {
            UICanvas.Instance.DestroyView(this);
            if (onComplete != null)
            {
                onComplete();
            }
        }));

    }

    private IEnumerator Delay(float duration, Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
