using UnityEngine;

/// <summary>
/// Constrained to PlayerEventArgs subclasses so handlers receive typed arguments with the sending
/// player.
/// </summary>
public delegate void PlayerEventHandler<T>(KPlayerMajor sender, T eventArgs) where T : PlayerEventArgs;

namespace AnimationOrTween
{
	//在哪几种情况下，禁用操作节点
	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction, so a sign comparison with the play direction selects the case.
		/// </summary>
		DisableAfterReverse = -1,//播放向后的方向
		DoNotDisable = 0,//总是不禁用
			DisableAfterForward = 1,//向前播放反弹后再禁用
	}

	//在什么情况下，激活tween动画
	public enum EnableCondition
	{
		DoNothing = 0,//不需要启用动画
			EnableThenPlay = 1,//点击时先启用组件
	}
	public enum Direction
	{
		Reverse = -1,//向后
		Toggle = 0,//待机
		Forward = 1,//向前
	}
}

public enum ElementType
{
	None = 0,				// 无
	Metal = 1,             	// 金
	Wood = 2,             	// 木
	Water = 3,             	// 水
	Fire = 4,               // 火
	Earth = 5,              // 土
}

public enum Gender
{
	UNKNOW = 0,				// 未知
	MALE = 1, 				// 男
	FEMALE = 2,				// 女
}

public enum AccountType
{
	ANONYMOUS = 0,			// 匿名
	REGISTERED = 1,			// 注册
}
