using System;
using UnityEngine;

/// <summary>
/// Wraps one customisable character. Build starts it, LateUpdate moves it from Build to BuildNext
/// after the builder is ready, then to Idle about 0.3 s later, when the completion callback fires.
/// </summary>
public class BCR_OutGame_Character : MonoBehaviour
{
	/// <summary>
	/// ステート.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// 準備待ち.
		/// </summary>
		Ready,

		/// <summary>
		/// 待機.
		/// </summary>
		Idle,

		/// <summary>
		/// ビルド中.
		/// </summary>
		Build,

		/// <summary>
		/// ビルド追加完了待ち.
		/// </summary>
		BuildNext,

		/// <summary>
		/// 装備変更.
		/// </summary>
		ChangeArmour,
	}

	/// <summary>
	/// ビルダー.
	/// </summary>
	[SerializeField]
	private BCR_Character_CustomBuilderObject m_builder = null;

	/// <summary>
	/// キャラクター.
	/// </summary>
	private BCR_Character_Custom m_character = null;

	/// <summary>
	/// キャラクターのダイナミックボーン.
	/// </summary>
	private BCR_Character_DynamicBone[] m_dynamicBones = null;
	
	/// <summary>
	/// キャラクターID.
	/// </summary>
	private int m_characterId = -1;

	/// <summary>
	/// 頭ID.
	/// </summary>
	private int m_headId = -1;

	/// <summary>
	/// 体ID.
	/// </summary>
	private int m_bodyId = -1;

	/// <summary>
	/// 装飾ID.
	/// </summary>
	private int m_accessoryId = -1;

	/// <summary>
	/// ユーザーID.
	/// </summary>
	private int m_userId = -1;

	/// <summary>
	/// 前ステート.
	/// </summary>
	private State m_preState = State.Ready;

	/// <summary>
	/// ステート.
	/// </summary>
	private State m_state = State.Ready;

	/// <summary>
	/// ビルド時間.
	/// </summary>
	private float m_buildTime = 0.0f;
	
	/// <summary>
	/// ビルド完了.
	/// </summary>
	private bool m_builded = false;

	/// <summary>
	/// リップシンクしてるか.
	/// </summary>
	private bool m_lipSync = false;

	/// <summary>
	/// 完了コールバック.
	/// </summary>
	private System.Action<BCR_OutGame_Character, bool> m_onCompleteBuild = null;

	/// <summary>
	/// ビルダーの取得.
	/// </summary>
	/// <returns>ビルダー.</returns>
	public BCR_Character_CustomBuilderObject GetBuilder()
	{
		return m_builder;
	}

	/// <summary>
	/// キャラクターの取得.
	/// </summary>
	/// <returns>キャラクター.</returns>
	public BCR_Character_Custom GetCharacter()
	{
		return m_character;
	}

	/// <summary>
	/// キャラクターIDの取得.
	/// </summary>
	/// <returns>キャラクターID.</returns>
	public int GetCharacterID()
	{
		return m_characterId;
	}

	/// <summary>
	/// ユーザーIDの取得.
	/// </summary>
	/// <returns>ユーザーID.</returns>
	public int GetUserID()
	{
		return m_userId;
	}

	/// <summary>
	/// キャラクターのTransform取得.
	/// </summary>
	/// <returns>キャラクターのTransform.</returns>
	public Transform GetCharacterTransform()
	{
		return (m_character != null ? m_character.transform : null);
	}

	/// <summary>
	/// 進捗の取得.
	/// </summary>
	/// <returns>進捗.</returns>
	public float GetProgress()
	{
		return m_builder.GetProgress();
	}

	/// <summary>
	/// ダイナミックボーン有効無効.
	/// </summary>
	/// <param name="_enabled">有効ならtrue.</param>
	public void SetEnableDynamicBone( bool _enabled )
	{
		// The lookup is repeated on every call so that bones added by armour changes are included.
		// This throws if m_character is null.
		m_dynamicBones = m_character.gameObject.GetComponentsInChildren<BCR_Character_DynamicBone>();

		if( m_dynamicBones.IsNullOrEmpty() == false )
		{
			foreach( BCR_Character_DynamicBone bone in m_dynamicBones )
			{
				if( bone != null )
				{
					bone.enabled = _enabled;
				}
			}
		}
	}

	/// <summary>
	/// 生成を待っているか.
	/// </summary>
	/// <returns>生成を待っているならtrue.</returns>
	public bool IsReady()
	{
		return (m_state == State.Ready);
	}

	/// <summary>
	/// 待機中か.
	/// </summary>
	/// <returns>待機中ならtrue.</returns>
	public bool IsIdle()
	{
		return (m_state == State.Idle);
	}

	/// <summary>
	/// 生成中か.
	/// </summary>
	/// <returns>生成中ならtrue.</returns>
	public bool IsBuild()
	{
		return (m_state == State.Build);
	}

	/// <summary>
	/// 生成完了しているか.
	/// </summary>
	/// <returns>生成完了していたらtrue.</returns>
	public bool IsBuilded()
	{
		return m_builded;
	}

	/// <summary>
	/// リップシンク中か.
	/// </summary>
	/// <returns>リップシンク中ならtrue.</returns>
	public bool IsLipSync()
	{
		return m_lipSync;
	}

	/// <summary>
	/// 更新前の処理.
	/// </summary>
	private void Awake()
	{
		m_state = State.Ready;

		// ユーザーIDの初期化.
		m_userId = -1;
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void LateUpdate()
	{
		if( m_state == State.Build )
		{
			// ビルドの準備が完了したか.
			if( m_builder.IsReady() )
			{
				// キャラクターを取得.
				GameObject character = m_builder.GetCharacter();
				// The built object survives scene loads, but it is then parented under this
				// object, so its lifetime follows this object from then on.
				DontDestroyOnLoad(character);

				if( character != null )
				{
					m_character = character.GetComponent<BCR_Character_Custom>();
					character.transform.parent = this.transform;
					character.transform.localPosition = Vector3.zero;
					character.transform.localRotation = Quaternion.identity;
				}

				// Dynamic bones stay off while the character snaps to the origin, so the physics
				// does not react to the reparenting jump.
				SetEnableDynamicBone( false );

				// Real time is used so the wait still passes when Time.timeScale is 0.
				m_buildTime = Time.realtimeSinceStartup;
				m_state = State.BuildNext;
			}
		}
		else if( m_state == State.BuildNext )
		{
			float time = Time.realtimeSinceStartup - m_buildTime;

			// ちょっと待つ.
			if( time > 0.3f )
			{
				m_builded = true;

				SetEnableDynamicBone( true );

				if( m_onCompleteBuild != null )
				{
					m_onCompleteBuild(this, false);
				}

				m_state = State.Idle;
			}
		}
		else if( m_state == State.ChangeArmour )
		{
		}
	}

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="_characterID">キャラクターID.</param>
	/// <param name="_headID">頭ID.</param>
	/// <param name="_bodyID">体ID.</param>
	/// <param name="_accessoryID">装飾ID.</param>
	/// <param name="_userID">ユーザーID.</param>
	/// <param name="_onCompleteBuild">生成完了コールバック.</param>
	public void Build(int _characterID, int _headID, int _bodyID, int _accessoryID, int _userID, System.Action<BCR_OutGame_Character, bool> _onCompleteBuild)
	{
		m_userId = _userID;

		m_headId = _headID;
		m_bodyId = _bodyID;
		m_accessoryId = _accessoryID;
		m_characterId = _characterID;

		// The callback is always replaced, even if the build is already running. The newest caller
		// is the one notified.
		m_onCompleteBuild = _onCompleteBuild;

		// A second Build while one is running keeps the first setup, even though the IDs above
		// were overwritten.
		if( m_state == State.Build )
		{
			return;
		}

		// Once built, later calls do not rebuild. They report through the callback with true,
		// meaning it was already built.
		if( m_builded == true )
		{
			if( m_onCompleteBuild != null )
			{
				m_onCompleteBuild(this, true);
			}
			return;
		}

		// A negative head, body and accessory ID together means the character's default parts are
		// used.
		if( m_headId < 0 && m_bodyId < 0 && m_accessoryId < 0 )
		{
			m_builder.SetupForOutGame( m_characterId );
		}
		else
		{
			m_builder.SetupForOutGame( m_characterId, m_headId, m_bodyId, m_accessoryId );
		}
		m_state = State.Build;
	}

	/// <summary>
	/// 装備変更.
	/// </summary>
	/// <param name="_armourID">装備ID.</param>
	public void ChangeArmour( int _armourID )
	{
		if( m_builder != null && m_character != null )
		{
			m_builder.ChangeArmour( _armourID );
		}
	}

	/// <summary>
	/// 有効化.
	/// </summary>
	public void ActiveCharacter()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// 無効化.
	/// </summary>
	public void DeactiveCharacter()
	{
		this.gameObject.SetActive(false);
	}

	public void DestoryCharacter()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// アニメーション再生.
	/// </summary>
	/// <param name="_animId">アニメーションID.</param>
	public void PlayAnimation( BCR_Character_AnimationId _animId )
	{
		if( m_builder != null && m_character != null )
		{
			m_character.PlayAnimation( _animId );
		}
	}

	public void PlayAnimation(String anima)
	{
		// Enum.Parse throws if the string is not a member name of BCR_Character_AnimationId.
		BCR_Character_AnimationId animationId = (BCR_Character_AnimationId)Enum.Parse(typeof(BCR_Character_AnimationId), anima);
		PlayAnimation(animationId);


		Debug.Log("play animation " + anima);
	}

	/// <summary>
	/// アニメーションステート取得.
	/// </summary>
	/// <param name="_animId">アニメーションID.</param>
	/// <returns>アニメーションステート.</returns>
	public AnimationState GetAnimationState( BCR_Character_AnimationId _animId )
	{
		if( m_builder != null && m_character != null )
		{
			// The animation ID is used as an index. An ID beyond the list length throws instead of
			// returning null.
			BCR_Character.AnimationProperty prop = m_character.animationPropertyList[(int)_animId];
			if( string.IsNullOrEmpty( prop.clipName ) )
			{
				Debug.LogError( "Unresist character aniamtion = " + _animId );
				return null;
			}

			Animation anim = m_character.GetComponent<Animation>();
			if( anim != null )
			{
				return anim[prop.clipName];
			}
		}

		return null;
	}
	
	/// <summary>
	/// アニメーション再生中か.
	/// </summary>
	/// <param name="_animId">アニメーションID.</param>
	public bool IsPlayingAnimation( BCR_Character_AnimationId _animId )
	{
		if( m_builder != null && m_character != null )
		{
			BCR_Character.AnimationProperty prop = m_character.animationPropertyList[(int)_animId];
			if( string.IsNullOrEmpty( prop.clipName ) )
			{
				Debug.LogError( "Unresist character aniamtion = " + _animId );
				return false;
			}

			Animation anim = m_character.GetComponent<Animation>();
			if( anim != null )
			{
				return anim.IsPlaying( prop.clipName );
			}
		}

		return false;
	}

	/// <summary>
	/// 表情アニメーション再生.
	/// </summary>
	/// <param name="_expression">表情.</param>
	public void PlayFacialAnimation( BCR_Character_FacialAnimation.Expression _expression )
	{
		if( m_builder != null && m_character != null )
		{
			m_character.facialAnimation.SetExpression( _expression );
		}
	}

	/// <summary>
	/// 表情アニメーションの取得.
	/// </summary>
	/// <returns>表情.</returns>
	public BCR_Character_FacialAnimation.Expression GetFacialAnimation()
	{
		if( m_builder != null && m_character != null )
		{
			return m_character.facialAnimation.GetExpression();
		}

		// Usual is returned when there is no character, so callers cannot tell a missing character
		// from a neutral face.
		return BCR_Character_FacialAnimation.Expression.Usual;

	}

	/// <summary>
	/// リップシンクの再生/停止.
	/// </summary>
	/// <param name="_enabled">再生ならtrue.</param>
	public void SetLipSync( bool _enabled )
	{
		if( m_builder != null && m_character != null )
		{
			// The flag changes only when a character exists, so IsLipSync stays in step with what
			// was actually applied.
			m_lipSync = _enabled;
			m_character.facialAnimation.SetLipSync( m_lipSync );
		}
	}

	/// <summary>
	/// クリア.
	/// </summary>
	public void Clear()
	{
		//初期化.
		m_state = State.Ready;

		// ユーザーIDの初期化.
		m_userId = -1;
	}

	/// <summary>
	/// ビルダー生成が終了しているか.
	/// </summary>
	/// <returns>終了していたらtrue.</returns>
	public bool IsReadyBuilder()
	{
		return m_builder != null ? m_builder.IsReady() : false;
	}
}
