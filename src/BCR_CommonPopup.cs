/// <summary>
/// Popups the managers open by id. A value is the number of the OpenWindow method that shows it
/// and the id (OBMEREX_PopupController.GetId) of its prefab; Custom means the caller gives the
/// prefab itself.
/// </summary>
public enum BCR_CommonPopup
{
	Custom			= 0,
	Shop			= 2,
	UserStatus		= 3,
	UserTitle		= 14,
	WindowS			= 510,
	WindowL			= 511,
	ScrollText		= 512,
	WindowS_Btn		= 513,
	Information		= 1002,
	Friend			= 1004,
	FriendAgree		= 1010,
	Gacha			= 5003,
	DailyMission	= 5006,
	Serial			= 5023,
}
