/// <summary>
/// 次のポップアップが来たときの、開いているポップアップの扱い
/// </summary>
public enum OBMEREX_PopupStack
{
	/// <summary>
	/// First member, so default(OBMEREX_PopupStack) is None.
	/// </summary>
	None,		//!< スタックしない(閉じるまで待たせる)
	Push,		//!< 開いたまま下に積む
	ClosePush,	//!< 閉じて積む
}
