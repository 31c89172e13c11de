/// <summary>
/// Reward.type values the result screen builds and checks. They are the numbers of
/// BCR_UIReward.Type, which shows the rewards: Gold is its Cash (the result's cash amounts), EP its
/// event points (EvPts) and EP_MB_EV0 the multi-battle event points (UnitedFrontPts).
/// </summary>
public enum BCR_RewardType
{
	Gold			= 1,
	Title			= 3,
	Item			= 6,
	EP_MB_EV0		= -100,
	EP				= -101,
}
