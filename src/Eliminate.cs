/*
 * Holds the 10×10 board state and clears full lines. goList keeps the block object for each cell,
 * and judge keeps its state: 0 empty, 1 occupied, 10 marked for clearing. Conversion maps
 * one-decimal coordinate strings to those indices, with the x labels giving the first index. Judge
 * marks full lines, removes their blocks one by one through staggered coroutines that add score
 * and spawn effects, and reports the count to BlockCtrl. AccessScene and ReductionScene turn
 * placed blocks and tray pieces into an Info snapshot and rebuild them from one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Eliminate : MonoBehaviour {

    private static Eliminate _instance;
    public GameObject block;
    /// <summary>
    /// Row labels run from the top (0.7, index 0) to the bottom (-0.2, index 9) and are matched as
    /// strings. lie holds the ten column labels from -0.5 to 0.5.
    /// </summary>
    private string[] hang = new string[] { "0.7", "0.6", "0.5", "0.4", "0.3", "0.2", "0.1", "0.0", "-0.1", "-0.2"};
    private string[] lie = new string[] { "-0.5", "-0.4", "-0.3", "-0.2", "-0.1", "0.1", "0.2", "0.3", "0.4", "0.5" };

    public GameObject[,] goList = new GameObject[10, 10];          //放置的物体列表
    public int[,] judge = new int[10, 10];                         //判断是否有方块

    private Eliminate() {}

    public static Eliminate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("blockContainer").GetComponent<Eliminate>();
            }
            return _instance;
        }
    }

	void Start () {
	}

    /// <summary>
    /// 转换坐标
    /// </summary>
    public List<int> Conversion(string x,string y)
    {
        // float.ToString() writes zero as "0", as in ReductionScene, so it is mapped to the "0.0"
        // label; x gets no such step.
        if (y == "0")
        {
            y = "0.0";
        }
        // The result holds the column index, then the row index. A string with no match adds
        // nothing: ("0.3", "-0.1") gives [7, 8], but an unmatched x gives only the row index.
        List<int> result = new List<int>();
        for (int i = 0; i < lie.Length; i++)
        {
            if(x == lie[i])
            {
                result.Add(i);
                break;
            }
        }
        for (int i = 0; i < hang.Length; i++)
        {
            if(y == hang[i])
            {
                result.Add(i);
                break;
            }
        }
        return result;
    }


    /// <summary>
    /// 记录消除判断
    /// </summary>
    public void Storage(int x, int y)
    {
        // Only marks the cell occupied; the caller stores the block object in goList.
        judge[x, y] = 1;
    }

    /// <summary>
    /// 判断是否满足消除条件
    /// </summary>
    public void Judge()
    {
        int s = 0;                                  //同时消除的方块个数
        // The first pass fixes the first index and counts non-empty cells along the second. A
        // count of ten means a full line: its cells become 10 and s grows by one.
        for (int i = 0; i < 10; i++)                //纵向消除
        {
            int a = 0;                              //统计数量
            for (int j = 0; j < 10; j++)
            {
                if (judge[i,j] != 0)
                {
                    a++;
                }
            }
            if(a == 10)
            {
                for (int j = 0; j < 10; j++)
                {
                    judge[i, j] = 10;
                }
                s += 1;                     //消除
            }
        }

        // The second pass checks the other direction. Cells already set to 10 still count as
        // non-empty, so a crossing row and column both clear.
        for (int i = 0; i < 10; i++)                //横向消除
        {
            int a = 0;                              //统计数量
            for (int j = 0; j < 10; j++)            
            {
                if (judge[j, i] != 0)
                {
                    a++;
                }
            }
            if (a == 10)
            {
                for (int j = 0; j < 10; j++)
                {
                    judge[j, i] = 10;
                }
                s += 1;                     //消除
            }
        }
        // before is the growing delay for each marked cell, and isBefore records whether any cell
        // was marked.
        float before = 0;
        bool isBefore = false;
        for (int i = 0; i < 11; i++)
        {
            // Reached after all ten indices are scanned. s goes to JudgeAudio, and Inspect gets
            // the last delay plus one second, or 0 if nothing was marked. For example, one full
            // line schedules 10 cells at 0.03 to 0.30 s, and Inspect gets about 1.30.
            if (i == 10)                               //异步计时
            {
                //计算分数，音效
                BlockCtrl.Instance.JudgeAudio(s);
                if (isBefore)
                {
                    before += 1;
                }
                else
                {
                    before = 0;
                }
                BlockCtrl.Instance.Inspect(before);
                break;
            }
            for (int n = 0; n < 10; n++)
            {
                if(judge[i, n] == 10)
                {
                    if (!isBefore)
                    {
                        isBefore = true;
                    }
                    // Each marked cell waits 0.03 s longer than the one before, so blocks vanish
                    // in sequence. judge stays 10 until that cell's coroutine runs.
                    before += 0.03f;                  //让异步行为依次执行
                    StartCoroutine(Time(s, i, n, before));
                }   
            }
        }
    }

    /// <summary>
    /// After the delay it adds count*20 points for this cell, spawns the effect at the block's
    /// position with its sprite and score, then destroys the block and empties the cell. With two
    /// lines cleared, each cell gives 40.
    /// </summary>
    private IEnumerator Time(int count, int i, int j , float time)   //用于消除效果延时
    {
        yield return new WaitForSeconds(time);
        DelegateCenter.onGetScore(count*20);     //调用得分方法
        GameObject blockObj = goList[i, j];
        Node node = new Node();
        node.X = blockObj.transform.position.x;
        node.Y = blockObj.transform.position.y;
        node.Colour = blockObj.GetComponent<UISprite>().spriteName;
        node.Score = count * 20;
        EffectManager.Instance.SpawnDeadEffect(node);    //实例消失特效
        Destroy(goList[i, j]);
        goList[i, j] = null;
        judge[i, j] = 0;
    }

    /// <summary>
    /// 访问场景，记录背景图片和方块
    /// </summary>
    public Info AccessScene()
    {
        // Clears ArchiveManager.GameInfo before building a new snapshot.
        ArchiveManager.GameInfo = null;
        List<Node> bgNode = new List<Node>();
        List<Block> blockList = new List<Block>();
        Info info = new Info();
        
        //判断当前Block下是否有图片
        if(this.transform.childCount == 0)
        {
            // With no placed blocks, Node is null rather than empty; ReductionScene checks for
            // null before rebuilding blocks.
            bgNode = null;
            info.Node = bgNode;
            for (int i = 0; i < BlockCtrl.Instance.traList.Count; i++)
            {
                Block block = new Block();
                if(BlockCtrl.Instance.traList[i].childCount != 0)
                {
                    // For each tray slot, Id is the number after the first five characters of the
                    // piece's name, minus one. Colour is the number after the first five
                    // characters of its first block's sprite name. An empty slot stores Id -1,
                    // which ReductionScene skips.
                    block.Id = int.Parse(BlockCtrl.Instance.traList[i].GetChild(0).name.Remove(0, 5)) - 1;
                    block.Colour = int.Parse(BlockCtrl.Instance.traList[i].GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName.Remove(0, 5));
                }
                else
                {
                    block.Id = -1;
                }
                blockList.Add(block);
            }
            info.Block = blockList;

            return info;
        }

        foreach (Transform item in this.transform)
        {
            // A piece held in a drag also sits here, as a holder with no sprite of its own.
            if(item.name != "posGo" && item.GetComponent<UISprite>() != null)          //排除放置方块的对象
            {
                Node node = new Node();
                // Positions are rounded to one decimal through a string and parsed back, so
                // ReductionScene can map them with Conversion. Local positions are kept exactly,
                // for placement.
                node.X = float.Parse(System.Convert.ToDouble(item.position.x).ToString("0.0"));
                node.Y = float.Parse(System.Convert.ToDouble(item.position.y).ToString("0.0"));
                node.Localx = item.localPosition.x;
                node.Localy = item.localPosition.y;
                node.Colour = item.GetComponent<UISprite>().spriteName;
                bgNode.Add(node);
            }     
        }
        info.Node = bgNode;

        for (int i = 0; i < BlockCtrl.Instance.traList.Count; i++)
        {
            Block block = new Block();
            if (BlockCtrl.Instance.traList[i].childCount != 0)
            {
                block.Id = int.Parse(BlockCtrl.Instance.traList[i].GetChild(0).name.Remove(0, 5)) - 1;
                block.Colour = int.Parse(BlockCtrl.Instance.traList[i].GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName.Remove(0, 5));
            }
            else
            {
                block.Id = -1;
                block.Colour = -1;
            }
            blockList.Add(block);
        }
        info.Block = blockList;
        return info;
    }


    /// <summary>
    /// 还原场景
    /// </summary>
    public void ReductionScene(Info info)
    {
        if(info == null)
        {
            return;
        }
        if(info.Node != null)
        {
            for (int i = 0; i < info.Node.Count; i++)
            {
                // Each saved block is cloned from the block prefab, put back at its local position
                // with its sprite, and registered in judge and goList.
                GameObject obj = GameObject.Instantiate(block, block.transform.position, block.transform.rotation) as GameObject;
                obj.transform.parent = this.transform;
                obj.transform.localPosition = new Vector3(info.Node[i].Localx, info.Node[i].Localy, 0);
                obj.GetComponent<UISprite>().spriteName = info.Node[i].Colour;
                obj.transform.localScale = Vector3.one;
                // X and Y go through float.ToString: 0.3 becomes "0.3", and 0 becomes "0", which
                // Conversion maps to "0.0".
                List<int> result = Conversion(info.Node[i].X.ToString(), info.Node[i].Y.ToString());
                Storage(result[0], result[1]);
                goList[result[0], result[1]] = obj;
            }

        }
        // Tray slots are matched by index, so info.Block must follow traList order and must not be
        // null.
        for (int i = 0; i < info.Block.Count; i++)
        {
            if(info.Block[i].Id != -1)
            {
                BlockCtrl.Instance.Establish(info.Block[i].Id, BlockCtrl.Instance.traList[i], false, info.Block[i].Colour);
            }
        }

        if (BlockCtrl.Instance.IsDie())             //判断是否游戏结束
        {
            //弹出提示面板，提示游戏结束
            GameObject.Find("Game").GetComponent<GameController>().Replay();
        }
    }


    public void NewGame()
    {
        for (int i = 0; i < 10; i++)     
        {
            for (int j = 0; j < 10; j++)
            {
                // Only occupied cells (1) are cleared; cells at 10 are left for their pending
                // coroutines.
                if(judge[i,j] == 1)
                {
                    Destroy(goList[i, j]);
                    goList[i, j] = null;
                    judge[i, j] = 0;
                }
            }
        }
    }
}
