/*
 * Watches the shared asset manager for a recorded load error on each update and opens one error
 * popup per error, offering retry or return to title. m_AssetBundleErrorPopup is the state
 * OnUpdate shares with the handlers. It is cleared on retry and by OnCallbackTitle. The
 * return-to-title handler does not clear it.
 */
using UnityEngine;

using BCR;

public class BCR_AssetManager : OBMEREX_AssetManager
{
	/// <summary>
	/// True while the error popup is up, so OnUpdate does not open a second popup on every frame
	/// that IsError stays true.
	/// </summary>
	private bool m_AssetBundleErrorPopup;
	// Override OBMEREX_AssetManager
	protected override void OnUpdate ()
	{
		// Error登録されていて、ポップアップも出していない時
		if(OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsError() == true && !m_AssetBundleErrorPopup)
		{
			string _messageCode = "AB001";
			
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
			
			// The first callback handles return to title and the second handles retry; the message
			// code is passed to the popup unchanged.
			BCR_PopupManager.Instance.OpenWindow5020( _messageCode, OnAssetBundleErrorPopupReturnTitle, OnAssetBundleErrorPopupRetry );
			m_AssetBundleErrorPopup = true;
		}
	}

	// Asset読み込みエラーポップアップリトライ
	void OnAssetBundleErrorPopupRetry()
	{
		// ポップアップ閉じる
		BCR_PopupManager.Instance.Close();
		
		// アセットバンドル再取得
		OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.Retry();
		// The retry is issued first, then the error is cleared and the guard reset, so OnUpdate
		// opens a new popup only after a fresh error is recorded.
		OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CleanupError();
		m_AssetBundleErrorPopup = false;
	}
	
	// Asset読み込みエラーポップアップタイトルへ戻る
	void OnAssetBundleErrorPopupReturnTitle()
	{
		// ポップアップ閉じる
		BCR_PopupManager.Instance.CloseAll();
		
		// タイトルへ
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TITLE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}
	
	// タイトル戻りコールバック
	public void OnCallbackTitle()
	{
		// Resets the guard after a trip back to title, because OnAssetBundleErrorPopupReturnTitle
		// leaves it set.
		m_AssetBundleErrorPopup = false;
	}
}
