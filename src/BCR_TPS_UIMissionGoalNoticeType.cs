/// <summary>
/// Kind of mission goal notice. BCR_TPS_UIMissionGoalNotice drops a request of a lower value than
/// the notice on screen, so the order is the priority: None lowest, a countdown to game over
/// highest.
/// </summary>
public enum BCR_TPS_UIMissionGoalNoticeType
{
	None,
	GameClearKillCount,
	GameClearTimeCount,
	GameOverTimeCount,
}
