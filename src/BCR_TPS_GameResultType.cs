/// <summary>
/// Record type sent with user_statistics_record when a single battle is continued or retired.
/// </summary>
public enum BCR_TPS_GameResultType
{
	Continue	= 1,
	Retire		= 2,
}
