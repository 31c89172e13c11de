/// <summary>
/// ポップアップの背景
/// </summary>
public enum OBMEREX_PopupBackGround
{
	None,		//!< 指定なし(背景を出さない)
	Enable,		//!< 背景を出す
	Disable,	//!< 背景を出さない
}
