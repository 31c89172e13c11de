/// <summary>
/// Store of an "other" menu row (BCR_List_Other.os). 0, or any value not listed, shows the row on
/// every device.
/// </summary>
public enum BCD_OTHER_OS_TYPE
{
	APP_STORE		= 1,
	GOOGLE_PLAY		= 2,
}
