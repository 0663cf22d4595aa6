/*
 * Revive-or-quit prompt. The over button and the escape key both remove the view. Only while
 * GameController.prepareDead is set do they show the game over screen and clear that flag, so a
 * second call does nothing more. Only the button path logs analytics. The revive button removes
 * the view and revives at once when the yearly purchase flag is set; otherwise it calls
 * GameController.WatchVideo.
 */
using UnityEngine;
using DG.Tweening;
using Ricimi;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;
using JalnoTor.Unity;
using UnityEngine.UI;

public class WillDieView : UIView
{
    #region Private Method

    private GameObject _OverButton;
    private GameObject _ReviveButton;

    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        base.Awake();
        Init();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    #endregion
    #region Super method

    public override void RegisterUIViewDelegate()
    {
        base.RegisterUIViewDelegate();
        this.didEscapeClickDelegate += delegate (UIView uiview)
        {
            RemoveFromSuperview();

            // Checking and clearing prepareDead together keeps the game over screen from being
            // shown twice.
            if (GameController.Instance.prepareDead)
            {
                GameController.Instance.ShowGameOver();
                GameController.Instance.prepareDead = false;
            }
        };
    }
    #endregion

    #region Private Method
    void Init()
    {
        this.name = "WillDieView";

        _OverButton = UnityHelper.FindTheChildNode(this.gameObject, "OverButton").gameObject;
        _ReviveButton = UnityHelper.FindTheChildNode(this.gameObject, "ReviveButton").gameObject;
        this.AddListener();
    }

    void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_OverButton, delegate (GameObject a)
        {
            GameOverButtonOnClick();
        });

        ButtonClickHelper.AddClickEvent(_ReviveButton, delegate (GameObject a)
        {
            ReviveButtonOnClick();
        });
    }

    void GameOverButtonOnClick()
    {
        RemoveFromSuperview();
        if (GameController.Instance.prepareDead)
        {
            GameController.Instance.ShowGameOver();
            GameController.Instance.prepareDead = false;
            Analysis.LogReviveGameOverBtnClickEvent();
        }
        
    }

    void ReviveButtonOnClick()
    {
        RemoveFromSuperview();
        // RmoveAd checks only the yearly purchase, so a player with only the monthly flag still
        // goes through WatchVideo.
        if (PurchaseView.RmoveAd())
        {
            GameController.Instance.Revive();
            return;
        }
        GameController.Instance.WatchVideo();
    }
    #endregion
}
