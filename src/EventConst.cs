/// <summary>
/// 消息传递参数
/// </summary>
public class EventConst
{
    /// <summary>
    /// Each view has its own block of ids: the view's base value, with its messages numbered up
    /// from it. A new id must stay distinct from every other block.
    /// </summary>
    public const int BG = 1000;

    #region HomeView
    /// <summary>
    /// As int constants, these can serve as switch case labels in the receivers.
    /// </summary>
    public const int HOMEVIEW = 2000;
    public const int HOMEVIEW_HIDELOADING = 2001;
    public const int HOMEVIEW_LEADERBOARDCLICK = 2002;
    public const int HOMEVIEW_SHOWTIPS = 2003;
    public const int HOMEVIEW_SHOWHOME = 2004;
    #endregion

    #region GameView
    /// <summary>
    /// GameView messages run from 3001 to 3025, well below the NoviceView block at 4000.
    /// </summary>
    public const int GAMEVIEW = 3000;
    /// <summary>
    /// 设置TopScore 传List<int>
    /// </summary>
    public const int GAMEVIEW_TOPSCORETEXT = 3001;
    /// <summary> 
    /// 设置当前scoreText   传List<int>
    /// </summary>
    public const int GAMEVIEW_SCORETEXT = 3002;
    /// <summary>
    /// 传文本
    /// </summary>
    public const int GAMEVIEW_UPDATEREFRESHTEXT = 3003;
    /// <summary>
    /// 无参数
    /// </summary>
    public const int GAMEVIEW_SHOWTIPS = 3004;
    public const int GAMEVIEW_SHOWREFRESHVIEW = 3005;
    public const int GAMEVIEW_HIDEREFRESHVIEW = 3006;
    public const int GAMEVIEW_SHOWSTOPVIEW = 3007;
    public const int GAMEVIEW_HIDESTOPVIEW = 3008;
    public const int GAMEVIEW_SHOWVIDEO = 3009;
    public const int GAMEVIEW_SETREFRESHBUTTONSHOW = 3010;
    public const int GAMEVIEW_SETREFRESHBUTTONENBLE = 3011;
    public const int GAMEVIEW_SETROTABUTTONSHOW = 3012;
    public const int GAMEVIEW_SETSTOPBUTTONENBLE = 3013;
    public const int GAMEVIEW_SETTIMESHOW = 3014;
    public const int GAMEVIEW_CHANGETIME = 3015;
    public const int GAMEVIEW_VIDEOANDROTASHOW = 3016;
    public const int GAMEVIEW_CHANGEROTATEXT = 3017;
    public const int GAMEVIEW_RefreshButtonAndTextShow = 3018;
    public const int GAMEVIEW_RotaButtonEnable = 3019;
    public const int GameView_TextAnim = 3020;
    public const int GameView_TextColor = 3021;
    public const int GameView_TextSize = 3022;
    public const int GameView_RotaBtn = 3023;
    public const int GameView_RotaViewChanceText = 3024;
    public const int GameView_RewardVideoShow = 3025;



    #endregion

    #region NoviceView
    public const int NOVICEVIEW = 4000;
    public const int NOVICEVIEW_HIGHLIGHT = 4001;
    public const int NOVICEVIEW_SETMASK = 4002;
    public const int NOVICEVIEW_SHOWHAND = 4003;
    public const int NOVICEVIEW_ISNOVICE2 = 4004;
    public const int NOVICEVIEW_BTNTRUE = 4005;
    #endregion

    #region StopView
    public const int STOPVIEW = 5000;
    public const int SIOPVIEW_HOMECLICK = 5001;
    #endregion

    #region RefreshView
    /// <summary>
    /// RefreshView uses 10000, out of numeric order with the blocks around it, so blocks are not
    /// assigned by their position in this file.
    /// </summary>
    public const int REFRESHVIEW = 10000;
    public const int REFRESHVIEW_CHANCETEXT = 10001;
    public const int REFRESHVIEW_BUTTONINTERACTABLE = 10002;
    #endregion

    #region RotaView
    /// <summary>
    /// RotaView and DieView take 8000 and 9000; no block here takes 6000 or 7000.
    /// </summary>
    public const int ROTAVIEW = 8000;
    public const int ROTAVIEW_HIDEROTAVIEW = 8001;
    public const int ROTAVIEW_BUTTON_INTERACTABLE = 8002;

    #endregion

    #region DieView
    public const int DIEVIEW = 9000;
    public const int DIEVIEW_ButtonAnim = 9001;
    public const int DIEVIEW_ShowGameOver = 9002;

    #endregion

    #region FriendLeaderboardView
    /// <summary>
    /// The largest base, 20000, keeps these ids clear of the 10000 block.
    /// </summary>
    public const int FriendLeaderboardView = 20000;
    public const int FriendLeaderboardView_Share = 20001;
    public const int FriendLeaderboardView_Invite = 20002;
    public const int FriendLeaderboardView_Close = 20003;

    #endregion
}
