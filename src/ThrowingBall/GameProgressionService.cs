/*
 * Shared enums for game phase, race lane layout, player or CPU control, scene choice and join
 * role.
 */
using UnityEngine;

public enum ProgressionType
{
    BeforGame,
	InGame,
	GameEnd
}
public enum RaceType
{
	Lane_2P,
	Lane_6P,
	None
}
public enum PlayerType
{
	Player,
	CPU
}
public enum SceneType
{
	Title,
	ThrowingBallGame,
}


namespace ThrowingBall
{
	/// <summary>
	/// 参加種別
	/// </summary>
	public enum JoinType
	{
		Player,
		Watcher
	}

}
