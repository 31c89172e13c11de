/*
 * A singleton that holds the cutscene players and drives the one selected by m_playCutSceneID.
 * Callers prepare assets with LDCutLoadAsset and LDCutSetupAsset, then start a player with
 * LDCutPlay. After that they pause, resume, advance captions, skip, stop or poll that same player.
 * All players are deactivated on Awake and before each play. The camera manager reference is
 * filled in by the camera manager during its own setup.
 */
using UnityEngine;
using System;
using System.Collections;
using OBMEREX;
[System.Serializable]
[AddComponentMenu("BCR/CutScene/BCR_CutScene_Manager")]
[ExecuteInEditMode]
public class BCR_CutScene_Manager : OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager> {


	//カットシーンの再生リスト.
	public BCR_CutScene_Player[]        m_cutScenePlayList;

	//現在再生中のカットシーン.
	public int                          m_playCutSceneID;

	//ログ出力を出すかどうかのフラグ.
	public bool                         m_debugLog;
	//アセット管理クラス.
	public BCR_CutScene_AssetManager    m_assetManager;

	//カメラマネージャー.
	protected BCR_CutScene_CameraManager    m_camera_manager = null;

	//Tips
	public BCR_CutScene_NameDisplay m_active_name = null;
	//============================================
	//static変数.
	public static bool  m_debugAllLog = false;


	/// <summary>
	/// カメラマネージャーの参照を渡す.
	/// </summary>
	public BCR_CutScene_CameraManager CameraManager { get { return m_camera_manager; } }
	/// <summary>
	/// カメラマネージャーを参照へ入れる.
	/// </summary>
	public void EntryCameraManager ( BCR_CutScene_CameraManager value ) {
		m_camera_manager = value;
	}

	//============================================
	private void Awake () {
		// All players start inactive; Awake also registers this manager with the TPS manager when
		// one exists.
		SetCutAllActive ( false );
		//参照を入れる.
		if ( BCR_TPS_Manager.Instance != null ) {
			BCR_TPS_Manager.Instance.EntryCutScene( this );
		}
	}

	private void Update () {
	}
	//============================================
	//CutScene再生関連.
	//============================================
	//事前Load用
	public void LDCutLoadAsset () {
		if ( m_assetManager != null ) {
			m_assetManager.LoadAsset ();
		}
	}

	//事前Load用
	public void LDCutSetupAsset () {
		if ( m_assetManager != null ) {
			m_assetManager.SetupAsset ();
		}
	}

	//開始.
	public void LDCutPlay ( int cutSceneID = 0 ) {
		BCR_CutScene_Player player = GetPlayCutScenePlayer ( cutSceneID );

		if (player != null) {
			SetCutAllActive ( false );
			// The ID is stored before the player starts so every later call targets this player;
			// an invalid ID leaves the previous ID and player untouched.
			m_playCutSceneID = cutSceneID;
			player.SetupCamera();
			player.FadePlay ();
		}
	}

	//いっとめー.
	public void LDCutPause () {
		BCR_CutScene_Player player = GetPlayCutScenePlayer (m_playCutSceneID);
		player.Pause();
		// Pausing stops the cutscene, every iTween and scaled game time together; LDCutResumePlay
		// undoes all three and sets timeScale back to exactly 1 rather than to any earlier value.
		iTween.Pause(); // iTweenを使用したアニメーションもポーズ.
		Time.timeScale = 0f; // ゲーム時間もとめる.
	}

	//再開.
	public void LDCutResumePlay () {
		BCR_CutScene_Player player = GetPlayCutScenePlayer (m_playCutSceneID);
		player.ResumePlay();
		iTweenResume(); //停止しているiTweenを再開する.
		Time.timeScale = 1f; //ゲームの時間を進める.
	}

	/// <summary>
	/// Walks iTween's list of active tweens and, on each target, re-enables every iTween component
	/// still marked running; the others are left as they are.
	/// </summary>
	public void iTweenResume () {
		//現在有効なiTween一覧.
		for ( int i = 0; i < iTween.tweens.Count; i ++ ) {
			//ハッシュ情報を取得.
			Hashtable	item = ( Hashtable ) iTween.tweens[ i ];

			//そのhashをもつゲームオブジェクト.
			GameObject target = ( GameObject ) item[ "target" ];
			Resume ( target );
		}
	}

	public void Resume ( GameObject target ) {
		Component[]	component = target.GetComponents ( typeof ( iTween ) );
		foreach ( iTween c in component ) {

			//iTweenが存在してるなら再開する.
			if ( c.isRunning ) {
				c.enabled = true;
			}
		}
	}
	//終了したか.
	public bool LDIsEndCut () {
		BCR_CutScene_Player player = GetPlayCutScenePlayer ( m_playCutSceneID );
		if ( player != null ) {
			return player.IsFadePlayEnd ();
		}
		// With no valid current player the cutscene counts as ended, so a polling caller is not
		// held up.
		return true;
	}

