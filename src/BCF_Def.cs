/// <summary>
/// Out-game definitions.
/// </summary>
public static class BCF_Def
{
	/// <summary>
	/// Event types as the event master data gives them (EventJson.type). 0 to 2 are solo events,
	/// 3 to 5 multi-battle events (BCF_OutGame_Battle.IsMulti); 4 and 5 are the multi-boss ones.
	/// They are int constants because the type is compared as a plain int.
	/// </summary>
	public static class EventType
	{
		public const int NORMAL		= 0;	// 通常イベント
		public const int GLOBAL		= 1;	// 同時参加
		public const int TRIAL		= 2;	// 体験クエ
		public const int PLANMB		= 3;	// 企画マルチ
		public const int COOP		= 4;	// 協力マルチ
		public const int RALLY		= 5;	// 決起集会
	}
}
