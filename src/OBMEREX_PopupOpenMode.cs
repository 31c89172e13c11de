/// <summary>
/// ポップアップの開き方
/// </summary>
public enum OBMEREX_PopupOpenMode
{
	/// <summary>
	/// First member, so default(OBMEREX_PopupOpenMode) is Normal.
	/// </summary>
	Normal,		//!< 待ち行列の最後に入れる
	WaitForce,	//!< 待ち行列の先頭に入れる
	Force,		//!< 待ち行列の先頭に入れ、開いているポップアップを退ける
}
