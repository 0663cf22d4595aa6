/*
 * Lets the player drag a piece out of a tray button and drop it onto the 10×10 board. OnPress
 * lifts the button's first child into blockContainer, disables the other buttons and tweens the
 * piece toward the pointer. Update then makes it follow the pointer each frame and lights xx
 * markers on the cells it would cover. On release it either moves the piece's blocks into
 * blockContainer and records them in Eliminate's goList and judge, or sends the piece back with
 * Reset. The held piece lives in go, and both Update branches do nothing while go is null; after
 * each handled release Eliminate.Judge runs and all buttons are re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragBlockCtrl : MonoBehaviour {
    /// <summary>
    /// Holder of the piece being dragged. OnPress sets it, and a successful drop or Reset clears
    /// it.
    /// </summary>
    private GameObject go;                                                      //拖拽物体

    private GameObject blockParent;                                             //block父物体
    private Camera _camera;                                                     //摄像机

    private BoxCollider btn1;
    private BoxCollider btn2;
    private BoxCollider btn3;
    private BoxCollider SettingButton;
    private BoxCollider RefreshButton;

    private GameObject posGo;                                                   //用来放置拖拽物体的对象

    /// <summary>
    /// World positions of the board cells matched by the held piece's blocks. It is rebuilt by each
    /// scan and on release, then cleared after the drop.
    /// </summary>
    private List<Vector3> posL = new List<Vector3>();                           //记录xx位置

    /// <summary>
    /// Accumulates frame time for the hint scan.
    /// </summary>
    private float time;                                                         //暂停检测xx计时器

    /// <summary>
    /// Colour suffix taken from the held piece's first block sprite name. It is used to rebuild the
    /// sprite names "block"+nameID and "block_"+nameID+"_01".
    /// </summary>
    private string nameID;                                                      //记录拖拽物体id

    /// <summary>
    /// Every object looked up here must exist in the scene under these exact names, or the
    /// GetComponent calls throw during Start.
    /// </summary>
    void Start()
    {
        blockParent = GameObject.Find("blockContainer").gameObject;
        _camera = GameObject.Find("Camera").GetComponent<Camera>();
        btn1 = GameObject.Find("Button1").GetComponent<BoxCollider>();
        btn2 = GameObject.Find("Button2").GetComponent<BoxCollider>();
        btn3 = GameObject.Find("Button3").GetComponent<BoxCollider>();
        SettingButton = GameObject.Find("SettingButton").GetComponent<BoxCollider>();
        RefreshButton = GameObject.Find("RefreshButton").GetComponent<BoxCollider>();

        posGo = GameObject.Find("posGo");
    }

    void Update()
    {
        // Drag branch: runs every frame while the button is held and OnPress has picked up a
        // piece.
        if (Input.GetMouseButton(0) && go != null)
        {
            //拖动图片跟随鼠标滑动
            Vector3 aa = Vector3.zero;
            // Mobile builds read the first touch and raise the point by 300 pixels; other
            // platforms use the mouse raised by 200. The piece is therefore drawn above the
            // pointer. OnPress uses the same offsets, so the pickup tween ends where dragging
            // carries on.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                aa.x = Input.GetTouch(0).position.x;
                aa.y = Input.GetTouch(0).position.y + 300;
            }
            else
            {
                aa.x = Input.mousePosition.x;
                aa.y = Input.mousePosition.y + 200;
            }
            go.transform.position = _camera.ScreenToWorldPoint(aa);
            // Once the piece leaves the box x in [-0.5, 0.5], y in [-0.3, 0.8], every marker is
            // hidden. The scan below can still turn some back on in the same frame.
            if (go.transform.position.y > 0.8 || go.transform.position.y < -0.3 || go.transform.position.x < -0.5 || go.transform.position.x > 0.5)
            {
                for (int i = 0; i < BgTransformInfo.Instance.xxList.Count; i++)
                {
                    BgTransformInfo.Instance.xxList[i].SetActive(false);
                }
            }

            //检测拖拽物体所在点是否有小方块，有 显示该位置xx
            time += Time.deltaTime;
            // time is reset to zero and deltaTime is not negative, so this check passes on every
            // frame and the scan runs each frame.
            if (time >= 0)
            {
                time = 0;
                // A one-block piece is matched by the holder's own local position against
                // localposList, with a tolerance of 35 units on each axis. xxList and localposList
                // are indexed together, so they must line up one to one.
                if (go.transform.childCount == 1)
                {
                    // The extra pass at i == Count only breaks out, so each index is checked once.
                    for (int i = 0; i < BgTransformInfo.Instance.xxList.Count + 1; i++)
                    {
                        if (i == BgTransformInfo.Instance.xxList.Count)
                        {
                            break;
                        }
                        if (go.transform.localPosition.x >= BgTransformInfo.Instance.localposList[i].x - 35)
                        {
                            if (go.transform.localPosition.x <= BgTransformInfo.Instance.localposList[i].x + 35)
                            {
                                if (go.transform.localPosition.y >= BgTransformInfo.Instance.localposList[i].y - 35)
                                {
                                    if (go.transform.localPosition.y <= BgTransformInfo.Instance.localposList[i].y + 35)
                                    {
                                        // The first matching cell wins: all markers are hidden and
                                        // only its marker is shown.
                                        for (int v = 0; v < BgTransformInfo.Instance.xxList.Count; v++)
                                        {
                                            BgTransformInfo.Instance.xxList[v].SetActive(false);
                                        }
                                        BgTransformInfo.Instance.xxList[i].SetActive(true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Multi-block piece: each child's world position is compared with every
                    // posList entry, at ±0.05 on each axis. indexList keeps the matched indices so
                    // the right markers can be lit.
                    posL.Clear();
                    List<int> indexList = new List<int>();
                    for (int j = 0; j < go.transform.childCount; j++)
                    {
                        for (int i = 0; i < BgTransformInfo.Instance.posList.Count; i++)
                        {
                            if (go.transform.GetChild(j).position.x >= BgTransformInfo.Instance.posList[i].x - 0.05f)
                            {
                                if (go.transform.GetChild(j).position.x <= BgTransformInfo.Instance.posList[i].x + 0.05f)
                                {
                                    if (go.transform.GetChild(j).position.y >= BgTransformInfo.Instance.posList[i].y - 0.05f)
                                    {
                                        if (go.transform.GetChild(j).position.y <= BgTransformInfo.Instance.posList[i].y + 0.05f)
                                        {
                                            posL.Add(BgTransformInfo.Instance.posList[i]);
                                            indexList.Add(i);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Markers change only when the number of matches equals the number of blocks;
                    // otherwise they stay as they were.
                    if (posL.Count == go.transform.childCount)
                    {
                        int count = go.transform.childCount;
                        int m = 0;
                        for (int i = 0; i < count; i++)
                        {
                            if (posL == null)
                            {
                                return;
                            }
                            // Cell coordinates become grid indices by formatting them to one
                            // decimal and matching the strings in Eliminate.Conversion. For
                            // example, a cell at (0.3, -0.1) gives "0.3" and "-0.1", then [7, 8].
                            List<int> result = Eliminate.Instance.Conversion(System.Convert.ToDouble(posL[i].x).ToString("0.0"), System.Convert.ToDouble(posL[i].y).ToString("0.0"));
                            // Fewer than two indices means a string had no match. The return
                            // leaves Update for this frame, including the release handling below.
                            if (result.Count < 2)
                            {
                                return;
                            }
                            if (Eliminate.Instance.judge[result[0], result[1]] == 0)
                            {
                                m++;
                            }
                        }
                        // m counts the free cells (judge 0). Markers are lit only when every
                        // covered cell is free; otherwise all are hidden.
                        if (m == count)
                        {
                            for (int n = 0; n < BgTransformInfo.Instance.xxList.Count; n++)
                            {
                                BgTransformInfo.Instance.xxList[n].SetActive(false);
                            }
                            for (int i = 0; i < count; i++)
                            {
                                BgTransformInfo.Instance.xxList[indexList[i]].SetActive(true);
                            }
                        }
                        else
                        {
                            for (int n = 0; n < BgTransformInfo.Instance.xxList.Count; n++)
                            {
                                BgTransformInfo.Instance.xxList[n].SetActive(false);
                            }
                        }
                    }
                }
            }
        }
            
        // Release branch: drops the held piece or sends it back, then runs line clearing and
        // re-enables the buttons.
        if (Input.GetMouseButtonUp(0))
        {
            if (go == null)
            {
                return;
            }
            // Stops the pickup tween so it no longer moves the holder after placement; Reset
            // starts it again with new endpoints.
            go.GetComponent<TweenPosition>().enabled = false;               
            posL.Clear();
            for (int i = 0; i < BgTransformInfo.Instance.xxList.Count; i++)
            {
                BgTransformInfo.Instance.xxList[i].SetActive(false);
            }
            
            // A one-block piece snaps to the first localposList cell within 35 units of the
            // holder. If none matches, the loop reaches posList.Count and resets the piece.
            if (go.transform.childCount == 1)
            {
                for (int i = 0; i < BgTransformInfo.Instance.posList.Count + 1; i++)
                {
                    if (i == BgTransformInfo.Instance.posList.Count)
                    {
                        //重置位置
                        Reset();
                        break;
                    }
                    if (go.transform.localPosition.x >= BgTransformInfo.Instance.localposList[i].x - 35)
                    {
                        if (go.transform.localPosition.x <= BgTransformInfo.Instance.localposList[i].x + 35)
                        {
                            if (go.transform.localPosition.y >= BgTransformInfo.Instance.localposList[i].y - 35)
                            {
                                if (go.transform.localPosition.y <= BgTransformInfo.Instance.localposList[i].y + 35)
                                {
                                    List<int> result = Eliminate.Instance.Conversion(
                                        System.Convert.ToDouble(BgTransformInfo.Instance.posList[i].x).ToString("0.0"),
                                        System.Convert.ToDouble(BgTransformInfo.Instance.posList[i].y).ToString("0.0"));
                                    // A free cell takes the block: it moves into blockContainer at
                                    // the cell's exact local position, gets its normal sprite back
                                    // and is recorded in goList and judge. An occupied cell resets
                                    // the piece instead. Either way the loop stops at this first
                                    // matching cell.
                                    if (Eliminate.Instance.judge[result[0], result[1]] == 0)
                                    {
                                        SoundManager.Instance.Play("Audio/Down");
                                        //创建一个相应的图片
                                        GameObject obj = go.transform.GetChild(0).gameObject;
                                        obj.transform.parent = blockParent.transform;
                                        obj.transform.localPosition = BgTransformInfo.Instance.localposList[i];
                                        obj.GetComponent<UISprite>().depth = 3;
                                        obj.transform.localScale = Vector3.one;
                                        obj.GetComponent<UISprite>().spriteName = "block" + nameID;
                                        Eliminate.Instance.goList[result[0], result[1]] = obj;
                                        Eliminate.Instance.Storage(result[0], result[1]);
                                        //销毁拖拽物
                                        Destroy(go);
                                        go = null;
                                        break;
                                    }
                                    else
                                    {
                                        //重置位置
                                        Reset();
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Multi-block pieces repeat the drag-time matching without indexList, since only
                // positions are needed to place the blocks.
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    for (int j = 0; j < BgTransformInfo.Instance.posList.Count; j++)
                    {
                        if (go.transform.GetChild(i).position.x >= BgTransformInfo.Instance.posList[j].x - 0.05f)
                        {
                            if (go.transform.GetChild(i).position.x <= BgTransformInfo.Instance.posList[j].x + 0.05f)
                            {
                                if (go.transform.GetChild(i).position.y >= BgTransformInfo.Instance.posList[j].y - 0.05f)
                                {
                                    if (go.transform.GetChild(i).position.y <= BgTransformInfo.Instance.posList[j].y + 0.05f)
                                    {
                                        posL.Add(BgTransformInfo.Instance.posList[j]);
                                    }
                                }
                            }
                        }
                    }
                }
                // The piece is placed only if every block matched a cell and every matched cell is
                // free. Any other outcome goes through Reset.
                if (posL.Count == go.transform.childCount)
                {
                    int count = go.transform.childCount;
                    int m = 0;
                    for (int i = 0; i < count; i++)
                    {
                        List<int> result = Eliminate.Instance.Conversion(System.Convert.ToDouble(posL[i].x).ToString("0.0"), System.Convert.ToDouble(posL[i].y).ToString("0.0"));
                        if (Eliminate.Instance.judge[result[0], result[1]] == 0)
                        {
                            m++;
                        }
                    }
                    if (m == count)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            //方块入场
                            List<int> result = Eliminate.Instance.Conversion(System.Convert.ToDouble(posL[i].x).ToString("0.0"), System.Convert.ToDouble(posL[i].y).ToString("0.0"));
                            // GetChild(0) is used on every pass because reparenting a block
                            // removes it from the holder, so the next block becomes child 0. posL
                            // was filled child by child in the same order, so when each block
                            // matched one cell, posL[i] belongs to this block.
                            GameObject obj = go.transform.GetChild(0).gameObject;
                            obj.transform.parent = blockParent.transform;
                            obj.transform.position = posL[i];
                            obj.GetComponent<UISprite>().depth = 3;
                            obj.transform.localScale = Vector3.one;
                            obj.GetComponent<UISprite>().spriteName = "block" + nameID;
                            Eliminate.Instance.goList[result[0], result[1]] = obj;
                            Eliminate.Instance.Storage(result[0], result[1]);
                        }
                        SoundManager.Instance.Play("Audio/Down");
                        // The holder is destroyed only after all its blocks have moved out, so
                        // none are destroyed with it.
                        Destroy(go);
                        go = null;
                    }
                    else
                    {
                        Reset();
                    }
                }
                else
                {
                    Reset();
                }
            }
            posL.Clear();
            // Judge runs after every handled release, resets included, so completed lines clear
            // right after a drop.
            Eliminate.Instance.Judge();
            //恢复按钮可用
            btn1.enabled = true;
            btn2.enabled = true;
            btn3.enabled = true;
            SettingButton.enabled = true;
            RefreshButton.enabled = true;
        }
    }

    /// <summary>
    /// Receives the press state of this tray button. A press on a button with no piece under it
    /// does nothing.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isPress && this.transform.childCount != 0)
        {
            go = this.transform.GetChild(0).gameObject;
            // Moving the holder into blockContainer puts it in the same space as posGo and the
            // board cells. The local-position checks and the tween below rely on that.
            go.transform.parent = blockParent.transform;
            go.transform.localScale = Vector3.one;
            // Strips the first five characters of the first block's sprite name; for example,
            // "block4" gives nameID "4".
            nameID = go.transform.GetChild(0).GetComponent<UISprite>().spriteName.Remove(0, 5);
            // While dragged, blocks are shrunk to 0.9 and use the "block_<id>_01" sprite. A drop
            // or Reset restores scale one and "block"+nameID.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                go.transform.GetChild(i).localScale = new Vector3(0.9f, 0.9f, 0);
                go.transform.GetChild(i).GetComponent<UISprite>().spriteName = "block_" + nameID + "_01";
            }
            SoundManager.Instance.Play("Audio/Click");
            // Disables the other two tray buttons and the setting and refresh buttons until the
            // release branch re-enables them.
            OnlyOne();

            Vector3 bb = Vector3.zero;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                bb.x = Input.GetTouch(0).position.x;
                bb.y = Input.GetTouch(0).position.y + 300;
            }
            else
            {
                bb.x = Input.mousePosition.x;
                bb.y = Input.mousePosition.y + 200;
            }
            // posGo only serves as a target: it is moved to the offset pointer point so its local
            // position can be the tween's end.
            posGo.transform.position = _camera.ScreenToWorldPoint(bb);
            TweenPosition tw = go.GetComponent<TweenPosition>();
            tw.from = go.transform.localPosition;
            tw.to = posGo.transform.localPosition;
            tw.duration = 0.2f;
            tw.ResetToBeginning();
            tw.PlayForward();
        }
        else
        {
            return;
        }
        
    }

    /// <summary>
    /// Sends the held piece back to this tray button. It needs go to be set and leaves it null.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).localScale = Vector3.one;
            go.transform.GetChild(i).GetComponent<UISprite>().spriteName = "block" + nameID;
        }
       
        // Assigning transform.parent keeps the world position. The recomputed localPosition is
        // therefore the tween's start, and the piece slides from where it was dropped to the
        // button's centre over 0.2 s.
        go.transform.parent = this.transform;
        TweenPosition tt = go.GetComponent<TweenPosition>();
        tt.from = go.transform.localPosition;
        tt.to = Vector3.zero;
        // The holder's scale while it rests under the button; OnPress sets it back to one when the
        // piece is lifted.
        go.transform.localScale = new Vector3(0.65f, 0.65f, 0);
        tt.duration = 0.2f;
        tt.ResetToBeginning();
        tt.PlayForward();
        go = null;
    }

    /// <summary>
    /// Chooses by this object's name; any name other than the three buttons disables nothing.
    /// </summary>
    private void OnlyOne()
    {
        switch (this.name)
        {
            case "Button1":
                btn2.enabled = false;
                btn3.enabled = false;
                SettingButton.enabled = false;
                RefreshButton.enabled = false;
                break;
            case "Button2":
                btn1.enabled = false;
                btn3.enabled = false;
                SettingButton.enabled = false;
                RefreshButton.enabled = false;
                break;
            case "Button3":
                btn1.enabled = false;
                btn2.enabled = false;
                SettingButton.enabled = false;
                RefreshButton.enabled = false;
                break;
            default:
                break;
        }
    }

}
