/*
 * Runs the three-tray supply of pieces for a 10 by 10 board: it holds nineteen piece shapes as 0/1
 * matrices with matching cell offsets, builds piece objects into the trays, and decides when no
 * remaining piece fits. Start fills three parallel lists indexed by piece id. Establish builds and
 * tints pieces, and Space slides a shape over the board grid held by Eliminate. Inspect either
 * refills empty trays or, through IsDie, schedules GameOver, which plays a sound and raises
 * DelegateCenter.onGameOver; Start must run before any of these.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockCtrl : MonoBehaviour
{

    private static BlockCtrl _instance;
    //blockList是用于存储方块名字的数据列表，
    List<string> blockList;
    //游戏对象blocks是所有方块父物体的克隆对象
    public GameObject blocks;
    //blockposL是方块数据中心点与生成的方块信息对应的数据列表
    List<int[,]> blockposL;
    //block是用于存储19个方块数据的数据列表
    List<int[,]> block;
    #region 19个方块模型的数据
    /// <summary>
    /// Shapes are indexed [row, column] with 1 for a filled cell; Space tests rows against the
    /// board's first index and columns against its second.
    /// </summary>
    int[,] block1 = new int[,]
    {
        {1}
    };
    /// <summary>
    /// Each pos array holds one column per filled cell of the shape with the same number: row 0 is
    /// the local x offset and row 1 the local y offset, in steps of 70 around the piece's origin.
    /// In this data a shape's row index maps to x rising by 70 and its column index to y falling by
    /// 70.
    /// </summary>
    int[,] pos1 = new int[2, 1]
    {
        {0 },
        {0 }

    };
    int[,] block2 = new int[,]
    {
        {1 },
        {1 }
    };
    int[,] pos2 = new int[2, 2]
    {
        {-35,35 },
        {0 , 0}

    };
    int[,] block3 = new int[,]
   {
        {1,1 }
   };
    int[,] pos3 = new int[2, 2]
    {
        {0,0 },
        {-35,35 }

    };
    int[,] block4 = new int[,]
    {
        {1 },
        {1 },
        {1 }
    };
    int[,] pos4 = new int[2, 3]
    {
        {-70,0,70 },
        {0  ,0, 0 }

    };
    int[,] block5 = new int[,]
      {
        {1,1,1 }
      };
    int[,] pos5 = new int[2, 3]
    {
        {0 ,0,0 },
        {-70,0,70 }

    };
    int[,] block6 = new int[,]
    {
        {0,1 },
        {1,1 }
    };
    int[,] pos6 = new int[2, 3]
    {
        {-35,35,35 },
        {-35,35,-35 }

    };
    int[,] block7 = new int[,]
    {
        {1,0 },
        {1,1 }
    };
    int[,] pos7 = new int[2, 3]
    {
        {-35,35 ,35},
        {35 ,35 ,-35}

    };
    int[,] block8 = new int[,]
     {
        {1,1 },
        {1,0 }
     };
    int[,] pos8 = new int[2, 3]
    {
        {-35,35,-35 },
        {35 ,35 ,-35}

    };
    int[,] block9 = new int[,]
    {
        {1,1 },
        {0,1 }
    };
    int[,] pos9 = new int[2, 3]
    {
        {-35,35,-35 },
        {35 ,-35,-35}

    };
    int[,] block10 = new int[,]
    {
        {1,1 },
        {1,1 }
    };
    int[,] pos10 = new int[2, 4]
    {
        {-35,-35, 35, 35},
        {35 ,-35, 35,-35}

    };
    int[,] block11 = new int[,]
    {
        {1,1,1,1 }
    };
    int[,] pos11 = new int[2, 4]
    {
        {0 ,0 ,0 ,0 },
        {105 ,35,-35,-105}

    };
    int[,] block12 = new int[,]
    {
        {1 },
        {1 },
        {1 },
        {1 }
    };
    int[,] pos12 = new int[2, 4]
    {
        {-105,-35,35, 105},
        {0,    0 , 0,   0 }

    };
    int[,] block13 = new int[,]
        {
        {1,1,1,1,1 }
        };
    int[,] pos13 = new int[2, 5]
    {
        {0,0,0,0,0 },
        {140,70,0,-70,-140}

    };
    int[,] block14 = new int[,]
    {
        {1 },
        {1 },
        {1 },
        {1 },
        {1 }
    };
    int[,] pos14 = new int[2, 5]
    {
        {-140,-70,0,70,140 },
        {0  , 0 , 0, 0 ,0 }

    };
    int[,] block15 = new int[,]
     {
        {1,1,1 },
        {1,0,0 },
        {1,0,0 }
     };
    /// <summary>
    /// Example: block15 has filled cells (0,0),(0,1),(0,2),(1,0),(2,0), which become
    /// (-70,70),(-70,0),(-70,-70),(0,70),(70,70), the five columns here.
    /// </summary>
    int[,] pos15 = new int[2, 5]
    {
        {-70,-70,-70,0,70 },
        {70,   0,-70,70,70 }

    };
    int[,] block16 = new int[,]
    {
        {1,0,0 },
        {1,0,0 },
        {1,1,1 }
    };
    int[,] pos16 = new int[2, 5]
    {
        {70, 70, 70, 0,-70 },
        {70,  0,-70, 70, 70 }

    };
    int[,] block17 = new int[,]
     {
        {0,0,1 },
        {0,0,1 },
        {1,1,1 }
     };
    int[,] pos17 = new int[2, 5]
    {
        {70, 70, 70, 0, -70 },
        {70,  0,-70,-70,-70             }

    };
    int[,] block18 = new int[,]
     {
        {1,1,1 },
        {0,0,1 },
        {0,0,1 }
     };
    int[,] pos18 = new int[2, 5]
    {
        {-70,-70,-70, 0,70},
        {70,   0,-70,-70,-70}

    };
    int[,] block19 = new int[,]
    {
        {1,1,1 },
        {1,1,1 },
        {1,1,1 }
    };
    int[,] pos19 = new int[2, 9]
    {
        {-70,-70,-70,0,0,0,70,70,70 },
        {70,   0,-70,70,0,-70,70, 0,-70 }

    };
    #endregion
    //tra1、tra2、tra3是生成方块的容器，完成游戏界面原始位置的三个方块显示
    Transform tra1;
    Transform tra2;
    Transform tra3;
    //traList是用于存储三个生成方块容器的数据列表
    public List<Transform> traList;
    /// <summary>
    /// Creates the lists that Start fills; they stay empty until Start runs.
    /// </summary>
    private BlockCtrl()
    {
        //对三个数据列表进行初始化的处理
        blockList = new List<string>();
        blockposL = new List<int[,]>();
        block = new List<int[,]>();
        traList = new List<Transform>();
    }
    public static BlockCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Looks the component up on the object named GamePanel on first access and caches
                // it.
                _instance = GameObject.Find("GamePanel").GetComponent<BlockCtrl>();
            }
            return _instance;
        }
    }

    void Start()
    {
        // Trays are found by object name; the order added here is the order every loop over
        // traList follows.
        tra1 = GameObject.Find("Button1").transform;
        tra2 = GameObject.Find("Button2").transform;
        tra3 = GameObject.Find("Button3").transform;
        traList.Add(tra1);
        traList.Add(tra2);
        traList.Add(tra3);
        // block and blockposL must be filled in the same order so index i pairs shape i with its
        // offsets.
        block.Add(block1);
        block.Add(block2);
        block.Add(block3);
        block.Add(block4);
        block.Add(block5);
        block.Add(block6);
        block.Add(block7);
        block.Add(block8);
        block.Add(block9);
        block.Add(block10);
        block.Add(block11);
        block.Add(block12);
        block.Add(block13);
        block.Add(block14);
        block.Add(block15);
        block.Add(block16);
        block.Add(block17);
        block.Add(block18);
        block.Add(block19);
        blockposL.Add(pos1);
        blockposL.Add(pos2);
        blockposL.Add(pos3);
        blockposL.Add(pos4);
        blockposL.Add(pos5);
        blockposL.Add(pos6);
        blockposL.Add(pos7);
        blockposL.Add(pos8);
        blockposL.Add(pos9);
        blockposL.Add(pos10);
        blockposL.Add(pos11);
        blockposL.Add(pos12);
        blockposL.Add(pos13);
        blockposL.Add(pos14);
        blockposL.Add(pos15);
        blockposL.Add(pos16);
        blockposL.Add(pos17);
        blockposL.Add(pos18);
        blockposL.Add(pos19);
        // blockList[i] is "block"+(i+1), the same name Establish gives a piece built from id i, so
        // IsDie can map a tray's piece back to its id.
        for (int i = 1; i < 20; i++)
        {
            blockList.Add("block" + i);
        }
    }
    void Update()
    {

    }
    /// <summary>
    /// 传入time参数：游戏开始时参数为0游戏进入Gameover时参数为1.2
    /// </summary>
    public void Inspect(float time)
    {

        #region 验证是否为死局并作出相应的操作  over

        // Counts empty trays; three means every dealt piece has been placed, so a new set is dealt
        // instead of checking for a dead end.
        int num = 0;
        for (int i = 0; i < traList.Count; i++)
        {
            if (traList[i].childCount == 0)
            {
                num++;
            }
        }
        if (num == 3)
        {
            Establish(0);
        }

        else if (IsDie())
        {

            // Runs as a coroutine so the sound and onGameOver come time seconds later without
            // blocking the caller.
            StartCoroutine(GameOver(time));
        }
        #endregion
    }

    IEnumerator GameOver(float time)
    {
        yield return new WaitForSeconds(time);
        SoundManager.Instance.Play("Audio/Die");
        // Raises the static game-over event for whatever has subscribed through DelegateCenter.
        DelegateCenter.onGameOver();
    }
    /// <summary>
    /// 判断是否为死局
    /// </summary>
    /// <returns></returns>
    public bool IsDie()
    {
        // index1 counts trays holding a piece and index2 those whose piece fits nowhere on the
        // board; the game is dead when the two match.
        int index1 = 0;
        int index2 = 0;
        for (int i = 0; i < traList.Count; i++)
        {
            if (traList[i].childCount != 0)
            {
                index1++;
            }
            // Names in blockList are unique, so each non-empty tray's piece matches exactly one id
            // and is tested once with Space.
            for (int j = 0; j < blockList.Count; j++)
            {
                if (traList[i].childCount != 0 && traList[i].GetChild(0).name == blockList[j])
                {
                    if (!Space(j))
                    {
                        foreach (Transform k in traList[i].GetChild(0))
                        {
                            // Unfit pieces are greyed and fitting ones set back to white, so every
                            // call also refreshes the tray tints.
                            k.GetComponent<UISprite>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
                        }
                        index2 = index2 + 1;
                    }
                    else
                    {
                        foreach (Transform k in traList[i].GetChild(0))
                        {
                            k.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                        }
                    }
                }
            }
        }
        // Example: two trays hold pieces and one fits, giving index1 2 and index2 1, so false.
        // With all trays empty both are 0 and it returns true, which is why Inspect checks for
        // empty trays first.
        if (index1 == index2)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 实例化方块
    /// </summary>
    /// <param name="id">生成方块的ID</param>
    /// <param name="tra">生成方块的容器</param>
    /// <param name="flog">true表示随机颜色生成方块；false表示使用封包的颜色生成方块</param>
    /// <param name="Colour">颜色的ID</param>
    public void Establish(int id, Transform tra, bool flog, int Colour)
    {
        //创建用于存储生成方块的物体
        GameObject go = new GameObject();
        //循环生成方块
        for (int i = 0; i < blockposL[id].GetLength(1); i++)
        {
            //实例化方块
            GameObject bd = Instantiate(blocks, blocks.transform.position, blocks.transform.rotation);
            //将实例化出来的方块生成到物体go上
            bd.transform.parent = go.transform;
            //设置实例化方块的坐标位置
            bd.transform.localPosition = new Vector3(blockposL[id][0, i], blockposL[id][1, i], 0);

        }
        //设置物体go的相关的属性，以便实现可验证性
        go.name = "block" + (id + 1);
        // The name set above is how IsDie recognises the piece, so it must stay "block" plus id+1.
        go.transform.parent = tra;
        // Centres the piece on its tray and shrinks it to 0.65; the z scale of 0 flattens it.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(0.65f, 0.65f, 0);
        // The TweenPosition is attached disabled, so it does nothing until enabled.
        go.AddComponent<TweenPosition>();
        go.GetComponent<TweenPosition>().enabled = false;
        int col;
        if (flog)
        {
            // Integer Random.Range excludes the upper bound, so col is 1 to 7 and the sprite is
            // one of block1 to block7.
            col = UnityEngine.Random.Range(1, 8);
        }
        else
        {
            // Colour is only read when flog is false.
            col = Colour;
        }
        foreach (Transform ite in go.transform)
        {
            ite.GetComponent<UISprite>().spriteName = "block" + col;
        }
        // A piece that fits nowhere is greyed as soon as it is built, with the same grey IsDie
        // uses.
        if (!Space(id))
        {
            foreach (Transform ite in go.transform)
            {
                ite.GetComponent<UISprite>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
            }

        }

    }
    /// <summary>
    /// Index 0 deals a random shape into each tray and then checks the board; index 1 deals the
    /// one-cell shape into each tray with no check; other values do nothing.
    /// </summary>
    public void Establish(int index)
    {
        #region 方块的生成
        if (index == 0)
        {
            for (int i = 0; i < traList.Count; i++)
            {
                // Clears the tray before a new piece is parented to it.
                if (traList[i].childCount != 0)
                {
                    for (int j = 0; j < traList[i].childCount; j++)
                    {
                        Destroy(traList[i].GetChild(0).gameObject);
                    }

                }
                // Integer Range gives an id from 0 to 18, one per shape, each equally likely.
                int num = UnityEngine.Random.Range(0, blockList.Count);
                Establish(num, traList[i], true, 0);
            }
            // Checks the new set at once, with no delay before a possible game over.
            Inspect(0);
        }
        #endregion
        #region 方块重置
        else if (index == 1)
        {
            for (int i = 0; i < traList.Count; i++)
            {
                if (traList[i].childCount != 0)
                {
                    for (int j = 0; j < traList[i].childCount; j++)
                    {
                        Destroy(traList[i].GetChild(0).gameObject);
                    }

                }
                // Reset always deals id 0, the one-cell shape, which Space accepts whenever any
                // board cell is free.
                Establish(0, traList[i], true, 0);
            }
        }
        #endregion
    }

    /// <summary>
    /// 验证是否有空位可以容纳本方块
    /// </summary>
    bool Space(int id)
    {
        //通过循环的方式来判定是否有空位可以容纳本方块

        for (int i = 0; i < 11 - block[id].GetLength(0); i++)
        {
            // i and j are the shape's top-left offset on the board; the bound of 11 minus the
            // shape size keeps i+a and j+b within 0 to 9, so a 1 by 3 shape gives i from 0 to 9
            // and j from 0 to 7.
            for (int j = 0; j < 11 - block[id].GetLength(1); j++)
            {
                // Sums each board cell under this placement with the shape cell over it; a sum of
                // 2 is treated as a clash.
                List<int> num = new List<int>();
                for (int a = 0; a < block[id].GetLength(0); a++)
                {
                    for (int b = 0; b < block[id].GetLength(1); b++)
                    {
                        num.Add(Eliminate.Instance.judge[i + a, j + b] + block[id][a, b]);
                    }
                }
                // c counts sums before the first 2 and reaches num.Count only when there is no 2,
                // so the first clash-free placement returns true.
                int c = 0;
                for (int k = 0; k < num.Count; k++)
                {
                    if (num[k] == 2)
                    {
                        break;
                    }
                    c++;
                }

                if (c == num.Count)
                {
                    return true;
                }
            }
        }
        // No placement anywhere avoids a clash.
        return false;
    }
    /// <summary>
    /// cout of 0 or less plays nothing; 1 plays one of Audio/Judge1 to Judge3 at random; more than
    /// 1 passes that clip and Audio/GOOD together to the list overload.
    /// </summary>
    public void JudgeAudio(int cout)
    {
        if (cout > 0)
        {
            if (cout > 1)
            {
                List<string> audList = new List<string>();
                int sx = UnityEngine.Random.Range(1, 4);
                audList.Add("Audio/Judge" + sx);
                audList.Add("Audio/GOOD");
                SoundManager.Instance.Play(audList);
            }
            else
            {
                int sx = UnityEngine.Random.Range(1, 4);
                SoundManager.Instance.Play("Audio/Judge" + sx);
            }
        }
    }


}
