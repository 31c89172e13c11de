/*
 * Keeps the home screen's 3D character, its camera and its fade in step, and reuses built
 * character objects through a pool. Build starts a character build with OnCompleteBuild as its
 * callback. When the build finishes, that callback either keeps the character as
 * m_currentCharacter under the character root or parks it in the pool. m_lastCharacterId,
 * m_characters and m_pools are shared by all of these paths. SetTransform tweens the character
 * root and m_camera to a preset layout, and LateUpdate copies m_camera onto the 3D camera each
 * frame. Random home animations, voice playback with lip sync and the fade tween of the character
 * texture all act on the current character.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


//-----------------------------------------------
// アウトゲームで表示するキャラクター(ホームのみ.選択画面はBCR_Character_CustomBuilderObjectにて).
//-----------------------------------------------
public class BCR_OutGame_CharacterController : MonoBehaviour
{
	//-----------------------------------------------
	// common.
	//-----------------------------------------------
	// トランスフォーム変更の種類.
	public enum TransformType
	{
		// なし.
		None			= -1,
		// 真ん中に移動(状態).
		Center,
		// 左に移動(状態).
		Left,
		// 会話に移動.
		Talk,
		// キャラクタ編集の右スライダー時の真ん中にする
		CustomizeCenter		= 110,
		// キャラクタ編集の左スライダー時の真ん中にする
		CustomizeLeft		= 111,
		// リザルトの経験値取得時.
		ResultExpGet		= 200,
		// リザルトのレベルアップ検査時.
		ResultLvUp			= 201,
	};

	/// <summary>
	/// One preset layout. SetTransform uses the first entry whose type matches. position and
	/// rotation apply to the character root, and the camera pair applies to m_camera. Both
	/// rotations are Euler angles in degrees.
	/// </summary>
	[Serializable] public class TransformData
	{
		public TransformType type;							/**<! 変更するトランスフォームのタイプ */
		public Vector3 position = Vector3.zero;				/**<! キャラクタの変更ポジション */
		public Vector3 rotation = Vector3.zero;				/**<! キャラクタの変更ロテーション */
		public Vector3 cameraPosition = Vector3.zero;		/**<! カメラの変更ポジション */
		public Vector3 cameraRotation = Vector3.zero;		/**<! カメラの変更ロテーション */
	};
	

	//-----------------------------------------------
	// inspecter.
	//-----------------------------------------------
	[SerializeField] Transform m_characterTransformRoot = null;
	/// <summary>
	/// Parent for new characters while they build, and for pooled ones. PoolObject puts each object
	/// at this transform's origin.
	/// </summary>
	[SerializeField] Transform m_poolTransform; 
	[SerializeField] UICamera m_camera = null;
	/// <summary>
	/// Has no motion of its own. LateUpdate copies m_camera's local position, rotation and scale
	/// onto it every frame.
	/// </summary>
	[SerializeField] Camera m_threeDCamera = null;
	[SerializeField] UICamera m_uiCamera = null;
	[SerializeField] BoxCollider m_collider = null;
	/// <summary>
	/// Fades the character texture. The Play and Reverse methods drive it, and m_tweenAlphaState
	/// records which direction is running.
	/// </summary>
	[SerializeField] TweenAlpha m_characterTweenAlpha = null;

	// キャラプレハブ.
	[SerializeField] GameObject m_characterPrefab = null;
	
	// アロケータのカーブタイプ.
	[SerializeField] AnimationCurve m_animationCurve = null;
	// カメラ移動のデータ情報.
	[SerializeField] List<TransformData> m_transformData = null;

	// キャラ用画像.
	[SerializeField] UITexture m_characterTexuture = null;
	[SerializeField] UITexture m_menuTexture = null;



	//-----------------------------------------------
	// release member.
	//-----------------------------------------------
	// 管理キャラクタ群(毎回作成されるため).
	List<BCR_OutGame_Character> m_characters = null;
	/// <summary>
	/// The character shown under m_characterTransformRoot. It is assigned only in OnCompleteBuild
	/// and cleared only by PoolCurrentCharacter.
	/// </summary>
	BCR_OutGame_Character	m_currentCharacter = null;
	// 最後に作ったキャラID.
	int m_lastCharacterId = 0;
	// ディレイ.
	float m_delay = 0;
	// 再生中フラグ.
	bool m_anim = false;
	// キャラクタ再生ボイス.
	OBMEREX_AudioObject m_voiceAudioObject = null;



	//-----------------------------------------------
	// ホーム.
	//-----------------------------------------------
	
	// 利用ホームアニメーションID.
	List<HomeAnimationId> m_homeAnimationId = new List<HomeAnimationId>();
	/// <summary>
	/// One home animation parsed from an entry of the form "prev-main" or "main". Each length is
	/// the clip length in seconds, or 0 when the character has no state for that id.
	/// </summary>
	public class HomeAnimationId
	{
		/// <summary>
		/// True only for entries that had a prev part.
		/// </summary>
		public bool isPrev;
		
		/// <summary>
		/// PlayHomeAnimation plays this first, then waits prevLength seconds before main.
		/// </summary>
		public BCR_Character_AnimationId prev;
		public float prevLength;
		
		/// <summary>
		/// Plays immediately for entries without a prev part, or after prev otherwise.
		/// </summary>
		public BCR_Character_AnimationId main;
		public float mainLength;
	};
	
	// 前回のホームアニメーション.
	HomeAnimationId m_lastHomeAnimationId;
	
	// キャラ作成の完了時に呼ばれるコールバック.
	public delegate void OnCompleteCreate( BCR_OutGame_Character _character, bool _builded );
	/// <summary>
	/// Called for every finished build before OnCompleteBuild decides anything, including builds
	/// that are then pooled.
	/// </summary>
	public OnCompleteCreate onCompleteCreate;

	// コルーチン変数.
	private Coroutine m_coroutine;
	
	// list of cache object.
	private List< GameObject > m_pools = new List< GameObject >();
	
	// list of char tween alpha.
	private List< UITweener > m_tweenList = new List< UITweener >();	
	/// <summary>
	/// Play or Reverse while a fade runs, and None after OnEndTweenAlpha. It stops the same
	/// direction from being restarted.
	/// </summary>
	private TweenAlphaState m_tweenAlphaState = TweenAlphaState.None;

	/// <summary>
	/// Direction of the texture fade: Play forward, Reverse backward, None when idle.
	/// </summary>
	public enum TweenAlphaState
	{
		Play,
		Reverse,
		None
	}



	//-----------------------------------------------
	// instance method.
	//-----------------------------------------------
	/*!
	 * @brief中央カメラを取得.
	 */
	public UICamera GetCamera(){ return m_camera; }

	/*!
	 * @brief取得.
	 */
	public BCR_Character_CustomBuilderObject GetBuilder(){ return m_currentCharacter.GetBuilder(); }
	
	/*!
	 * @brief今のキャラを取得.
	 */
	public BCR_OutGame_Character GetCharacter(){ return m_currentCharacter; }

	/*!
	 * @brief取得.
	 */
	public List<BCR_OutGame_Character> GetCharacters(){ return m_characters; }
	
	/*!
	 * @brief取得.
	 */
	public Transform GetCharacterTransformRoot() { return m_characterTransformRoot; }

	/*!
	 * @brief取得.
	 */
	public Transform GetCharacterTransform(){ return (m_currentCharacter != null) ? m_currentCharacter.GetCharacterTransform() : null; }
	
	/*!
	 * @brief最後に構築したキャラのIDを取得.
	 */
	public int GetLastCharacterID(){ return m_lastCharacterId; }

	/*!
	 * @brief遅延を設定.
	 */
	public void SetDelay( float _delay ){ m_delay = _delay; }

	/*!
	 * @brief配置変更のアニメーションが再生中かの判定.
	 */
	public bool IsPlayingAnimationMoveScene()
	{
		// SetTransform fills m_tweenList with the camera and character tweens. A tweener disables
		// itself when it finishes, so this stays true until all of them are done.
		if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_tweenList) ){ return false; }
		return m_tweenList.Any( c => c.enabled );
	}

	/*!
	 *! @brief getALpha.
	 */
	public float GetCharacterAlpha() { return m_characterTweenAlpha.value; }
	
	/*!
	 * @brief配置を指定の状態に変更.
	 */
	public void SetPositionSide()
	{
		SetTransform( TransformType.Left );
	}

	/*!
	 * @brief配置を指定の状態に変更.
	 */
	public void SetPositionCenter()
	{
		SetTransform( TransformType.Center );
	}

	/*!
	 * @brief指定したトランスフォームへ切り替え設定.
	 */
	public void SetTransform(TransformType _transformType, bool _isImmediately = false)
	{
		// None, or a type with no entry in m_transformData, leaves everything unchanged.
		if(_transformType == TransformType.None){ return; }
		var data = m_transformData.Find(c => c.type == _transformType);
		if(data != null)
		{
			// Clearing the list first means only this move's four tweens are tracked.
			m_tweenList.Clear();

			// ダイナミックボーンを無効にする.
			if(m_currentCharacter != null)
			{
				// Dynamic bones stay off while the root moves. Update turns them back on through
				// m_anim once every tween has finished.
				m_currentCharacter.SetEnableDynamicBone(false);
			}
			
			m_anim = true;
			SetCharacter(data.position, data.rotation, m_delay, _isImmediately);
			SetCamera(data.cameraPosition, data.cameraRotation, m_delay, _isImmediately);
			// A delay set by SetDelay applies to one move only.
			m_delay = 0;
		}
	}

	/*!
	 * @brief カメラのトランスフォーム変更.
	 */
	private void SetCamera(Vector3 _position, Vector3 lotation, float _delay = 0f, bool _isImmediately = false)
	{
		// The duration comes from the parameter table. With _isImmediately the duration becomes 0,
		// but _delay is still applied.
		var duration = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		if(_isImmediately) { duration = 0; }
		// Begin tweens from the object's current value, so a move started mid-tween continues from
		// wherever it is.
		var t1 = TweenPosition.Begin(m_camera.transform.gameObject, duration, _position);
		t1.delay = _delay;
		t1.animationCurve = m_animationCurve;
		m_tweenList.Add(t1);
		
		var t2 = TweenRotation.Begin(m_camera.transform.gameObject, duration, Quaternion.Euler(lotation));
		t2.delay = _delay;
		t2.animationCurve = m_animationCurve;
		m_tweenList.Add(t2);
	}

	/*!
	 * @brief キャラクタのトランスフォーム変更.
	 */
	private void SetCharacter(Vector3 _position, Vector3 lotation, float _delay = 0f, bool _isImmediately = false)
	{
		// The same timing rules as SetCamera, applied to the character root instead of the camera.
		var duration = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.SCENE_ANIM_DURATION);
		if(_isImmediately) { duration = 0; }
		var t1 = TweenPosition.Begin(m_characterTransformRoot.gameObject, duration, _position);
		t1.delay = _delay;
		t1.animationCurve = m_animationCurve;
		m_tweenList.Add(t1);
		
		var t2 = TweenRotation.Begin(m_characterTransformRoot.gameObject, duration, Quaternion.Euler(lotation));
		t2.delay = _delay;
		t2.animationCurve = m_animationCurve;
		m_tweenList.Add(t2);
	}
	


	//-----------------------------------------------
	// override MonoBehaviour.
	//-----------------------------------------------
	private void Awake()
	{
		// Survives scene loads and registers itself with the out-game manager. m_characters exists
		// only from here, so Build and Update rely on Awake having run.
		DontDestroyOnLoad( gameObject );
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.NotifyCharacter(this);
		m_characters = new List<BCR_OutGame_Character>();
	}

	private void Update()
	{
		// In the character change scene, every character still building gets its progress bar
		// shown and updated each frame.
		if(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == BCR_SceneManager.SCENE_ID.CHARACTERCHANGE
		   && !OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_characters))
		{
			foreach(var character in m_characters)
			{
				if(character.IsBuild())
				{
					OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetActiveProgressBar( character.GetCharacterID(), true );
					OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetProgressBar( character.GetCharacterID(), character.GetProgress() );
				}
			}
		}
		
		
		// m_anim is set by SetTransform. It is cleared here once the move tweens have ended, so
		// bones are re-enabled only once per move.
		if( m_anim && !IsPlayingAnimationMoveScene() )
		{
			// ダイナミックボーンを有効にする.
			if( m_currentCharacter != null )
			{
				m_currentCharacter.SetEnableDynamicBone( true );
			}
			
			m_anim = false;
		}
	}

	private void LateUpdate()
	{
		// Local values are copied, so the two cameras match relative to their own parents.
		m_threeDCamera.transform.localPosition = m_camera.transform.localPosition;
		m_threeDCamera.transform.localRotation = m_camera.transform.localRotation;
		m_threeDCamera.transform.localScale = m_camera.transform.localScale;
	}

	private void OnDestroy()
	{
		// Releases the texture references held by the two UI textures when this object is
		// destroyed.
		m_characterTexuture.mainTexture = null;
		m_menuTexture.mainTexture = null;
		
		// ホームのアニメーションID.
		m_homeAnimationId.Clear();
	}

	/*!
	 * @brief キャラ作成完了時にコールバック.
	 */
	private void OnCompleteBuild( BCR_OutGame_Character _character, bool _builded )
	{
		// Listeners hear about every completed build, even ones the checks below then discard.
		if(onCompleteCreate != null){ onCompleteCreate( _character, _builded ); }
	
		// キャラ生成中に別のキャラが選択されていたら無視.
		if( m_lastCharacterId != _character.GetCharacterID() )
		{
			PoolObject(_character.gameObject);
			return;
		}

		// キャラクターチェンジの画面が開いているのならスルー.
		if(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() != BCR_SceneManager.SCENE_ID.CHARACTERCHANGE)
		{
			// 装備しているキャラと違っても無視.
			int euipCharacterID = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
			if( euipCharacterID != _character.GetCharacterID() )
			{
				PoolObject(_character.gameObject);
				return;
			}
		}
		
		// 古いキャラをプールに戻す.
		PoolCurrentCharacter();

		// 新しい情報に差し替え.
		m_currentCharacter = _character;
		// Bones are off while the object is reparented and reset to the root's origin, then turned
		// back on after.
		m_currentCharacter.SetEnableDynamicBone(false);
		
		// 現在のキャラへ入れ替え.
		var obj = m_currentCharacter.gameObject.transform;
		obj.SetParent(m_characterTransformRoot);
		obj.SetLocalPosition(0, 0, 0);
		obj.localRotation = Quaternion.identity;
		
		m_currentCharacter.SetEnableDynamicBone(true);


		// キャラアルファ再生.
		if(_builded) { PlayTweenAlphaCharaTex(); }
		else
		{
			// ベーシックの場合遅延させる.
			Invoke("InvokePlayTweenAlphaCharaTex", 0.25f);
		}
	}
	
	/// <summary>
	/// Target of Invoke in OnCompleteBuild. Invoke calls it by name, so renaming it stops the
	/// delayed fade.
	/// </summary>
	private void InvokePlayTweenAlphaCharaTex()
	{
		PlayTweenAlphaCharaTex();
	}

	/*!
	 * @brief 構築済みチェック.
	 */
	public bool IsBuildedCharacters()
	{
		if(!OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_characters))
		{
			// True only when every created character reports IsBuilded. With no characters
			// created, it also returns true.
			return m_characters.All( c => c.IsBuilded() );
		}
		// キャラは一つも作われていない場合, 完了扱いにする.
		return true;
	}

	/*!
	 * @brief 指定のキャラでビルド開始.
	 * _characterId, キャラID.
	 * _headID, 顔ID.
	 * _bodyID, 体ID.
	 * _accessoryID, 装飾ID.
	 * _userID, このキャラを所有しているユーザーのID.
	 */
	public void Build(int _characterID, int _headID, int _bodyID, int _accessoryID, int _userID)
	{
		// 同じキャラなら処理しない.
		if( m_lastCharacterId == _characterID ){ return; }
		
		// キャラ情報 存在しない ID が指定されたら, 作成を破棄.
		var listCharacter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_characterID);
		// An id with no character data returns before m_lastCharacterId changes. Calls repeating
		// the last id return even earlier, so repeating Build while that id is still building does
		// nothing.
		if(listCharacter == null){ return; }

		// キャラIDを格納.
		m_lastCharacterId = _characterID;
		// The home animation list belongs to one character. PlayHomeAnimation rebuilds it on
		// demand.
		m_homeAnimationId.Clear();

		// 再構築, 作成が終わっていない可能性を忘れない.
		if(m_currentCharacter == null || m_currentCharacter.GetCharacterID() != m_lastCharacterId)
		{
			// An id never created before gets a new instance, and a known id is taken from the
			// pool. A known id that is not pooled, such as one still building, yields null, and
			// nothing is built.
			GameObject targetObj = null;
			bool isPooled = false;
			// get chara.
			if(!m_characters.Any( c => c.GetCharacterID() == _characterID ))
			{
				// instance character.
				targetObj = Instantiate(m_characterPrefab) as GameObject;
				// New instances stay under the pool transform until OnCompleteBuild moves them to
				// the root.
				targetObj.transform.parent = m_poolTransform;
			}
			else
			{
				targetObj = GetPooledObject(_characterID);
				isPooled = true;
			}
			
			if(targetObj != null)
			{
				// Pooled objects go straight under the character root.
				if(isPooled){ targetObj.transform.parent = m_characterTransformRoot; }
				// For example, character 12 owned by user 34 is named "chara12_user34".
				targetObj.name = string.Format("chara{0}_user{1}", _characterID, _userID);
				targetObj.transform.localPosition = Vector3.zero;
				targetObj.transform.localRotation = Quaternion.identity;
				targetObj.transform.localScale = Vector3.one;
			
				// 生成.
				var character = targetObj.GetComponent<BCR_OutGame_Character>();
				// OnCompleteBuild runs when the build ends. Only new instances are added to
				// m_characters, because pooled ones are already listed.
				character.Build(
					_characterID,
					_headID,
					_bodyID,
					_accessoryID,
					_userID,
					OnCompleteBuild
				);
				
				// キャラ ダイナミックボーン有効化.
				if(isPooled){ character.SetEnableDynamicBone(true); }
				else{ m_characters.Add(character); }
			}
		}
	}

	/*!
	 * @brief 指定のキャラのビルド完了かどうか.
	 */
	public bool IsBuilded( int _characterId )
	{
		// Returns false for ids that were never created or were removed by DestoryPool.
		var character = m_characters.FirstOrDefault( c => c.GetCharacterID() == _characterId );
		if( character == null ){ return false; }
		return character.IsBuilded();
	}

	/*!
	 * @brief 指定のキャラのビルド中かどうか.
	 */
	public bool IsBuild( int _characterId )
	{
		// Uses the same lookup as IsBuilded. Unknown ids return false.
		var character = m_characters.FirstOrDefault( c => c.GetCharacterID() == _characterId );
		if( character == null ){ return false; }
		return character.IsBuild();
	}

	/*!
	 * @brief BCR_OutGame_Characterのビルダーの用意が完了しているかの判定.
	 */
	public bool IsReadyBuilder()
	{
		// With no current character, the builder is reported as not ready.
		if( m_currentCharacter != null ){ return m_currentCharacter.IsReadyBuilder(); }
		return false;
	}

	/*!
	 * @brief キャラ表示テクスチャのアルファを変更開始.
	 */
	public void PlayTweenAlphaCharaTex()
	{
		// Repeating the running direction is ignored. Calling the other direction turns the fade
		// around.
		if(m_tweenAlphaState == TweenAlphaState.Play){ return; }
		m_characterTweenAlpha.SetOnFinished( OnEndTweenAlpha );
		m_characterTweenAlpha.PlayForward();
		m_tweenAlphaState = TweenAlphaState.Play;
	}
	
	/*!
	 * @brief キャラ表示テクスチャのアルファをスキップ.
	 */
	public void SkipTweenAlphaCharaTex()
	{
		// Jumps the value to the tween's end value and resets the state to None, so a later Play
		// or Reverse is not ignored.
		m_characterTweenAlpha.value = m_characterTweenAlpha.to;
		OnEndTweenAlpha();
	}
	
	/*!
	 * @brief キャラ表示テクスチャのアルファを変更開始.
	 */
	public void PlayTweenAlphaReverseCharaTex()
	{
		// Mirror of PlayTweenAlphaCharaTex, ignored only while a reverse fade is already running.
		if(m_tweenAlphaState == TweenAlphaState.Reverse){ return; }
		m_characterTweenAlpha.SetOnFinished( OnEndTweenAlpha );
		m_characterTweenAlpha.PlayReverse();
		m_tweenAlphaState = TweenAlphaState.Reverse;
	}
	
	
	/*!
	 * @brief when end tween alpha.
	 */
	private void OnEndTweenAlpha()
	{
		// Finishing or skipping either direction leaves the state at None.
		m_tweenAlphaState = TweenAlphaState.None;
	}



	/*!
	 * @brief Tweenがまだ動いているかの判定.
	 */
	public bool IsPlayTweenAlphaCharaTex() { return m_characterTweenAlpha.enabled; }



	/*!
	 * @brief キャラの装備鎧変更.
	 */
	public void ChangeArmour(int _armourID)
	{
		// Does nothing while no character has finished building.
		if(m_currentCharacter != null)
		{
			m_currentCharacter.ChangeArmour(_armourID);
		}
	}
	
	/*!
	 * @brief 現在のキャラクタを有効化.
	 */
	public void ActiveCharacter()
	{
		if(m_currentCharacter != null)
		{
			m_currentCharacter.ActiveCharacter();
		}
	}
	
	/*!
	 * @brief 現在のキャラクタを無効化.
	 */
	public void DeactiveCharacter()
	{
		if(m_currentCharacter != null)
		{
			m_currentCharacter.DeactiveCharacter();
		}
	}
	
	/*!
	 * @brief 現在のキャラクタを破棄.
	 */
	public void DestoryCharacter()
	{
		if(m_currentCharacter != null)
		{
			m_currentCharacter.DestoryCharacter();
		}
	}
	
	/*!
	 * @brief 現在のキャラクタでアニメーションを再生.
	 */
	public void PlayAnimation(BCR_Character_AnimationId _animId)
	{
		// Stops a running home animation sequence before playing _animId. With no current
		// character, nothing is stopped or played.
		if(m_currentCharacter != null)
		{
			// ホームアニメーションプレイ中は中断.
			if(m_coroutine != null){ StopCoroutine(m_coroutine); }
			
			m_currentCharacter.PlayAnimation(_animId);
		}
	}

	/*!
	 * @brief 現在のキャラクタでアニメーションを再生中か確認.
	 */
	public bool IsPlayingAnimation( BCR_Character_AnimationId _animId )
	{
		if(m_currentCharacter != null)
		{
			return m_currentCharacter.IsPlayingAnimation( _animId );
		}
		return false;
	}



	/*!
	 * @brief ホーム画面のアニメーション実行.
	 */
	public BCR_OutGame_CharacterController.HomeAnimationId PlayHomeAnimation()
	{
		if(m_currentCharacter != null)
		{
			// アニメーションリストの作成.
			if(OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_homeAnimationId))
			{
				// Built from the equipped character's parameters. Each entry's parts are enum
				// member names, and Enum.Parse throws if a part is not one.
				var characterData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
				var animDataAry = characterData.GetParam().home_animation_id;
				
				if(animDataAry.Length > 0)
				{
					int animDataAryLength = animDataAry.Length;

					for(int i = 0; i < animDataAryLength; ++i)
					{
						// Example: "A-B" gives prev A and main B with isPrev true, while "B" gives
						// main B only. Entries with more than one '-' keep the default prev and
						// main values.
						var data = animDataAry[i].Split('-');
						var homeAnim = new HomeAnimationId();
						if(data.Length == 2)
						{
							homeAnim.prev = (BCR_Character_AnimationId)System.Enum.Parse(typeof(BCR_Character_AnimationId), data[0]);
							var animStatePre = m_currentCharacter.GetAnimationState(homeAnim.prev);
							homeAnim.prevLength = animStatePre != null ? animStatePre.length : 0;
							homeAnim.main = (BCR_Character_AnimationId)System.Enum.Parse(typeof(BCR_Character_AnimationId), data[1]);
							homeAnim.isPrev = true;
						}
						else if(data.Length == 1)
						{
							homeAnim.main = (BCR_Character_AnimationId)System.Enum.Parse(typeof(BCR_Character_AnimationId), data[0]);
							homeAnim.prevLength = 0;
							homeAnim.isPrev = false;
						}
						var animStateMain = m_currentCharacter.GetAnimationState(homeAnim.main);
						homeAnim.mainLength = animStateMain != null ? animStateMain.length : 0;
						m_homeAnimationId.Add(homeAnim);
					}
				}
			}

			// 前回のアニメーション以外のアニメーションをランダムにプレイする.
			var selectAry = m_homeAnimationId.FindAll(x => x != m_lastHomeAnimationId);
			if(selectAry.Count == 0){ selectAry = m_homeAnimationId; }
			if(selectAry.Count == 0){ return null; }
			// The upper bound is exclusive for ints, so index is always within selectAry.
			int index = UnityEngine.Random.Range(0, selectAry.Count);
			var animId = selectAry[index];
			m_lastHomeAnimationId = animId;
			
			if(animId.isPrev)
			{
				Debug.Log("PlayHomeAnimation(select)=" + m_lastHomeAnimationId.main + " , prev=" + m_lastHomeAnimationId.prev);
				// The coroutine plays prev, waits prevLength seconds, then plays main, and it is
				// stored so PlayAnimation can stop it.
				m_coroutine = StartCoroutine(CoroutinePlayHomeAnimation(m_lastHomeAnimationId.prev, m_lastHomeAnimationId.main, m_lastHomeAnimationId.prevLength));
			}
			// prevなし, コルーチン不要.
			else
			{
				Debug.Log("PlayHomeAnimation(select)=" + m_lastHomeAnimationId.main + " , prev=None");
				PlayAnimation(m_lastHomeAnimationId.main);
				// No sequence is running, so there is nothing for PlayAnimation to stop later.
				m_coroutine = null;
			}
			
			return m_lastHomeAnimationId;
		}
		return null;
	}

	/// <summary>
	/// _wait is the prev clip length, so main starts as prev ends.
	/// </summary>
	private IEnumerator CoroutinePlayHomeAnimation(BCR_Character_AnimationId _animId1, BCR_Character_AnimationId _animId2, float _wait)
	{
		// 前回のアニメーションをプレイ.
		PlayAnimation(_animId1);
		// アニメーションに合わせて待機.
		yield return new WaitForSeconds(_wait);
		// 今回のアニメーションをプレイ.
		PlayAnimation(_animId2);
		m_coroutine = null;
	}



	/*!
	 * @brief 通常カメラでのキャラクタ表情変更.
	 */
	public void PlayFacialAnimation(BCR_Character_FacialAnimation.Expression _expression)
	{
		if(m_currentCharacter != null)
		{
			m_currentCharacter.PlayFacialAnimation(_expression);
		}
	}



	/*!
	 * @brief キャラにリップシンクを設定.
	 */
	public void SetLipSync(bool _enabled)
	{
		if(m_currentCharacter != null)
		{
			m_currentCharacter.SetLipSync(_enabled);
		}
	}



	/*!
	 * @brief キャラのトップ2画面での会話開始.
	 */
	public void PlayTop2Voice(bool _isEvent, bool _isTicket)
	{
		if(m_currentCharacter != null)
		{
			// A voice that is still playing is never restarted or replaced.
			if(m_voiceAudioObject != null)
			{
				AudioObject audioObject = m_voiceAudioObject.GetAudioObject();
				if(audioObject != null && audioObject.IsPlaying()) { return; }
			}
				
			// Starts the voice for the current character id, then watches it so lip sync follows
			// playback.
			m_voiceAudioObject = BCR_AudioManager.PlayTop2Voice(m_currentCharacter.GetCharacterID(), _isEvent, _isTicket);
			StartCoroutine(CoroutinePlayVoice());
		}
	}
	
	/*!
	 * @brief キャラのボイスを停止.
	 */
	public void StopVoice( float _fadeoutLength )
	{
		// Returns quietly when no voice was started or its audio object is gone. Otherwise it
		// fades the voice out and turns lip sync off.
		if(m_voiceAudioObject == null) { return; } 
		AudioObject audioObject = m_voiceAudioObject.GetAudioObject();
		if(audioObject == null) { return; } 
		
		if(audioObject.IsPlaying())
		{
			audioObject.Stop( _fadeoutLength );
		}
		
		StopAutoLipSync();
		SetLipSync(false);
	}

	/*!
	 * @brief停止.
	 */
	public void StopAutoLipSync()
	{
		if(GetCharacter() == null){ return; }
		m_voiceAudioObject = null;
		StopCoroutine(CoroutinePlayVoice());
	}

	private IEnumerator CoroutinePlayVoice()
	{
		// Lip sync turns on, then the loop checks each frame until the voice stops or its audio
		// object disappears.
		if(m_voiceAudioObject != null && m_voiceAudioObject.GetAudioObject() != null)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController().SetLipSync(true);
			
			while(true)
			{
				if(m_voiceAudioObject == null){ break; }
				if(m_voiceAudioObject.GetAudioObject() == null){ break; }
				if(!m_voiceAudioObject.GetAudioObject().IsPlaying()){ break; }
				yield return null;
			}

			// 最後に止めたオーディオの場合.
			if(m_voiceAudioObject != null && m_voiceAudioObject.GetAudioObject() != null)
			{
				SetLipSync(false);
			}
		}
	}



	/*!
	 * @brief アニメーション再生.
	 */
	public void PlayAnimation(string anima)
	{
		Debug.Log("play animation " + anima );
	}

	/*!
	 * @brief 有効にする.
	 */
	public void Acitive(){ gameObject.SetActive(true); }

	/*!
	 * @brief 無効にする.
	 */
	public void Deactive(){ gameObject.SetActive(false); }

	/*!
	 * @brief 破棄する.
	 */
	public void Destroy(){ Destroy( gameObject ); }
	
	
	
	/*!
	 * @brief 生成したキャラをプールする.
	 */
	public void PoolCurrentCharacter()
	{
		// The character stays in m_characters, so a later Build with its id takes it from the
		// pool.
		if(m_currentCharacter != null)
		{
			m_currentCharacter.SetEnableDynamicBone(false);
			PoolObject(m_currentCharacter.gameObject);
			m_currentCharacter = null;
		}
	}
	
	/*!
	 * @brief プールしたキャラを破壊する.
	 */
	public void DestoryPool()
	{
		// Pooled characters are also removed from m_characters, so a later Build with their id
		// creates a new instance.
		if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_pools) ){ return; }
		foreach( var pool in m_pools )
		{
			m_characters.Remove( pool.GetComponent<BCR_OutGame_Character>() );
			Destroy( pool );
		}
		m_pools.Clear();
	}
	
	/*!
	 * @brief プールされたキャラクタを取得.
	 */
	private GameObject GetPooledObject( int _characterId )
	{
		if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty(m_pools) ){ return null; }
		
		GameObject ret = null;
		
		// Takes the first pooled object with a matching id, activates it and removes it from the
		// pool. Returns null when the id is not pooled.
		foreach( var pool in m_pools )
		{
			var chara = pool.GetComponent<BCR_OutGame_Character>();
			if(chara != null)
			{
				if( chara.GetCharacterID() == _characterId ){ ret = pool; }
				if(ret != null){ break; }
			}
		}
		
		if(ret == null){ return null; }
		ret.SetActive(true);
		m_pools.Remove(ret);
		
		return ret;
	}
	
	/*!
	 * @brief プールにキャラクタを戻す.
	 */
	private void PoolObject( GameObject _obj )
	{
		// Objects are parked at the pool transform's origin and stay listed in m_characters.
		if(m_pools == null){ m_pools = new List<GameObject>(); }
		_obj.transform.parent = m_poolTransform;
		_obj.transform.SetLocalPosition(0, 0, 0);
		m_pools.Add( _obj );
	}
};
