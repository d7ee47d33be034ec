/*
 * LotteryUI subclass whose InitUI runs only the base initialization.
 */
using UnityEngine;

public class GiftUI : LotteryUI
{
	/// <summary>
	/// 初始化界面UI
	/// </summary>
	public override void InitUI(Lottery lottery)
	{
		base.InitUI(lottery);
	}
}
