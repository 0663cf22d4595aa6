/*
 * Popup with a close button and a watch button that calls BlockCtrl.Instance.Watch. On enable it
 * subscribes to EventCenter id 8001, which removes the view, and to id 8002, whose bool sets
 * whether the watch button's image receives raycasts. It then triggers id 3024 with its own chance
 * Text so another listener can write into it. OnDestroy removes the two subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ricimi;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;
using JalnoTor.Unity;

public class RotaView : UIView
{
    #region Private Method
    private GameObject _CloseButton;
    private GameObject _WatchButton;
    private Text _ChanceText;
    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        base.Awake();
        Init();
    }
    private void OnEnable()
    {
        EventCenter.StartListening(8001, RotaViewHide);
        EventCenter.StartListening<bool>(8002, SetWatchButtonInteractable);
        // Awake has already assigned _ChanceText, because Unity runs Awake before OnEnable, so
        // listeners of 3024 receive the real component.
        EventCenter.TriggerEvent<Text>(3024, _ChanceText);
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
    }
    #endregion

    #region Private Method
    void Init()
    {
        this.name = "RotaView";
        _CloseButton = UnityHelper.FindTheChildNode(this.gameObject, "CloseButton").gameObject;
        _WatchButton = UnityHelper.FindTheChildNode(this.gameObject, "WatchButton").gameObject;
        _ChanceText = UnityHelper.GetTheChildNodeComponetScripts<Text>(this.gameObject, "ChanceText");
        this.AddListener();

    }

    void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_CloseButton, delegate (GameObject a)
        {
            CloseButtonOnClick();
        });

        ButtonClickHelper.AddClickEvent(_WatchButton, delegate (GameObject a)
        {
            WatchButtonOnClick();
        });
    }

    void CloseButtonOnClick()
    {
        RemoveFromSuperview();
    }

    void WatchButtonOnClick()
    {
        BlockCtrl.Instance.Watch();
    }

    void RotaViewHide()
    {
        RemoveFromSuperview();
    }

    void ChangeText(string str)
    {
        _ChanceText.text = str;
    }

    void SetWatchButtonInteractable(bool istrue)
    {
        // With raycastTarget off, pointer events no longer hit this image. The button's
        // interactable state and look are left unchanged.
        _WatchButton.GetComponent<Image>().raycastTarget = istrue;
    }

    private void OnDestroy()
    {
        EventCenter.StopListening(8001, RotaViewHide);
        EventCenter.StopListening<bool>(8002, SetWatchButtonInteractable);
    }

    #endregion
}
