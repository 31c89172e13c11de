/*
 * Loads and then instantiates a cutscene's assets in two phases through the shared asset manager
 * singleton, and LoadAsset must run before SetupAsset. LoadAsset requests each named GameObject
 * and AnimationClip and starts the custom character builds. SetupAsset then uses the finished
 * requests: each GameObject is cloned once per object entry and left inactive, and each clip goes
 * to its entry's target or is stored on the entry. Custom characters are attached by a coroutine
 * that waits frame by frame until each builder and its references are ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using OBMEREX;
using OBMEREX.Asset;
using OBMEREX.Character;

[ExecuteInEditMode]
public class BCR_CutScene_AssetManager : MonoBehaviour {
	public BCR_CutScene_Manager  m_cutSceneManager = null;
	public List<BCR_CutScene_AssetData> m_assetList = new List<BCR_CutScene_AssetData>();
	public List<BCR_CutScene_AssetData> m_assetAnimList = new List<BCR_CutScene_AssetData>();
	public List<BCR_CutScene_ObjectCustomCharacter> m_assetCustomCharacterList = new List<BCR_CutScene_ObjectCustomCharacter>();
	//========================================================
	//Unity
	private void Awake () {
	}

	//========================================================
	//通常アセットロード
	public void LoadAsset () {
		LoadAssetList( m_assetList, typeof(GameObject) );
		LoadAssetList( m_assetAnimList, typeof(AnimationClip) );
		LoadCustomCharacter ();
	}
	private void LoadAssetList ( List<BCR_CutScene_AssetData> AssetList, System.Type type  ) {
		if ( AssetList == null   ) return;
		for ( int i = 0; i < AssetList.Count; i ++ ) {
			// Entries with no asset name are skipped in both phases, so they never get a request.
			if ( string.IsNullOrEmpty( AssetList[ i ].m_assetName )) continue;
			OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset( AssetList[ i ].m_assetName , type );
		}
	}
	private void LoadCustomCharacter () {
		if ( m_assetCustomCharacterList == null ) return;

		for ( int i = 0; i < m_assetCustomCharacterList.Count; i ++ ) {
			//Data取得.
			BCR_CutScene_ObjectCustomCharacter data = m_assetCustomCharacterList[ i ];
			if ( data == null || data.m_builder == null ) {
				continue;
			}
			// Starts the character build for this ID; the setup coroutine later polls the same
			// builder until it is ready.
			data.m_builder.SetupForOutGame( data.m_ID );
		}
	}



	//========================================================
	//Setup
	public void SetupAsset (  ) {
		AssetListSetup();
		AssetAnimListSetup();
		// Started by name as a coroutine because character builds finish over several frames,
		// unlike the two synchronous passes above.
		StartCoroutine( "AssetCustomCharacterListSetup" );
	}

	//通常アセット
	private void AssetListSetup () {
		if ( m_assetList == null   )  return ;
		for ( int i = 0; i < m_assetList.Count; i ++ ) {
			if ( string.IsNullOrEmpty( m_assetList[ i ].m_assetName )) continue;

			OBMEREX_AssetRequest req = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest ( m_assetList[ i ].m_assetName );
			if ( req == null ) continue;
			// A request that is still loading is skipped rather than waited for, so its entries
			// stay unfilled if SetupAsset runs too early, and its request is not unloaded because
			// UnloadRequest is only reached below.
			if ( req.IsDone() == false )  continue;

			GameObject go = req.GetAsset() as GameObject;
			if ( go != null && m_assetList[ i ].m_objectAssetList != null ) {
				for ( int j = 0; j < m_assetList[ i ].m_objectAssetList.Count; j ++ ) {
					// One clone per object entry: an asset listed with three entries yields three
					// instances, one handed to each entry.
					GameObject obj = Instantiate ( go ) as GameObject;
					if ( obj == null ) continue;

					BCR_CutScene_ObjectAsset data = m_assetList[ i ].m_objectAssetList[ j ];
					if ( data == null ) continue;

					Debug.Log ( "LDCS : Load Asset / " + obj.name );
					data.SetChild ( obj.transform );
					// The local transform is reset after SetChild, and the clone is then
					// deactivated until something else turns it on.
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = Vector3.one;
					data.SetTarget ( obj );
					obj.SetActive(false);
				}
			}

			// The request is released once its asset has been cloned for every entry.
			req.UnloadRequest();
		}
	}

	//Animation用
	private void AssetAnimListSetup () {
		if ( m_assetAnimList == null   )  return ;
		for ( int i = 0; i < m_assetAnimList.Count; i ++ ) {
			if ( string.IsNullOrEmpty( m_assetAnimList[ i ].m_assetName )) continue;

			OBMEREX_AssetRequest req = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest ( m_assetAnimList[ i ].m_assetName );
			if ( req == null ) continue;
			if ( req.IsDone() == false )  continue;

			AnimationClip go = req.GetAsset() as AnimationClip;
			if ( go != null && m_assetAnimList[ i ].m_objectAssetList != null ) {
				for ( int j = 0; j < m_assetAnimList[ i ].m_objectAssetList.Count; j ++ ) {
					BCR_CutScene_ObjectAsset data = m_assetAnimList[ i ].m_objectAssetList[ j ];
					if ( data == null ) continue;

					// When the entry has no target, the clip is stored on the entry instead of
					// being added to an Animation.
					GameObject tar = data.GetTarget( true );
					if ( tar == null ) {
						data.SetAnimClip( go );
						continue;
					}
					data.AddAnimationComponentSetting( tar, go );
				}
			}

			req.UnloadRequest();
		}
	}

	//CustomCharacter用
	private IEnumerator AssetCustomCharacterListSetup () {
		if ( m_assetCustomCharacterList == null ) {
			yield return new WaitForEndOfFrame ();
		}
		for ( int i = 0; i < m_assetCustomCharacterList.Count; i ++ ) {
			//Data取得.
			BCR_CutScene_ObjectCustomCharacter data = m_assetCustomCharacterList[ i ];
			if ( data == null || data.m_builder == null ) {
				continue;
			}

			//CustomCharacterの生成が終わるまで待ち.
			while ( data.m_builder.IsReady () == false ) {
				yield return new WaitForEndOfFrame ();
			}

			//参照がない場合
			while ( data.m_objectAsset == null ) {
				yield return new WaitForEndOfFrame ();
			}

			//生成したCustomCharacter参照が無い場合
			while ( data.m_builder.GetCharacter() == null ) {
				yield return new WaitForEndOfFrame ();
			}

			//Animationの下地を設置
			data.m_objectAsset.SetupCustomCharacterAnim( data.m_builder.GetCharacter() );

			//キャラクターの親子関係を設定.
			data.m_builder.GetCharacter().transform.SetParentKeepLocalTransform( data.transform );
		}
	}

	//========================================================
	//EditorUse
	public void AutoCollectAssetList () {
	}

	private void AddAssetListSet ( List<BCR_CutScene_AssetData> AssetList, string assetName, BCR_CutScene_ObjectAsset set_parent ) {
		BCR_CutScene_AssetData data = new BCR_CutScene_AssetData ();
		if ( data != null ) {
			data.m_assetName = assetName;
		}
		AddAssetList( AssetList, data, set_parent );
	}


	private void AddAssetList ( List<BCR_CutScene_AssetData> AssetList, BCR_CutScene_AssetData asset, BCR_CutScene_ObjectAsset asset_data ) {
	}

	public void AutoCollectCustomCharacterAssetList () {
	}
	//========================================================
	//EditorUse
	public void AutoCollectSetupParam () {
	}


	//=================================================================================

}
