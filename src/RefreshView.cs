/*
 * Popup whose close button removes the view and whose watch button calls
 * GameController.WatchVideo. Awake caches both buttons and the chance text by child name. While
 * enabled, the view listens on EventCenter id 10001 for a string that replaces the chance text,
 * and on id 10002 for a bool that sets the watch button's interactable state. OnDestroy removes
 * both listeners and leaves the button interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using JalnoTor.Unity;

public class RefreshView : UIView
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
        // Unity runs Awake before OnEnable, so the text and button fields are already assigned
        // before any event can arrive.
        EventCenter.StartListening<string>(10001, ChangeText);
        EventCenter.StartListening<bool>(10002, SetWatchButtonInteractable);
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
    }
    #endregion

    #region Private Method
    void Init()
    {
        this.name = "RefreshView";

        _CloseButton = UnityHelper.FindTheChildNode(this.gameObject, "CloseButton").gameObject;
        _WatchButton = UnityHelper.FindTheChildNode(this.gameObject, "WatchButton").gameObject;
        // The chance text is the label that event 10001 overwrites.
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
        GameController.Instance.WatchVideo();
    }

    void ChangeText(string str)
    {
        _ChanceText.text = str;
    }

    void UnShowRefreshView()
    {
        RemoveFromSuperview();
    }

    public void SetWatchButtonInteractable(bool istrue)
    {
        _WatchButton.GetComponent<Button>().interactable = istrue;
    }

    private void OnDestroy()
    {
        _WatchButton.GetComponent<Button>().interactable = true;
		EventCenter.StopListening<bool>(10002, SetWatchButtonInteractable);
        EventCenter.StopListening<string>(10001, ChangeText);
    }

    #endregion
}
