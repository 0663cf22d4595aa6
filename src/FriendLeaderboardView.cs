/*
 * Shows a friends leaderboard as a row of cells built from a prefab, highlights one row, and
 * scrolls the row so that row is in view. ShowView builds and highlights the list without
 * animation. MoveCell builds the list, then moves one entry from fromIndex to toIndex through a
 * chain of callbacks: scroll to the old slot, hide the cell, scroll to the new slot, reorder
 * cells, data and siblings, renumber, then show the cell and wobble it. Escape archives the game
 * and returns to the root view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using JalnoTor.Unity.LF;
using Utils;
using DG.Tweening;

public class FriendLeaderboardView : UIView
{
    public ScrollRect scrollRect;
    public Transform cellParent;
    public GameObject originalCell;
    public Sprite bgSprite;

    public List<FriendCell> cellList = new List<FriendCell>();

    /// <summary>
    /// Set by MoveCell; ChangeViewCurrentCell reads listCount to decide whether scrolling is
    /// needed.
    /// </summary>
    private int listCount;
    private int fromIndex;
    private int toIndex;

    public override void RegisterUIViewDelegate()
    {
        base.RegisterUIViewDelegate();
        didEscapeClickDelegate += delegate (UIView uiview)
        {
           
            EffectManager.ClearPool();
            if (GameController.currentGameMode.Equals(GameMode.Normal))
            {
                GameController.Instance.showGameOverAD = false;
            }
            else
            {
                GameController.Instance.showTimeUpAd = false;
            }
           Action action=()=>{
                GameController.Instance.Archive();

                Debug.Log("OnHomeClick");
                UICanvas.Instance.ReturnToRoot();
               
                BgTransformInfo.Instance.isStart = false;

                GameController.Instance.canArchive = false;
               
             };
            // In Time mode, if a revive was used and the revive video can play, the archive and
            // return wait for the video callback, whatever its bool result; otherwise they run at
            // once.
            if(GameController.currentGameMode == GameMode.Time && GameController.Instance.useRevived && AppUtils.Instance.IsAdPlayable(AppUtils.REVIVE_VIDEO_ID)){
                    AppUtils.Instance.ShowVideoAD(AppUtils.REVIVE_VIDEO_ID, (bool state) =>
                    {
                        action();
                               
                    });

            }else{
                action();
            }
            // Runs right away on both paths, before the video callback in the deferred case.
            UICanvas.Instance.ReturnToRoot();
           

           
        };
    }

   
    void Start()
    {
        // Paired with StopListening in OnDestroy, so a destroyed view gets no further GoHome
        // events.
        EventCenter.StartListening(LeaderBoardAction.GoHome, OnCloseClick);
        Analysis.LogFrdRankPopsUpEvent();
    }

    void Update()
    {

    }

    public void OnCloseClick()
    {
        RemoveFromSuperview();
    }

    /// <summary>
    /// Cells are appended to cellList, so both indices must fall inside it. With fromIndex 5 and
    /// toIndex 2, cellList and dataList each lose item 5 and gain it at 2, and the cell becomes
    /// sibling 2. Every cell is then refilled from the reordered data and numbered from its sibling
    /// index plus one, so the moved row reads 3.
    /// </summary>
    public void MoveCell(List<PlayerLeaderboardEntry> dataList, int fromIndex, int toIndex)
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject cell = UnityEngine.Object.Instantiate(originalCell);
            cell.transform.SetParent(cellParent, false);
            cell.GetComponent<FriendCell>().FillData(dataList[i]);
            cellList.Add(cell.GetComponent<FriendCell>());
        }
        FriendCell tempCell = cellList[fromIndex];
        cellList[fromIndex].positionText.color = new Color(1, 0.58f, 0.09f);

        listCount = cellList.Count;
        this.fromIndex = fromIndex;
        this.toIndex = toIndex;
        Action fn = () =>
        {
            cellList[fromIndex].Hide((cell) =>
            {
                Action fn1 = () =>
                {
                    cellList.RemoveAt(fromIndex);
                    cellList.Insert(toIndex, tempCell);
                    var tempData = dataList[fromIndex];
                    dataList.RemoveAt(fromIndex);
                    dataList.Insert(toIndex, tempData);
                    tempCell.transform.SetSiblingIndex(toIndex);
                    for (int i = 0; i < cellList.Count; i++)
                    {
                        cellList[i].FillData(dataList[i]);
                        cellList[i].positionText.text = (cellList[i].transform.GetSiblingIndex() + 1).ToString();
                    }
                    tempCell.Show(toIndex, () =>
                    {

                        Sequence s = DOTween.Sequence();

                        // Three 0.15 s rotations appended in one sequence give a 0.45 s wobble to
                        // 20, then -20, then back to 0 degrees.
                        var tween1 = tempCell.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.15f);
                        var tween2 = tempCell.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.15f);
                        var tween3 = tempCell.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.15f);
                        s.Append(tween1).Append(tween2).Append(tween3);

                    });

                };
                ChangeViewCurrentCell(toIndex, fn1);
            });
        };
        ChangeViewCurrentCell(fromIndex, fn);

    }
    /// <summary>
    /// Runs action at once when the list has at most 7 cells or index is at most 7; otherwise
    /// slides cellParent left over 1 s and runs action when the slide completes. The offset is
    /// (index - 3) sevenths of the screen width: index 10 on a 1400-pixel screen gives 1400, so
    /// cellParent moves to x = -1400.
    /// </summary>
    public void ChangeViewCurrentCell(int index, Action action)
    {
        int tempIndex = index;
        float dx = ((tempIndex - 3) * Screen.width) / 7f;
        if (listCount <= 7 || index <= 7)
        {
            if (action != null)
            {
                action();
            }
            return;
        }
        cellParent.transform.DOLocalMoveX(-dx, 1).OnComplete(delegate ()
        {
            if (action != null)
            {
                action();
            }
        });

    }

    /// <summary>
    /// The slide uses the same formula as ChangeViewCurrentCell but starts from index 7, and
    /// nothing waits for it to finish.
    /// </summary>
    public void ShowView(List<PlayerLeaderboardEntry> dataList, int index)
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject cell = UnityEngine.Object.Instantiate(originalCell);
            cell.transform.SetParent(cellParent, false);
            cell.GetComponent<FriendCell>().FillData(dataList[i]);
            cellList.Add(cell.GetComponent<FriendCell>());
        }

        cellList[index].positionText.color = new Color(1,0.58f,0.09f);
         Debug.Log(cellList[fromIndex].positionText);
        if(index <= 6)
            return;
        float dx = ((index - 3) * Screen.width) / 7f;
       
        cellParent.transform.DOLocalMoveX(-dx, 1);

    }

    private void OnDestroy()
    {
        EventCenter.StopListening(LeaderBoardAction.GoHome, OnCloseClick);
    }

}
