//死亡的条件。
/// <summary>
/// 死亡模式
/// </summary>
public enum DeadMode
{
		//手指离开也没有移动。
		NoMove = 0,
		//用完了所有的时间后
		TimesUp = 1
}
