/*
 * Runs the home screen. Awake finds child objects by hierarchy path, wires the button clicks and
 * subscribes to two EventCenter events, which OnDestroy removes. Each time the view is shown,
 * RefreshHomeInfo redraws the top score and restarts the ad-button animation unless a full-screen
 * ad has stopped it. When signed in to Facebook, it also reconciles the local top score with the
 * online leaderboard and shows the player's world position. Start resets monthly score data held
 * in PlayerPrefs, then after one second hides the splash and starts ad loading and update checks.
 * ShowAnimation and HideAnimation drive the ad flow through the animBgView and tipsView fields,
 * which hold the last overlay views opened.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections;

public class HomeView : UIView {
	private GameObject _StartButton;
	private GameObject _MailButton;
	private GameObject _ShareButton;
	private GameObject _ADButton;
	private GameObject _RankButton;
	private GameObject _FBButton;
	private Text _TopScoresText;
	private Text _WorldRankText;
    private UIView _AnimBg;
    private Animation ADAnimation;
	private GameObject _RankBg;
	private GameObject _WorldRankObj;

	/// <summary>
	/// Kept in a field so the one-shot callback in Start can destroy its own timer.
	/// </summary>
	private Timer timer;
    /// <summary>
    /// Latest AnimBgView returned by CreatAnimBgView; DestroyAnimBgView acts on whichever view this
    /// holds.
    /// </summary>
    private AnimBgView animBgView;
    private TipsView tipsView;
    /// <summary>
    /// Set only by HideAnimation(true). Once set, RefreshHomeInfo stops restarting the ad-button
    /// animation, and nothing in this class clears it again.
    /// </summary>
    private bool stopAdAnimation = false;
    private CanvasGroup cg;

    private void Awake(){
        base.Awake();
		Init ();
		// Both handlers are removed in OnDestroy with the same delegates. The leaderboard event
		// reuses the rank button's click handler, so it follows the same login path.
		EventCenter.StartListening<bool>(EventDefine.ShowFullScreenAd, HideAnimation);
		EventCenter.StartListening(EventDefine.ShowLeaderboardDialog, RankButtonOnClick);
	}

	private void OnEnable(){
		// isHome is true only while this view is enabled; OnDisable clears it.
		GameController.Instance.isHome = true;
        UICanvas.Instance.DynamicBG(true);
	}

	private void Start(){
		CheckMonth ();

		// One second later the splash is hidden and ad loading and update checks begin; the
		// callback then destroys the timer that fired it.
		timer = new Timer (1f, 1, delegate {
			AppUtils.Instance.HideSplash();
			AppUtils.Instance.LoadVedioAD();
			AppUtils.Instance.CheckUpdate();
			timer.Destroy();
		},true);
		timer.Start ();

		// On iPhone the mail, rank, Facebook, share and world-rank objects are hidden, and the ad
		// button moves to local x 0 while keeping its height.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_MailButton.SetActive (false);
			_ADButton.transform.localPosition = new Vector3 (0, _ADButton.transform.localPosition.y, 0);
			_RankButton.SetActive (false);
			_FBButton.SetActive (false);
			_ShareButton.SetActive (false);
			_RankBg.SetActive (false);
			_WorldRankObj.SetActive (false);
		}

		LFHelper.ShowOpen();
		JalnoTor.Unity.LF.InAppPurchase.Init();
	}
	
	void Update () {
		
	}

	public override void RegisterUIViewDelegate ()
	{
		// Escape on the home screen quits the app instead of navigating back.
		didEscapeClickDelegate += delegate(UIView view) {
			AppUtils.Instance.Quit();
		};
		// Every show refreshes score and rank and puts the banner in its home state; hiding
		// switches the banner off.
		didShowDelegate += delegate(UIView view) {
			RefreshHomeInfo();
			BannerStrategyController.Instance.GotoViewState(BannerViewState.Home);
		};

		didHideDelegate += delegate(UIView view) {
			BannerStrategyController.Instance.GotoViewState(BannerViewState.None);
		};
	}

	void Init(){
        // Every lookup is a path under this object, so moving or renaming a child in the prefab
        // means changing its path here.
        name = "HomeView";
		_WorldRankObj = UnityHelper.FindTheChildNode (gameObject, "Home/Middle/WorldRank").gameObject;
		_StartButton = UnityHelper.FindTheChildNode (gameObject, "Home/Middle/StartButton").gameObject;
		_MailButton = UnityHelper.FindTheChildNode (gameObject, "Home/Bottom/MailButton").gameObject;
		_ShareButton = UnityHelper.FindTheChildNode (gameObject, "Home/Bottom/ShareButton").gameObject;
		_ADButton = UnityHelper.FindTheChildNode (gameObject, "Home/Bottom/ADButton").gameObject;
		_RankButton = UnityHelper.FindTheChildNode (gameObject, "Home/Bottom/RankButton").gameObject;
		_TopScoresText = UnityHelper.GetTheChildNodeComponetScripts<Text> (gameObject, "Home/Middle/TopScoresText");
		_WorldRankText = UnityHelper.GetTheChildNodeComponetScripts<Text> (gameObject, "Home/Middle/RankBg/WorldRankText");
		_FBButton = UnityHelper.FindTheChildNode (gameObject, "Home/Middle/FBButton").gameObject;
		_RankBg = UnityHelper.FindTheChildNode (gameObject, "Home/Middle/RankBg").gameObject;
		ADAnimation = _ADButton.GetComponent<Animation> ();
		// A homePosition of -1 means no cached world position, as set by CheckMonth on a new
		// month. Otherwise the cached rank is shown at once, before RefreshSelfLeaderboardPosition
		// fetches the live one.
		if(ArchiveManager.homePosition != -1)
        {
			_FBButton.SetActive(false);
			_RankBg.SetActive(true);
			ShowWorldRank(ArchiveManager.homePosition.ToString());
		}
        AddListener();
	}

	private void AddListener(){
		ButtonClickHelper.AddClickEvent (_StartButton, (go) => StartButtonOnClick());
		ButtonClickHelper.AddClickEvent (_MailButton, (go) => MailButtonOnClick());
		ButtonClickHelper.AddClickEvent (_ShareButton, (go) => ShareButtonOnClick());
		ButtonClickHelper.AddClickEvent (_ADButton, (go) => ADButtonOnClick());
		ButtonClickHelper.AddClickEvent (_RankButton, (go) => RankButtonOnClick());
		ButtonClickHelper.AddClickEvent (_FBButton, (go) => FBButtonOnClick());
	}

	void CheckMonth () {
		// The key is year and month joined without padding, so month 3 adds "3" and month 11 adds
		// "11".
		string lastOpenYearMonth = PlayerPrefs.GetString("LAST_OPEN_YEAR_MONTH", string.Empty);

		string yearMonth = DateTime.Now.Year.ToString()+DateTime.Now.Month.ToString();
		if(!lastOpenYearMonth.Equals(yearMonth))
        {
			// An empty stored value means this is the first launch, so only the month is recorded.
			// On a real month change, the current score becomes the archived top score, the timed
			// top score goes to 0 and the cached rank is cleared. Saved game info is also dropped
			// when the current score is 0.
			if(!string.IsNullOrEmpty(lastOpenYearMonth))
            {
				PlayerPrefs.SetInt("archive_top_score",ArchiveManager.CurrentScore);
				PlayerPrefs.SetInt("archive_top_score_for_time",0);
				ArchiveManager.homePosition = -1;
				if(ArchiveManager.CurrentScore == 0)
                {
					ArchiveManager.GameInfo = null;
				}
			}
			PlayerPrefs.SetString("LAST_OPEN_YEAR_MONTH",yearMonth);
		}
	}

	void StartButtonOnClick(){
        UICanvas.Instance.GotoView<PatternSelectionView>();
        Hide();
    }

	void MailButtonOnClick(){
		AppUtils.Instance.Feedback ();
	}

	void ShareButtonOnClick(){
		// The success event is logged only if the callback reports true; the attempt event below
		// is logged at once, without waiting for the result.
		AppUtils.Instance.Share2Facebook(result=>{
			if(result)
            {
				Analysis.LogShareInHomeSuccessEvent();
			}
		});
		Analysis.LogShareInHomeEvent();
	}

	void ADButtonOnClick(){
		Analysis.LogGoodLuckyADClickEvent();
		// Asks for an ad; when the callback reports false, a one-second failure tip is shown.
		LFHelper.ShowTryAd(obj =>
		{
			// tipsView is set only by CreatTipsView, so the tip view is made here first.
			if(!obj)
			{
				CreatTipsView();
				tipsView.ShowTips("Uh-oh, the surprise gone misssing...", 1f, null, 55);
			}
		});
	}

	void RankButtonOnClick(){
		// The banner is switched off first. loadingView is put on the canvas only on the Android
		// login path, where escape or either login result removes it.
		BannerStrategyController.Instance.GotoViewState(BannerViewState.None);
		var loadingView = Create<AnimBgView>();
		loadingView.didEscapeClickDelegate += delegate(UIView view) {
			UICanvas.Instance.RemoveSubview(loadingView);
		};
		
		// The leaderboard opens and home hides; home is shown again when the leaderboard is about
		// to be removed.
		Action gotoLeaderboard = () => {
			var leaderboardView = UICanvas.Instance.GotoView<LeaderboardView>();
			leaderboardView.willRemoveFromSuperviewDelegate += delegate(UIView view) {
				Show();
			};
			Hide();
		};

		// Only Android players not logged in to Facebook go through login first; all others open
		// the leaderboard directly.
		if(!Facebook.Unity.FB.IsLoggedIn && Application.platform == RuntimePlatform.Android)
        {
			UICanvas.Instance.AddSubview(loadingView);
			SocialUtil.LogIn(obj =>
            {
				if(obj)
                {
					UICanvas.Instance.RemoveSubview(loadingView);
					gotoLeaderboard();
				}
                else
                {
					UICanvas.Instance.RemoveSubview(loadingView);
				}
			});
		}
        else
        {
			gotoLeaderboard();
		}
    }

	void FBButtonOnClick()
    {
		Analysis.LogClickLoginInWorldRankEvent();
        // After a successful login the rank is refetched, which also swaps the Facebook button for
        // the rank panel.
        SocialUtil.LogIn(delegate(bool obj) {
			if(obj)
            {
				Analysis.LogLoginInWorldRankSuccessEvent();
				RefreshSelfLeaderboardPosition();
            }
        });
	}

    void ShowTopScores(string topScores)
    {
        _TopScoresText.text = topScores;
    }

    void ShowWorldRank(string worldRank)
    {
        _WorldRankText.text = worldRank;
    }

    public void RefreshHomeInfo()
    {
        GameController.currentGameMode = GameMode.Normal;
        ShowTopScores(I2.Loc.LocalizationManager.GetTermTranslation("Score") + ":" + ArchiveManager.TopScore);
        SoundManager.Instance.SetCanPlaySoundEffect(!ArchiveManager.Silence);
        RefreshSelfLeaderboardPosition();
        if(!stopAdAnimation)
        {
            PlayAdAnimation();
        }
        // The JSON string is read here on the main thread and parsed through Loom.RunAsync, so
        // GameController.gameInfo is assigned later, not by the time this method returns.
        var gameString = ArchiveManager.GameInfo;
        Loom.RunAsync(delegate {
            GameController.gameInfo = JsonConvert.DeserializeObject<Info>(gameString);
        });
    }

	/// <summary>
	/// Chains callbacks. The online score is fetched first. If it is below the local top score, the
	/// local score is uploaded before the position is read. Otherwise the online score replaces the
	/// local one (online 120, local 90 gives 120) and the position is read. A top score of 0
	/// replaces the position with "Not in rank". Any failed step ends the chain without a message.
	/// </summary>
	public void RefreshSelfLeaderboardPosition(){
		Action didLogin = delegate {
			SocialUtil.GetSelfScore(delegate(bool obj, int score) {
				if(obj)
                {
					if(score < ArchiveManager.TopScore)
                    {
						SocialUtil.UpdateScore(ArchiveManager.TopScore, delegate(bool updateSuccess) {
							if(updateSuccess)
                            {
								SocialUtil.GetSelfLeaderboardPosition(delegate(bool success, int position) {
									if(success)
                                    {
										ShowWorldRank(position.ToString());
										ArchiveManager.homePosition = position;
										if(ArchiveManager.TopScore == 0)
                                        {
											ShowWorldRank("Not in rank");
										}
									}
								});
							}
						});
					}
                    else
                    {
						ArchiveManager.TopScore = score;
						GameController.Instance.topScore = score;
						ShowTopScores(I2.Loc.LocalizationManager.GetTermTranslation("Score") + ":" + ArchiveManager.TopScore);
						SocialUtil.GetSelfLeaderboardPosition(delegate(bool success, int position) {
							if(success)
                            {
								ShowWorldRank(position.ToString());
								ArchiveManager.homePosition = position;
								if(ArchiveManager.TopScore == 0)
                                {
									ShowWorldRank("Not in rank");
								}
							}
						});
					}
				}
			});
		};
		// The rank panel shows right away and keeps its old text until the position callback
		// arrives.
		if(Facebook.Unity.FB.IsLoggedIn)
        {
			_FBButton.SetActive(false);
			_RankBg.SetActive(true);
			didLogin();
		}
        else
        {
			_FBButton.SetActive(true);
			_RankBg.SetActive(false);
		}		
	}

    public void ShowLoading()
    {
        CreatAnimBgView();
    }

    public void HideLoading()
    {
        DestroyAnimBgView();
    }

    void ShowAnimation()
    {
		// Records the request time and starts loading the ad behind a loading overlay. Escaping
		// the overlay shows the failure tip, resumes the button animation and hides the ad view.
		AppUtils.Instance.luckyRequestTime = Time.time;
        AppUtils.Instance.LoadAd( "YOUR_AD_PLACEMENT_ID");
        CreatAnimBgView().didEscapeClickDelegate += delegate(UIView uiView) {
            CreatTipsView();
            tipsView.ShowTips("Uh-oh, the surprise gone misssing...", 1f, () => {
                DestroyAnimBgView();
            },55);
            PlayAdAnimation();
            AppUtils.Instance.HideView("YOUR_AD_PLACEMENT_ID");
        };
        StopAdAnimation();
    }

    public void HideAnimation(bool state)
    {
        if (state)
        {
            AppUtils.Instance.ShowView("YOUR_AD_PLACEMENT_ID", 1);
            stopAdAnimation = true;
            DestroyAnimBgView();
        }
        else
        {
            CreatTipsView();
            tipsView.ShowTips("Uh-oh, the surprise gone misssing...", 1f, () =>
            {
                DestroyAnimBgView();
            }, 55);
            PlayAdAnimation();
        }
        EscapeManager.RemoveEscape();
    }

    void PlayAdAnimation()
    {
		ADAnimation.Play ();
    }

    void StopAdAnimation()
    {
		// The "ADAnimation" clip is rewound to 0 and sampled before Stop, so the button is left on
		// its first frame rather than mid-motion.
		ADAnimation ["ADAnimation"].time = 0.0f;
		ADAnimation.Sample ();
		ADAnimation.Stop ();
    }

    IEnumerator Delay(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    public void ShowLeaderBoard(bool show)
    {
        // Goes to GameView and cross-fades over 0.5 seconds; on hide the rank is refreshed, since
        // scores may have changed.
        CanvasGroup _cg = UICanvas.Instance.GotoView<GameView>().GetComponent<CanvasGroup>();
        SwitchPanel(show, _cg, 0.5f);
        if (!show)
        {
            RefreshSelfLeaderboardPosition();
        }
        Analysis.LogShowLeaderBoardEvent();
    }

    void SwitchPanel(bool show, CanvasGroup _cg, float duration)
    {
        // Both fades run at once over duration. Showing fades this view out, hiding it when done,
        // while _cg fades in. Otherwise this view fades in and _cg fades out, and then the canvas
        // returns to root.
        var _cg2 = GetComponent<CanvasGroup>();
        if (show)
        {
            _cg2.DOFade(0, duration).OnComplete(() =>
            {
                Hide();
            });
            _cg.DOFade(1, duration);
        }
        else
        {
            _cg2.DOFade(1, duration);
            _cg.DOFade(0, duration).OnComplete(() =>
            {
                UICanvas.Instance.ReturnToRoot();
            });
        }
    }


    UIView CreatAnimBgView()
    {
        // The field is overwritten on every call, so DestroyAnimBgView only reaches the most
        // recent view.
        animBgView = UICanvas.Instance.GotoView<AnimBgView>();
        return animBgView;
    }

    UIView CreatTipsView()
    {
        tipsView = UICanvas.Instance.GotoView<TipsView>();
        return tipsView;
    }

    void DestroyAnimBgView()
    {
        UICanvas.Instance.DestroyView(animBgView);
    }

    void DestroyTipsView()
    {
        UICanvas.Instance.DestroyView(tipsView);
    }

    void OnDisable()
    {
        GameController.Instance.isHome = false;
    }

	void OnDestroy(){
		EventCenter.StopListening<bool>(EventDefine.ShowFullScreenAd, HideAnimation);
		EventCenter.StopListening(EventDefine.ShowLeaderboardDialog, RankButtonOnClick);
	}
}
