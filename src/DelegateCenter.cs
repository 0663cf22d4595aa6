/// <summary>
/// Static game events: score gained with its amount, and game over.
/// </summary>
public class DelegateCenter
{
   
    public delegate void GetScoreDelegate(int score);
    public delegate void GameOverDelegate();
    public static GetScoreDelegate onGetScore;
    public static GameOverDelegate onGameOver;


}
