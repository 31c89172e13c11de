/*
 * Builds the sortie error popup, whose text holds one localized line for each flag set in _error,
 * in the fixed order limited loadout, loadout number, then power, with a newline only between
 * lines that are present.
 */
using UnityEngine;
using System;

public class BCR_Popup_SortieError : MonoBehaviour
{
	[SerializeField] private BCR_Popup_WindowS m_windowS;
	[SerializeField] private OBMEREX_UILabel m_errorLabel;

	private SortieError m_error;

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="_title">タイトル</param>
	/// <param name="_error">エラー</param>
	/// <param name="_limitedLoadoutCategory">使用禁止カテゴリー</param>
	public void Setup(string _title, SortieError _error, int _limitedLoadoutCategory = 0)
	{
		//===== Ｓ枠を設定 =====
		m_windowS.SetupTitle(_title);

		//===== エラーメッセージを設定 =====
		m_error = _error;

		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		bool appendLine = false;

		if ( HasFlag( SortieError.LimitedLoadout ) ) {
			string category = BCR_UserData_Loadout.GetLoadoutCategoryName( _limitedLoadoutCategory );
			string message = BCR_ParamMessageManager.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI,
				"UI_Window_3016_SortieError1"
			);

			// The [VALUE] placeholder in the first message takes the name of the banned loadout
			// category.
			message = message.Replace( "[VALUE]", category );

			sb.Append( message );

			appendLine = true;
		}
		if ( HasFlag( SortieError.LimitedLoadoutNumber ) ) {
			if ( appendLine ) sb.Append( "\n" );

			sb.Append( BCR_ParamMessageManager.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI,
				"UI_Window_3016_SortieError2"
			) );

			appendLine = true;
		}
		if ( HasFlag( SortieError.NeedPower ) )
		{
			if ( appendLine ) sb.Append( "\n" );

			sb.Append( BCR_ParamMessageManager.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI,
				"UI_Window_3016_SortieError3"
			) );

			appendLine = true;
		}

		m_errorLabel.text = sb.ToString();
	}

	private bool HasFlag( SortieError flag )
	{
		// Both values become ulong, and the test passes only when every bit of flag is set in
		// m_error; with None (0) the test passes for any error.
		ulong error = Convert.ToUInt64( m_error );
		ulong f = Convert.ToUInt64( flag );

		return ( error & f ) == f;
	}

	[Flags]
	public enum SortieError
	{
		None = 0,
		LimitedLoadout = 1,
		LimitedLoadoutNumber = 2,
		NeedPower = 4,

		All = LimitedLoadout | LimitedLoadoutNumber | NeedPower,
	}
}