	//カットシーンのスキップ.
	public void LDCutSkip () {
		BCR_CutScene_Player player = GetPlayCutScenePlayer (m_playCutSceneID );

		if ( player != null ) {
			player.Skip();
		}
	}

	//次のキャプションへ進む.
	public void LDCutNext() {

		BCR_CutScene_Player player = GetPlayCutScenePlayer (m_playCutSceneID );
		if ( player != null ) {

			//Caption取得
			BCR_CutScene_Caption[] captionArray = player.GetComponentsInChildren<BCR_CutScene_Caption>();

			BCR_CutScene_Caption nextCaption = null;	//次のキャプション.

			// Example: with captions at 2, 5 and 9 seconds and a RunningTime of 4, the next
			// caption is the one at 5. The cutscene is then advanced by 5 - 4 - 0.01 = 0.99
			// seconds, which lands just before that caption's fire time.
			float time = player.m_cutScene.RunningTime;	       //現在のカットシーンの時間.

			//全てのキャプションを停止.
			for (int j = 0; j < captionArray.Length; j++){
				if (captionArray[j].IsPlayingCaption()){
					captionArray[j].StopCaption();
				}
			}

			//次のキャプションの比較.
			for (int k = 0; k < captionArray.Length; k++){
				//現在時間より大きいものが対象.
				if (time < captionArray[k].Firetime){
					//まだ判定していない場合.
					if (nextCaption == null){
						nextCaption = captionArray[k];
					}
					//より早く始まるキャプションがあれば入れ替える.
					else if (nextCaption.Firetime > captionArray[k].Firetime){
						nextCaption = captionArray[k];
					}
				}
			}

			if (nextCaption != null){
				//時間指定で更新.
				player.m_cutScene.UpdateCutscene(nextCaption.Firetime - time - 0.01f);
			}
			else{
				//スキップ処理.
				LDCutSkip ();
			}
		}
	}

	//停止.
	public void LDCutStop () {
		BCR_CutScene_Player player = GetPlayCutScenePlayer ( m_playCutSceneID );
		if ( player != null ) {
			player.Stop ();
		}
	}
	//============================================
	public BCR_CutScene_Player GetPlayCutScenePlayer () {
		return m_cutScenePlayList[ m_playCutSceneID ];
	}
	private BCR_CutScene_Player GetPlayCutScenePlayer ( int cutSceneID ) {
		// Returns null for a missing or empty list or for an ID outside 0..Length-1; the callers
		// that check the result then do nothing.
		if ( m_cutScenePlayList == null || m_cutScenePlayList.Length <= 0 || cutSceneID < 0 || cutSceneID >= m_cutScenePlayList.Length ) {
			return null;
		}
		return m_cutScenePlayList[ cutSceneID ];
	}
	public void SetCutActive ( int cutSceneID, bool sw ) {
		if ( m_cutScenePlayList == null || m_cutScenePlayList.Length <= 0 || cutSceneID < 0 || cutSceneID >= m_cutScenePlayList.Length ) {
			return ;
		}
		// This manager's whole hierarchy is activated first and every player is then deactivated,
		// so of all the players only the chosen one ends up with state sw.
		setActiveSelfAll ( gameObject, true );
		SetCutAllActive ( false );
		BCR_CutScene_Player player = m_cutScenePlayList[ cutSceneID ];
		if ( player != null ) {
			player.SetActive( sw );
		}
	}
	public void SetCutAllActive ( bool sw ) {
		if ( m_cutScenePlayList == null || m_cutScenePlayList.Length <= 0 ) {
			return ;
		}
		for ( int i = 0; m_cutScenePlayList != null && i < m_cutScenePlayList.Length; i ++ ) {

			BCR_CutScene_Player data = m_cutScenePlayList[ i ];
			if ( data != null ) {
				data.SetActive( sw );
			}
		}
	}


	public void AutoCollectPlayList () {
	}

	/// <summary>
	/// Recursively sets the active state on g and on every descendant, depth first.
	/// </summary>
	public void setActiveSelfAll ( GameObject g , bool a ) {
		if ( g != null ) {
			g.SetActive( a );

			foreach ( Transform t in g.transform ) {
				setActiveSelfAll( t.gameObject, a );
			}
		}
	}

	//============================================
	//Log.
	public static void TestLog ( string log ) {
		TestLog( m_debugAllLog, log );
	}

	public static void TestLog ( bool out_log, string log ) {
	}
}
