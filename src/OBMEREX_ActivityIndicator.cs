/*
 * Shows or hides a loading indicator, choosing between a scene object set in the inspector and the
 * device's native activity indicator. SetEnable passes straight to the private switch. In the
 * Windows and macOS editors the scene object is preferred, but if none is assigned it falls back
 * to the native indicator.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ロード中アイコンを表示する
/// </summary>
public class OBMEREX_ActivityIndicator : OBMEREX_SingletonMonoBehaviour<OBMEREX_ActivityIndicator> {

	[SerializeField]
	private bool m_UseOriginalIndicator;	//!< 自分で用意したインジケータを使う場合

	[SerializeField]
	private GameObject m_OriginalIndicator;	//!< 自分で用意したインジケータ

	public void SetEnable( bool flag )
	{
		__DrawLoadingIcon( flag );
	}

	private void __DrawLoadingIcon( bool flag )
	{
		// ローディングアイコン描画
		bool useOriginalIndicator = m_UseOriginalIndicator;
		if( Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.OSXEditor )
		{
			useOriginalIndicator = true;
		}

		// This check runs after the editor check so that a null object overrides it and SetActive
		// is never called on null.
		if( m_OriginalIndicator == null )
		{
			useOriginalIndicator = false;
		}

		if( flag == true )
		{
			if( useOriginalIndicator == true )
			{
				m_OriginalIndicator.SetActive( true );
			}
			else
			{
				StartCoroutine(CoroutineDrawLoadingIcon());
			}
		}
		else
		{
			if( useOriginalIndicator == true )
			{
				m_OriginalIndicator.SetActive( false );
			}
			else
			{
				Handheld.StopActivityIndicator();
			}
		}
	}

	/// <summary>
	/// ローディングアイコン
	/// </summary>
	IEnumerator CoroutineDrawLoadingIcon()
	{
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Small);

		Handheld.StartActivityIndicator ();
		yield return new WaitForSeconds (0.0f);

	}

}
