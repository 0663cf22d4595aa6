/*
 * Shows a two-tab leaderboard (Normal and Time modes) with the player's own row, rank movement and
 * a countdown to the monthly reset. Start wires the buttons, opens a loading overlay and starts
 * one chained sequence of callbacks: sync the local best score with the server for each mode,
 * wait, fetch both boards, then fetch both self positions. Each result is stored in one
 * LeaderboardInfo per mode. RefreshLeaderboard draws whichever of the two is current. Any failure
 * along the chain closes the whole view. The view writes GameController.currentGameMode while it
 * is open and puts it back to Normal when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using PlayFab.ClientModels;

public class LeaderboardView :UIView
{
    public GameObject helpButton;
    public GameObject CloseButton;
    public Transform CellContent;
    public GameObject InviteButton;

    public GameObject helpViewCloseButton;
    public GameObject helpView;

    public Image selfAvatarBG;
    public Image selfAvatarImage;
    public Text selfNameLabel;
    public Text selfScoreLabel;
    public Text selfPositionLabel;
    public Image statusSprite;
    public Text statusLabel;
    public GameObject selfShareButton;
    public GameObject shareView;

    public GameObject normalButton;
    public GameObject timeButton;
    public Text resetLabel;

    public Sprite upSprite;
    public Sprite downSprite;


    /// <summary>
    /// Template row found under CellContent in Start. Every list row is a clone of it.
    /// </summary>
    private GameObject originalCell;

    /// <summary>
    /// The selected tab is shown at normalScale and the other tab at smallScale.
    /// </summary>
    private Vector3 normalScale = Vector3.one;
    private Vector3 smallScale = new Vector3(0.8f, 0.8f, 1);

    private Color riseColor;
    private Color slipColor;

    /// <summary>
    /// Points at the list of whichever mode was drawn last. It is replaced, not copied, on each
    /// refresh.
    /// </summary>
    private List<PlayerLeaderboardEntry> dataList = new List<PlayerLeaderboardEntry>();
    /// <summary>
    /// Pool of instantiated rows. It only grows. Rows beyond the current list length are kept but
    /// hidden.
    /// </summary>
    private List<LeaderBoardCell> cellList = new List<LeaderBoardCell>();

    /// <summary>
    /// Starts as Normal, so the first Normal tab click does nothing until the Time tab has been
    /// chosen.
    /// </summary>
    private GameMode currentMode = GameMode.Normal;
    /// <summary>
    /// Sibling slots the two tab buttons had at Start. The selected tab is moved into the Normal
    /// button's original slot.
    /// </summary>
    private int topSibling;
    private int bottomSibling;

    private LeaderboardInfo normalInfo;
    private LeaderboardInfo timeInfo;

    private AnimBgView loadingView;


    /// <summary>
    /// The loading overlay is added before any request starts. GetLeaderboardData removes it when
    /// the chain ends, and pressing escape on it closes the whole leaderboard.
    /// </summary>
    void Start()
    {
        riseColor = new Color(111f/255f, 253f/255f, 122f/255f);
        slipColor = new Color(253f/255f, 105f/255f, 107f/255f);

        topSibling = normalButton.transform.GetSiblingIndex();
        bottomSibling = timeButton.transform.GetSiblingIndex();

        originalCell = CellContent.Find("LeaderboardCell").gameObject;

        ButtonClickHelper.AddClickEvent(CloseButton, OnCloseClick);
        ButtonClickHelper.AddClickEvent(helpButton, OnHelpClick);
        ButtonClickHelper.AddClickEvent(InviteButton, OnInviteClick);
        ButtonClickHelper.AddClickEvent(selfShareButton, OnShareClick);
        ButtonClickHelper.AddClickEvent(helpViewCloseButton, OnHelpCloseClick);

        EventTriggerListener.Get(normalButton).onClick = OnNormalClick;
        EventTriggerListener.Get(timeButton).onClick = OnTimeClick;

        // The loading overlay is created and attached here. Escape on it goes through
        // HideLoading(true), which closes the leaderboard as well.
        loadingView = Create<AnimBgView>();
        loadingView.didEscapeClickDelegate += view =>
        {
            HideLoading(true);
        };
        AddSubview(loadingView);


       CheckReset();


       // Both per-mode holders must exist before the requests below, because their callbacks write
       // into them.
       normalInfo = new LeaderboardInfo();
       timeInfo = new LeaderboardInfo();
       GetLeaderboardData();
       GetSelfInfo();
    }

    /// <summary>
    /// Data loading and tab switching change the global game mode, so it is put back to Normal when
    /// the view goes away.
    /// </summary>
    void OnDestroy()
    {
        GameController.currentGameMode = GameMode.Normal;
    }

    #region 点击事件

    void OnCloseClick(GameObject go)
    {
        RemoveFromSuperview();
    }

    void OnHelpClick(GameObject go)
    {
        helpView.SetActive(true);
    }

    void OnHelpCloseClick(GameObject go)
    {
        helpView.SetActive(false);
    }

    void OnInviteClick(GameObject go)
    {
        Analysis.LogInviteEvent();
        SocialUtil.Invite(obj =>
        {
            Analysis.LogInviteSuccessEvent();
        });
    }

    void OnShareClick(GameObject go)
    {
        LeaderboardShareView shareView = Create<LeaderboardShareView>();
        AddSubview(shareView);

        // Always shares the Normal-mode figures and the last saved position, which only the
        // Normal board sets, whichever tab is open.
        shareView.FillData(ArchiveManager.leaderboardPosition, normalInfo.selfScore, normalInfo.selfAvatarTexture, normalInfo.selfDisplayName);
    }

    void OnNormalClick(GameObject go)
    {
        ModeSelected(GameMode.Normal);
    }

    void OnTimeClick(GameObject go)
    {
        ModeSelected(GameMode.Time);
    }
    #endregion

    /// <summary>
    /// Re-selecting the current tab returns early, so the board is not redrawn. Otherwise the two
    /// tab buttons swap sibling slots and scales, the global mode follows, and the stored data for
    /// the new mode is drawn with no new request.
    /// </summary>
    void ModeSelected(GameMode mode)
    {
        if (currentMode == mode)
        {
            return;
        }

        currentMode = mode;

        if (mode == GameMode.Normal)
        {
            normalButton.transform.SetSiblingIndex(topSibling);
            normalButton.transform.localScale = normalScale;

            timeButton.transform.SetSiblingIndex(bottomSibling);
            timeButton.transform.localScale = smallScale;
        }
        else
        {
            normalButton.transform.SetSiblingIndex(bottomSibling);
            normalButton.transform.localScale = smallScale;

            timeButton.transform.SetSiblingIndex(topSibling);
            timeButton.transform.localScale = normalScale;
        }
        GameController.currentGameMode = mode;
        RefreshLeaderboard();
    }

    /// <summary>
    /// Passes null as the clicked object, which the click handlers ignore.
    /// </summary>
    public void ShowNormalLeaderboard()
    {
        OnNormalClick(null);
    }

    public void ShowTimeLeaderboard()
    {
        OnTimeClick(null);
    }

    /// <summary>
    /// 获取自己的信息
    /// </summary>
    void GetSelfInfo()
    {
        // The name and the avatar arrive in separate callbacks and are copied into both per-mode
        // holders, because sharing reads them from normalInfo. A null sprite leaves the current
        // avatar in place.
        SocialUtil.GetSelfInfo(displayName =>
        {
            selfNameLabel.text = displayName;

            normalInfo.selfDisplayName = displayName;
            timeInfo.selfDisplayName = displayName;
        }, avatar =>
        {
            WebImageManager.Instance.LoadImage(avatar,  sprite =>
            {
                if (sprite != null)
                {
                    selfAvatarImage.sprite = sprite;

                    normalInfo.selfAvatarTexture = sprite;
                    timeInfo.selfAvatarTexture = sprite;
                }
            });
        });
    }

    #region 获取排行榜数据

    /// <summary>
    /// Every step runs only inside the success callback of the one before. Order: Normal score
    /// sync, Time score sync, a 0.8 second wait, Normal board, Time board, Normal self position,
    /// Time self position. Only when all of them succeed is the board drawn and the overlay removed
    /// with the view kept open. Any failed step calls HideLoading(true), which closes the view.
    /// </summary>
    void GetLeaderboardData()
    {
        CompareLocalToServer(GameMode.Normal, success =>
        {
            if (success)
            {
                CompareLocalToServer(GameMode.Time, success1 =>
                {
                    if (success1)
                    {
                        // Delay is run as a coroutine on this view, so it stops if the view is
                        // destroyed during the wait.
                        StartCoroutine(Delay(0.8f, () =>
                        {
                            SocialUtil.GetLeaderboard(SocialUtil.NORMAL_LEADERBOARD_NAME, normalList =>
                            {
                                if (normalList != null)
                                {
                                    normalInfo.dataList = normalList;

                                    SocialUtil.GetLeaderboard(SocialUtil.TIME_LEADERBOARD_NAME, timeList =>
                                    {
                                        if (timeList != null)
                                        {
                                            timeInfo.dataList = timeList;

                                            SocialUtil.GetSelfLeaderboardPosition(SocialUtil.NORMAL_LEADERBOARD_NAME, (normalSelfs, normalSelfPosition) =>
                                            {
                                                if (normalSelfs)
                                                {
                                                    normalInfo.selfPosition = normalSelfPosition;

                                                    SocialUtil.GetSelfLeaderboardPosition(SocialUtil.TIME_LEADERBOARD_NAME, (timeSelfs, timeSelfPosition) =>
                                                    {
                                                        if (timeSelfs)
                                                        {
                                                            timeInfo.selfPosition = timeSelfPosition;

                                                            RefreshLeaderboard();
                                                            HideLoading(false);
                                                        }
                                                        else
                                                        {
                                                            HideLoading(true);
                                                        }
                                                    });
                                                }
                                                else
                                                {
                                                    HideLoading(true);
                                                }

                                            });
                                        }
                                        else
                                        {
                                            HideLoading(true);
                                        }
                                    });
                                }
                                else
                                {
                                    HideLoading(true);
                                }

                            });

                        }));
                    }
                    else
                    {
                        HideLoading(true);
                    }
                });
            }
            else
            {
                HideLoading(true);
            }
        });
    }

    /// <summary>
    /// 一定要保证逻辑不会进入死循环
    /// </summary>
    void CompareLocalToServer(GameMode mode, Action<bool> completeAction)
    {
        // The global mode is set before anything else, so every read and request below runs while
        // this mode is current. Callers therefore leave the global mode at the last mode compared.
        GameController.currentGameMode = mode;

        int localScore = ArchiveManager.TopScore;
        string leaderBoardName = SocialUtil.LEADERBOARD_NAME;

        SocialUtil.GetSelfScore(leaderBoardName, (success, value) =>
        {
            if (success)
            {
                // The server is behind, so the local best is uploaded. A failed upload fails the
                // check.
                if (value < localScore)
                {
                    // After a successful upload, the per-mode score is read back from
                    // ArchiveManager.TopScore rather than from localScore.
                    SocialUtil.UpdateScore(leaderBoardName, localScore, updateSuccess =>
                    {
                        if (updateSuccess)
                        {
                            if (mode == GameMode.Normal)
                            {
                                normalInfo.selfScore = ArchiveManager.TopScore;
                            }
                            else
                            {
                                timeInfo.selfScore = ArchiveManager.TopScore;
                            }
                            completeAction(true);
                        }
                        else
                        {
                            completeAction(false);
                        }
                    });
                }
                else
                {
                    // The server value wins when it is equal or higher. Example: local 120, server
                    // 150 gives a local best of 150 and a displayed score of 150.
                    ArchiveManager.TopScore = value;

                    if (mode == GameMode.Normal)
                    {
                        normalInfo.selfScore = ArchiveManager.TopScore;
                    }
                    else
                    {
                        timeInfo.selfScore = ArchiveManager.TopScore;
                    }

                    completeAction(true);
                }
            }
            else
            {
                // The failure is reported to the caller before the error is logged.
                completeAction(false);

                Debug.LogError("get self score error!");
            }
        });
    }
    #endregion

    void RefreshLeaderboard()
    {
        // Finds the list row whose index-based Position equals the player's position and copies
        // the header's current status icon, text and color onto it. It must run after those have
        // been set.
        Action<int> findSelf = position =>
        {
            for (int i = 0; i < cellList.Count; i++)
            {
                if (cellList[i].Data.Position == position)
                {
                    cellList[i].ShowStatus(statusSprite.sprite, statusLabel.text, statusLabel.color);
                    break;
                }
            }
        };

        Action<int> getSelfPosition = position =>
        {
            selfPositionLabel.text = position.ToString();

            // A positive value means the player climbed. Example: previous position 80, new
            // position 60 gives a change of 20, shown as up 20. Only the Normal board has a saved
            // position, so the Time board shows no movement.
            int lastPosition = currentMode == GameMode.Normal ? ArchiveManager.leaderboardPosition : -1;
            int changeValue = lastPosition - position;

            statusLabel.gameObject.SetActive(true);
            statusSprite.gameObject.SetActive(true);

            // With no score yet, the position reads "???" but the rest of the status logic still
            // runs.
            if (ArchiveManager.TopScore == 0)
            {
                selfPositionLabel.text = "???";
            }

            // Within the top 50 the movement arrow is hidden and the share button is shown, even
            // when the position changed.
            if (position <= 50)
            {
                statusLabel.gameObject.SetActive(false);
                statusSprite.gameObject.SetActive(false);
                selfShareButton.SetActive(true);

            }
            else if (changeValue == 0 || lastPosition == -1)
            {
                statusLabel.gameObject.SetActive(false);
                statusSprite.gameObject.SetActive(false);
            }

            // The icon, text and color are filled in whether or not they are visible. findSelf
            // copies them, so this must come before the call below.
            if (changeValue > 0)
            {
                statusSprite.sprite = upSprite;
                statusLabel.text = changeValue.ToString();
                statusLabel.color = riseColor;        
            }
            else
            {
                statusSprite.sprite = downSprite;
                statusLabel.text = (-changeValue).ToString();
                statusLabel.color = slipColor;    
            }

            if (changeValue != 0 && lastPosition != -1)
            {
                findSelf(position);
            }
            // The Normal position becomes the baseline for the next visit's movement.
            if (currentMode == GameMode.Normal)
            {
                ArchiveManager.leaderboardPosition = position;
            }
        };


        // Re-asserts the global mode, which the loading chain may have left set to the other mode.
        GameController.currentGameMode = currentMode;
        LeaderboardInfo info = currentMode == GameMode.Normal ? normalInfo : timeInfo;

        selfScoreLabel.text = info.selfScore.ToString();
        // Resets the header before getSelfPosition fills it. Status and share stay hidden unless
        // getSelfPosition turns them back on.
        selfPositionLabel.text = string.Empty;

        statusLabel.gameObject.SetActive(false);
        statusSprite.gameObject.SetActive(false);
        selfShareButton.SetActive(false);


        // Every pooled row is hidden first. Only the first dataList.Count rows are shown again
        // below.
        for (int i = 0; i < cellList.Count; i++)
        {
            cellList[i].gameObject.SetActive(false);
        }
        dataList = info.dataList;

        int count = dataList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject go;
            bool needAdd = false;
            if (cellList.Count > i)
            {
                go = cellList[i].gameObject;
            }
            else
            {
                // A new row is created only when the pool is shorter than the list. With 3 pooled
                // rows and 5 entries, rows 0 to 2 are reused and 2 clones are added.
                go = Instantiate(originalCell);
                go.transform.SetParent(CellContent, false);
                needAdd = true;
            }

            go.SetActive(true);

            LeaderBoardCell item = go.GetComponent<LeaderBoardCell>();
            PlayerLeaderboardEntry data = dataList[i];
            // Position is overwritten with the zero-based list index, and findSelf matches on this
            // value.
            data.Position = i;
            item.Data = data;

            if (needAdd)
            {
                cellList.Add(item);
            }

        }

        getSelfPosition(info.selfPosition);
    }

    /// <summary>
    /// Always removes the loading overlay. When backToHome is true, the leaderboard itself is also
    /// removed.
    /// </summary>
    void HideLoading(bool backToHome)
    {
        loadingView.RemoveFromSuperview();
        if (backToHome)
        {
            RemoveFromSuperview();
        }
    }

    /// <summary>
    /// Shows the countdown only in the last days of the month. Example: a 30-day month on day 25
    /// gives 30 - 25 = 5, so "5 ..." is shown. On day 24 the result is 6 and the label is hidden.
    /// </summary>
    void CheckReset()
    {
        DateTime now = DateTime.Now;
        int monthMaxDay = DateTime.DaysInMonth(now.Year, now.Month);

        if (monthMaxDay - now.Day <= 5)
        {
            resetLabel.text = (monthMaxDay - now.Day) + " " + LocalizationManager.GetTermTranslation("Days until the monthly ranking reset.");
        }
        else
        {
            resetLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits the given time in scaled game time, then runs the action once.
    /// </summary>
    IEnumerator Delay(float time,Action action){
        yield return new WaitForSeconds(time);
        action();
    }
}



/// <summary>
/// Holds one mode's fetched rows together with the player's own name, avatar, position and score.
/// </summary>
public class LeaderboardInfo
{
    public string name;
    public List<PlayerLeaderboardEntry> dataList;

    public string selfDisplayName;
    public Sprite selfAvatarTexture;
    public int selfPosition;
    public int selfScore;
}
