namespace BCR.Network.Task
{
	public class UserOption
	{
		/// <summary>
		/// BCR_List_BattleSingle.button_mission: what the battle's detail button opens.
		/// </summary>
		public enum ButtonMissionStatusType
		{
			NONE	= 0,
			OPEN	= 1,	// クリア報酬
			SELECT	= 2,	// イベントエントランス
		}
	}
}
