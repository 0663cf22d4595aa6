/*
 * Mode selection screen. Awake finds the two mode buttons by child name and wires their clicks.
 * Each click logs analytics events and then goes through GameStart with the chosen GameMode.
 * GameStart switches the banner to its game state, opens the effect and game views on the shared
 * UICanvas, removes this view, and then asks GameController to show the game page for that mode.
 * Pressing escape returns the canvas to its root view instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ricimi;
using Newtonsoft.Json;
using JalnoTor.Unity;
using System.Runtime.Serialization.Formatters.Binary;

public class PatternSelectionView : UIView
{
    #region Private Method
    private GameObject _ClassicButton;
    private GameObject _TimeLimitedButton;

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
        this.didEscapeClickDelegate += delegate (UIView view)
        {
            UICanvas.Instance.ReturnToRoot();
        };
    }
    #endregion

    #region Private Method
    void Init()
    {
        this.name = "PatternSelectionView";

        _ClassicButton = UnityHelper.FindTheChildNode(this.gameObject, "ClassicButton").gameObject;
        _TimeLimitedButton = UnityHelper.FindTheChildNode(this.gameObject, "TimeLimitedButton").gameObject;
        this.AddListener();
    }

    void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_ClassicButton, delegate (GameObject a)
        {
            ClassicButtonOnClick();
        });

        ButtonClickHelper.AddClickEvent(_TimeLimitedButton, delegate (GameObject a)
        {
            TimeLimitedButtonOnClick();
        });
    }

    void ClassicButtonOnClick()
    {
        Analysis.LogGameStartClickEvent();
        Analysis.LogNormalModeEnterEvent();
        GameStart(GameMode.Normal);
    }

    void TimeLimitedButtonOnClick()
    {
        Analysis.LogGameStartClickEvent();
        Analysis.LogTimeLimitModeEnterEvent();
        GameStart(GameMode.Time);
        // The mode-specific analytics event is chosen after GameStart has already run. A
        // TimeLimit.refresh value of zero (as an int) logs the one-block event, and any other
        // value logs the three-blocks event.
        if ((int)TimeLimit.refresh == 0)
        {
            Analysis.LogTimeLimitOneBlockEvent();
        }
        else
        {
            Analysis.LogTimeLimitThreeBlocksEvent();
        }
    }

    void GameStart(GameMode mode)
    {
        BannerStrategyController.Instance.GotoViewState(BannerViewState.Game);
        ShowMode(false);
        GameController.Instance.ShowGamePage(mode);
    }

    void ShowMode(bool show)
    {
        // The effect view is opened before the game view, and this view removes itself only after
        // both are open.
        UICanvas.Instance.GotoView<EffectView>();
        UICanvas.Instance.GotoView<GameView>();
        RemoveFromSuperview();
    }

    /// <summary>
    /// Cross-fades two panels over the same duration. This view's CanvasGroup fades to 0 and is
    /// removed only when that tween completes. The target group fades to 1 at the same time.
    /// </summary>
    void SwitchPanel(CanvasGroup _cg, float duration)
    {
        CanvasGroup _currentcg = GetComponent<CanvasGroup>();
        _currentcg.DOFade(0, duration).OnComplete(delegate
        {
            RemoveFromSuperview();
        });
        _cg.DOFade(1, duration);
    }
    #endregion
}
