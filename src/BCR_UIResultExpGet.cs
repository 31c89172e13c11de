/*
 * Plays the post-battle experience screen as a state machine driven by Update. Setup fills every
 * label from a before and after snapshot of the character and starts the first stage. Each stage
 * has a Begin method that sets m_state and starts its tweens or animations. It also has an Update
 * method that polls for completion or for the skip flag, and an End method that picks the next
 * stage. The order is: character fade-in and move (only with a player), experience count-up, panel
 * slide-up, level gauge fill, level scale reverse, then either the level-up branch with the stat
 * detail panel or the no-level-up branch, and finally End. Setting the skip flag makes each stage
 * snap its tweens to their end values and chain straight on.
 */
using UnityEngine;
using System;

// バトル終了時の経験値取得演出を担当する画面
public class BCR_UIResultExpGet : MonoBehaviour
{
	/// <summary>
	/// One row of the stat detail panel. numLabel shows the after value and numDLabel shows the
	/// increase. isTweenAlpha is set in Setup only when the stat rose, and it decides whether
	/// numDTweenAlpha is played in the detail stage.
	/// </summary>
	[System.Serializable]
	public class IconDetail
	{
		// アイコン部分を持つラベル
		public OBMEREX_UILabel  numLabel;

		//文言とアイコン部分を持つラベル
		public OBMEREX_UILabel  numDLabel;

		// 文言とアイコン部分用
		public TweenAlpha   numDTweenAlpha;

		// 数値が上がるかどうかフラグ
		public bool         isTweenAlpha;
	}

	/// <summary>
	/// Ready is the default value, so a fresh component starts there and Setup accepts it. Setup
	/// itself is only a transient marker. The Update switch drives the CHA_, BG_ and Detail states,
	/// and End is terminal. Level-max characters skip BG_EXP_TweenScore and everything after
	/// BG_EXP_SlideUp.
	/// </summary>
	public enum State
	{
		Ready,
		Setup,

		CHA_FadeIn,     // 上記終了後、キャラフェードインします
		CHA_MOVE_ExpGet,    // キャラの移動、レベルアップ時の表情チェンジを行います

		BG_EXP_SlideIn,     // BG_Exp スライドイン
		BG_EXP_TweenScore,  // 経験値上昇演出
		BG_EXP_SlideUp,     // BG_Exp スライドアップ

		BG_Lv_SlideIn,      // レベルパネル スライドイン

		BG_Lv_Gauge,        // レベルゲージ

		BG_Lv_LevelTweenReverse,
		BG_Lv_LevelUpLabel,
		BG_Detail_SlideIn,

		BG_Lv_NotLevelup,

		End,
	}

	[SerializeField]
	private GameObject                          m_rootObj;
	
	/// <summary>
	/// Parent under which the level-up effect prefab is instantiated in BeginBGLvLevelUpLabel.
	/// </summary>
	[SerializeField]
	private GameObject                          m_effectRootObj;
	
	[Header("BG_Exp")]

	// BG_Exp_(2.0)
	[SerializeField]
	private GameObject                          m_bgExpObj;

	// キャラ名を表示するラベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaNameLabel;

	// アイコン部分を持つラベル
	[SerializeField]
	private OBMEREX_UILabel                         m_expGetLabel;

	// 経験値上昇用
	[SerializeField]
	private BCR_UITweenScore                    m_expGetTweenScore;

	// 収得経験値の色扱いを担うゲームオブジェクトにアタッチされているやつ
	// 収得経験値の上昇幅をセットしておく
	[SerializeField]
	private TweenScale                          m_colorTweenDown;
	
	// 収得経験値の上昇成分が終わった後にちょっち大きく見せるやつ
	[SerializeField]
	private TweenScale                          m_colorTweenBig;

	// BG_Exp
	[SerializeField]
	private Animation                           m_bgExpAnim;
	
	// BG_Exp SlideIn用
	[SerializeField]
	private string                              m_bgExpSlideInAnimName;

	// BG_Exp SlideUp用
	[SerializeField]
	private string                              m_bgExpSlideUpAnimName;

	
	[Header("BG_Lv")]

	// BG_Lv_(2.0)
	[SerializeField]
	private GameObject                          m_bgLvObj;

	// キャラ名の下に表示されるレベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaLevelLabel;

	// 帯に表示されるレベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaLevelLabel2;

	/// <summary>
	/// Scale tween on the level display. BeginLvGauge plays it forward over the whole gauge time,
	/// and BeginBGLvLevelTweenReverse plays it back. UpdateLvGauge also waits for it to stop before
	/// leaving the gauge stage.
	/// </summary>
	[SerializeField]
	private TweenScale                          m_charaLevelTweenScale;

	// XPを表示するラベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaExpLabel;

	// XP値を変動させるTweenScore
	[SerializeField]
	private BCR_UITweenScore                    m_charaExpTweenScore;

	// XPゲージを変動させるTweenSlidor用
	[SerializeField]
	private UISlider                            m_xpupGuage;
	
	// UISlider の値を色々動かすTweenSlider
	[SerializeField]
	private BCR_UITweenSlider                   m_xpupGuageTween;
	
	// XPのゲージ用
	[SerializeField]
	private UISlider                            m_xpGuage;

	// BG_Lv
	[SerializeField]
	private Animation                           m_bgLvAnim;

	// BG_Lv SlideIn用
	[SerializeField]
	private string                              m_bgLvSlideInAnimName;

	// BG_Lv Pre用: レベルの計算を行う
	[SerializeField]
	private string                              m_bgLvPreAnimName;

	// BG_Lv UpLabel用: レベルが上がった時の大きいLevelUPの文字
	[SerializeField]
	private string                              m_bgUpLabelAnimName;

	// Eff Lvup用: レベルアップ時のエフェクト
	[SerializeField]
	private string                              m_effLvupAnimName;

	
	[Header("BG_Lv PreInfo")]

	// BG_Lv_PreInfo
	[SerializeField]
	private GameObject                          m_preInfoObj;

	// レベル上昇値を持つラベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaLevelD;

	// レベル上昇値用
	[SerializeField]
	private TweenAlpha                          m_charaLevelDTween;

	// 上昇前のレベルを持つラベル
	[SerializeField]
	private OBMEREX_UILabel                         m_charaLevelBefore;

	// 上昇前のレベル用
	[SerializeField]
	private TweenAlpha                          m_charaLevelBeforeTween;


	/// <summary>
	/// Level cap sprite, switched on only when the character is at max level (in Setup for the
	/// before data, in EndLvGauge for the after data).
	/// </summary>
	[Header("BG_Lv SpriteLvCap")]

	[SerializeField]
	private GameObject                          m_levelCapObj;


	[Header("BG_Detail")]

	[SerializeField]
	private GameObject                          m_iconDetailObj;

	// HP項目用
	[SerializeField]
	private IconDetail                          m_hpIconDetail;

	// 持久力用
	[SerializeField]
	private IconDetail                          m_enduranceIconDetail;

	// 移動速度用
	[SerializeField]
	private IconDetail                          m_speedDetail;

	// BG_Detailsのアニメーション
	[SerializeField]
	private Animation                           m_bgDetailsAnim;

	// BG_Detailのスライドイン用
	[SerializeField]
	private string                              m_bgDetailsSlideInAnimName;
	
	/// <summary>
	/// Instantiated once per level-up under m_effectRootObj; its Animation component is kept in
	/// m_effLevelupAnim for polling.
	/// </summary>
	[Header("Prefab")]

	// bg_levelup
	[SerializeField]
	private GameObject                          m_levelupEffPrefab;

	/// <summary>
	/// m_state selects which Update step runs. m_gaugeCurrentLv is the level of the next gauge
	/// segment to play; it starts at the before level and ends one past the after level.
	/// m_gaugeAnimDuration is the time of one segment. The two Yes-animation fields let OnDestroy
	/// restore the blend time that PlayPlayerAnimation overrides.
	/// </summary>
	private State    m_state;

	// レベルアップ演出対象のプレイヤー
	private BCR_Character_Custom           m_player;

	// レベルアップ前キャラデータ
	private BCR_UserData_Character         m_fromCharacter;

	// レベルアップ後キャラデータ
	private BCR_UserData_Character         m_toCharacter;

	// キャラクターコントローラー
	private BCR_OutGame_CharacterController    m_characterController;

	// ゲージ演出に使用するカレントレベル
	private int m_gaugeCurrentLv;
	
	// ゲージ演出時間
	private float m_gaugeAnimDuration;

	// レベルアップフラグ
	private bool m_isLevelup;

	// レベルアップエフェクト用
	private Animation m_effLevelupAnim;

	// skipフラグ
	private bool m_isSkip;


	// no_atkアニメーションパラメーターの変更用
	private float m_animYesDefaultFadeDuration = -1f;

	// no_atkアニメーションパラメーターを変更したかどうか
	private bool m_isAnimYesFadeChanged;

	/// <summary>
	/// 終了してるか.
	/// </summary>
	public bool IsEnd()
	{
		// Callers poll this to know the whole sequence, including the skip path, has reached
		// State.End.
		return m_state == State.End;
	}

	/// <summary>
	/// レベルが上がったかどうか.
	/// </summary>
	public bool IsLevelUp()
	{
		return m_isLevelup;
	}

	/// <summary>
	/// スキップ確認.
	/// </summary>
	public bool IsSkip()
	{
		return m_isSkip;
	}

	/// <summary>
	/// スキップ.
	/// </summary>
	public void Skip()
	{
		// The flag is never cleared in this class. Once set, every later Begin and Update call
		// takes its skip branch, so one call skips the rest of the sequence.
		m_isSkip = true;
	}



	/// <summary>
	/// アニメーションが再生される前に呼んで準備してねメソッド
	/// </summary>
	public void PrewarmAnimations()
	{
		// Enumerates every AnimationState of the three panel Animation components before any of
		// them is played; the tally kept is not returned or stored.
		int count = 0;

		foreach (AnimationState state in m_bgExpAnim)
		{
			count++;
		}

		foreach (AnimationState state in m_bgLvAnim)
		{
			count++;
		}

		foreach(AnimationState state in m_bgDetailsAnim)
		{
			count++;
		}
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(BCR_Character_Custom _player, BCR_OutGame_CharacterController _controller, BCR_UserData_Character _from, BCR_UserData_Character _to)
	{
		// Only the first call from Ready does anything; later calls return at once because m_state
		// has already moved on.
		if (m_state != State.Ready)
		{
			return;
		}

		m_state = State.Setup;

		gameObject.SetActive(true);

		m_player				= _player;
		m_characterController	= _controller;

		m_fromCharacter = _from;
		m_toCharacter   = _to;
		
		// 演出されるレベルを初期化レベルに
		m_gaugeCurrentLv = _from.GetLevel();

		// レベルが上がったかどうか
		m_isLevelup = m_toCharacter.GetLevel() > m_fromCharacter.GetLevel();

		//--------------------------------------------------
		// BG_Exp

		// 名前セット
		m_charaNameLabel.text = _to.GetName();
		
		// 収得経験値を初期表示させておく
		int exp = _to.GetExpAll() - _from.GetExpAll();
		// The label starts at 0 and the score tween counts up to the total-experience difference.
		// For example, a total of 1200 before and 1350 after gives a count from 0 to 150.
		m_expGetLabel.text = "0";
		
		// スコアアップ用
		m_expGetTweenScore.from = 0;

		// At max level before the battle the count-up target is forced to 0. EndExpSlideIn then
		// skips the count-up stage entirely.
		if (!_from.IsLevelMax())
		{
			m_expGetTweenScore.to   = exp;
		}
		else
		{
			// 最大値だったらスコアアップ用に0にしておく
			m_expGetTweenScore.to = 0;
		}

		//--------------------------------------------------
		// BG_Lv

		// 経験値部分の初期表示
		SetLevel(_from.GetLevel());
		// The band shows the before state. Below max it shows current and next-level XP plus the
		// yellow gauge ratio. At max it shows the max text, an empty gauge and the cap sprite.
		if (!_from.IsLevelMax())
		{
			// 帯の部分の経験値セット
			SetXP(_from.GetExp(), _from.GetExpNextLevel());

			// 帯の部分の黄色ゲージセット
			SetXPGauge(_from.GetExpGauge());
		}
		else
		{
			// 帯の部分の経験値セット
			SetXPMax();
			// 帯の部分の黄色ゲージセット
			SetXPGauge(0f);
			// スプライト有効
			m_levelCapObj.SetActive(true);
		}


		//--------------------------------------------------
		// BG_Lv PreInfo
		if (!_from.IsLevelMax())
		{
			// The PreInfo and detail labels are filled only below max level; at max they keep
			// whatever the prefab holds, and the gauge and detail stages are never reached.
			string fromMsg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");
			m_charaLevelBefore.text = fromMsg.Replace("[VALUE]", _from.GetLevel().ToString());
			
			// m_isLevelup is the same test as diflv > 0, so the gift colour tag is only prefixed
			// to a positive difference. For example, level 3 to 5 shows the tag plus "(+2)", and
			// no change shows "(-)".
			int diflv = m_toCharacter.GetLevel() - m_fromCharacter.GetLevel();
			string tagD = string.Empty;
			if(m_isLevelup)
			{
				tagD = BCR_UI_DEFINE.LABEL_TAG_GIFT;	// GIFTの色
			}
			if(diflv > 0)
			{
				m_charaLevelD.text =  tagD + "(+" + diflv.ToString() + ")";
			}
			else
			{
				m_charaLevelD.text =  "(-)";
			}


			// HP項目
			m_hpIconDetail.numLabel.text = m_toCharacter.GetLifeParameter().ToString();
			
			// The same pattern is used for each stat: numLabel gets the after value, and an
			// increase sets isTweenAlpha and shows "(+n)" in the gift colour. A zero or negative
			// change shows "(-)" and leaves the fade-in off.
			int diflp = m_toCharacter.GetLifeParameter() - m_fromCharacter.GetLifeParameter();
			m_hpIconDetail.isTweenAlpha = diflp > 0;
			tagD = string.Empty;
			if(m_hpIconDetail.isTweenAlpha)
			{
				tagD = BCR_UI_DEFINE.LABEL_TAG_GIFT;	// GIFTの色

				m_hpIconDetail.numDLabel.text = tagD + "(+" + diflp.ToString() + ")";
			}
			else
			{
				m_hpIconDetail.numDLabel.text = "(-)";
			}

			// 持久力項目
			m_enduranceIconDetail.numLabel.text = m_toCharacter.GetEnduranceParameter().ToString();
			
			int difep = m_toCharacter.GetEnduranceParameter() - m_fromCharacter.GetEnduranceParameter();
			m_enduranceIconDetail.isTweenAlpha = difep > 0;
			tagD = string.Empty;
			if(m_enduranceIconDetail.isTweenAlpha)
			{
				tagD = BCR_UI_DEFINE.LABEL_TAG_GIFT;	// GIFTの色

				m_enduranceIconDetail.numDLabel.text = tagD + "(+" + difep.ToString() + ")";
			}
			else
			{
				m_enduranceIconDetail.numDLabel.text = "(-)";
			}


			// 移動速度
			m_speedDetail.numLabel.text = m_toCharacter.GetMoveSpeedParameter().ToString();

			// Move speed is compared as a float and printed with two decimals, so a rise of 0.25
			// shows "(+0.25)".
			float difsp = m_toCharacter.GetMoveSpeedParameter() - m_fromCharacter.GetMoveSpeedParameter();
			m_speedDetail.isTweenAlpha = difsp > 0f;
			tagD = string.Empty;
			if(m_speedDetail.isTweenAlpha)
			{
				tagD = BCR_UI_DEFINE.LABEL_TAG_GIFT;	// GIFTの色
				m_speedDetail.numDLabel.text = tagD + "(+" + difsp.ToString("F2") + ")";
			}
			else
			{
				m_speedDetail.numDLabel.text = "(-)";
			}
		}

		// With a player the sequence starts with the character fade-in and walk. Without one it
		// starts directly at the experience panel slide-in.
		if (m_player != null)
		{
			BeginChaFadeIn();
		}
		else
		{
			BeginExpSlideIn();
		}
	}



	/// <summary>
	/// 各処理の更新.
	/// </summary>
	void Update()
	{
		// Ready, Setup and End have no case, so nothing is polled before Setup or after the
		// sequence finishes.
		switch (m_state)
		{
		// BG_EXP_SlideIn
		case State.BG_EXP_SlideIn:
			UpdateExpSlideIn();
			break;

		// BG_EXP_TweenScore
		case State.BG_EXP_TweenScore:
			UpdateEXPTweenScore();
			break;

		// BG_EXP_SlideUp
		case State.BG_EXP_SlideUp:
			UpdateExpSlideUp();
			break;


		// BG_Lv_Gauge
		case State.BG_Lv_Gauge:
			UpdateLvGauge();
			break;
		
		// BG_Lv_LevelTweenReverse
		case State.BG_Lv_LevelTweenReverse:
			UpdateBGLvLevellTweenReverse();
			break;

		// BG_Lv_LevelUpLabel
		case State.BG_Lv_LevelUpLabel:
			UpdateBGLvLevelUpLabel();
			break;

		// BG_Detail
		case State.BG_Detail_SlideIn:
			UpdateDetailSlideIn();
			break;



		// Cha_FadeIn
		case State.CHA_FadeIn:
			UpdateChaFadeIn();
			break;

		// Cha_Move_ExpGet
		case State.CHA_MOVE_ExpGet:
			UpdateChaMoveExpGet();
			break;


		// BG_Lv_NotLevelup
		case State.BG_Lv_NotLevelup:
			UpdateNotLevelup();
			break;
		}

	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	private void OnDestroy()
	{
		// 念のため、 no_atk アニメのブレンディング速度を元に戻しておく
		if (m_player == null || !m_isAnimYesFadeChanged)
		{
			return;
		}

		// Put back the Yes blend time saved by PlayPlayerAnimation; the flag check keeps the -1
		// placeholder from ever being written.
		m_player.animationPropertyList[(int)BCR_Character_AnimationId.Yes].fadeDuration = m_animYesDefaultFadeDuration;
	}


	/// <summary>.
	/// レベル部分連動
	/// </summary>
	private void SetLevel(int _level)
	{
		// Both level labels get the same localized "[VALUE]" text, so the label under the name and
		// the band always match.
		string msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");
		m_charaLevelLabel.text = msg.Replace("[VALUE]", _level.ToString());
		m_charaLevelLabel2.text = m_charaLevelLabel.text;
	}

	/// <summary>
	/// XP部分連動
	/// </summary>
	private void SetXP(int _xp, int _nextXp)
	{
		// Fills the two placeholders, for example 40 and 100 into the "[VALUE1]" and "[VALUE2]"
		// template.
		string msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Home_XPNum");
		m_charaExpLabel.text = msg.Replace("[VALUE1]", _xp.ToString()).Replace("[VALUE2]", _nextXp.ToString());
	}

	/// <summary>
	/// XP部分連動
	/// </summary>
	private void SetXPMax()
	{
		string msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Home_XPNumLvMax");
		m_charaExpLabel.text = msg;
	}
	/// <summary>
	/// XP部分連動
	/// </summary>
	private void SetXPGauge(float _value)
	{
		m_xpGuage.value = _value;
	}

	/// <summary>
	/// XP部分連動
	/// </summary>
	private void SetXPUPGauge(float _value)
	{
		m_xpupGuage.value = _value;
	}


	/// <summary>
	/// プレイヤーアニメーション再生
	/// </summary>
	private void PlayPlayerAnimation(BCR_Character_AnimationId _animId)
	{
		if (m_player == null)
		{
			return;
		}

		// no_atk アニメーションのパラメーターを一時的に変更
		if (_animId == BCR_Character_AnimationId.Yes)
		{
			// The current blend time is saved before it is shortened to 0.17 so OnDestroy can
			// restore it. The flag marks that a restore is due.
			m_animYesDefaultFadeDuration = m_player.animationPropertyList[(int)_animId].fadeDuration;
			m_player.animationPropertyList[(int)_animId].fadeDuration = 0.17f;
			m_isAnimYesFadeChanged = true;
		}

		m_player.PlayAnimation(_animId);
	}

	/// <summary>
	/// プレイヤーフェイシャルアニメーション再生.
	/// </summary>
	private void PlayFacialAnimation(BCR_Character_FacialAnimation.Expression _expression)
	{
		if (m_player == null)
		{
			return;
		}
		
		// The expression is set, then lip sync is switched on and straight off again.
		m_player.facialAnimation.SetExpression(_expression);
		m_player.SetLipSync(true);
		m_player.SetLipSync(false);
	}

	/// <summary>
	/// プレイヤーの立ち位置をセットする.
	/// </summary>
	private void SetPlayerTransform(BCR_OutGame_CharacterController.TransformType _position, bool _immitiate = false)
	{
		if (m_characterController != null)
		{
			m_characterController.SetTransform(_position, _immitiate);
		}
	}

	/// <summary>
	/// プレイヤーの立ち位置を更新していますか.
	/// </summary>
	private bool IsPlayingPlayerTransform()
	{
		// Without a controller no move is in progress, so waits on it end immediately.
		return m_characterController != null ? m_characterController.IsPlayingAnimationMoveScene() : false;
	}

	/// <summary>
	/// BeginChaFadeIn.
	/// </summary>
	private void BeginChaFadeIn()
	{
		// Every Begin method starts with this same re-entry guard, so a repeated call within the
		// same stage does not restart its tweens or sounds.
		if (m_state == State.CHA_FadeIn)
		{
			return;
		}

		m_state = State.CHA_FadeIn;
		
		// Under skip the fade is jumped to its end; UpdateChaFadeIn then moves on during the next
		// frame.
		if (IsSkip())
		{
			m_characterController.SkipTweenAlphaCharaTex();
		}
		else
		{
			m_characterController.PlayTweenAlphaCharaTex();
		}
	}
	
	/// <summary>
	/// UpdateChaFadeIn.
	/// </summary>
	private void UpdateChaFadeIn()
	{
		if (IsSkip())
		{
			m_characterController.SkipTweenAlphaCharaTex();
			EndChaFadeIn();
		}
		else if (!m_characterController.IsPlayTweenAlphaCharaTex())
		{
			EndChaFadeIn();
		}
	}
	
	/// <summary>
	/// EndChaFadeIn.
	/// </summary>
	private void EndChaFadeIn()
	{
		BeginChaMoveExpGet();
	}

	//----

	/// <summary>
	/// BeginChaExpGet.
	/// </summary>
	private void BeginChaMoveExpGet()
	{
		if (m_state == State.CHA_MOVE_ExpGet)
		{
			return;
		}

		m_state = State.CHA_MOVE_ExpGet;
				
		// Under skip the character is placed at the ResultExpGet position at once, with no
		// HandHips pose, instead of walking there.
		if (IsSkip())
		{
			m_characterController.SetTransform(BCR_OutGame_CharacterController.TransformType.ResultExpGet, true);
		}
		else
		{
			PlayPlayerAnimation(BCR_Character_AnimationId.HandHips);
			m_characterController.SetTransform(BCR_OutGame_CharacterController.TransformType.ResultExpGet);
		}
	}
	
	/// <summary>
	/// Update ChaMoveExpGet.
	/// </summary>
	private void UpdateChaMoveExpGet()
	{
		if (IsSkip())
		{
			m_characterController.SetTransform(BCR_OutGame_CharacterController.TransformType.ResultExpGet, true);
			EndChaMoveExpGet();
		}
		else if (!m_characterController.IsPlayingAnimationMoveScene())
		{
			EndChaMoveExpGet();
		}
	}
	
	/// <summary>
	/// EndChaMoveExpGet.
	/// </summary>
	private void EndChaMoveExpGet()
	{
		BeginExpSlideIn();
	}

	
	//----

	/// <summary>
	/// BeginExpSlideIn.
	/// </summary>
	private void BeginExpSlideIn()
	{
		if (m_state == State.BG_EXP_SlideIn)
		{
			return;
		}

		m_state	= State.BG_EXP_SlideIn;

		// Rewinding to 0 before Play makes the slide start from its first frame even if it played
		// before.
		m_bgExpAnim[m_bgExpSlideInAnimName].normalizedTime	= 0f;
		m_bgExpAnim.Play(m_bgExpSlideInAnimName);
		
		// When the flag is already set, End calls chain directly into the next Begin. The sequence
		// therefore runs within this call until it reaches a stage that waits for Update, such as
		// the gauge.
		if (IsSkip())
		{
			m_bgExpAnim[m_bgExpSlideInAnimName].normalizedTime	= 1f;
			EndExpSlideIn();
		}
	}
	
	/// <summary>
	/// UpdateExpSlideIn.
	/// </summary>
	private void UpdateExpSlideIn()
	{
		if (IsSkip())
		{
			m_bgExpAnim[m_bgExpSlideInAnimName].normalizedTime	= 1f;
			EndExpSlideIn();
		}
		else if (!m_bgExpAnim.isPlaying)
		{
			EndExpSlideIn();
		}
	}
	
	/// <summary>
	/// EndExpSlideIn.
	/// </summary>
	private void EndExpSlideIn()
	{
		// At max level no experience is gained on screen, so the count-up is skipped and the panel
		// slides up straight away.
		if (!m_fromCharacter.IsLevelMax())
		{
			BeginEXPTweenScore();
		}
		else
		{
			BeginExpSlideUp();
		}
	}

	
	//----

	/// <summary>
	/// BeginEXPTweenScore.
	/// </summary>
	private void BeginEXPTweenScore()
	{
		if (m_state == State.BG_EXP_TweenScore)
		{
			return;
		}

		m_state = State.BG_EXP_TweenScore;
		
		// The count-up and the enlarge tween run together; UpdateEXPTweenScore waits for both to
		// disable themselves.
		m_expGetTweenScore.PlayForward();
		m_colorTweenBig.PlayForward();
		
		PlayPlayerAnimation(BCR_Character_AnimationId.BackHands);

		if (IsSkip())
		{
			SkipExpTweenScore();
			EndEXPTweenScore();
		}
		else
		{
			OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_count02");
		}
	}

	/// <summary>
	/// SkipExpTweenScore.
	/// </summary>
	private void SkipExpTweenScore()
	{
		// Disabling the tween stops it from overwriting the value. The count is set to its target
		// and the enlarge tween is set back to its start scale.
		m_expGetTweenScore.enabled = false;
		m_expGetTweenScore.value = m_expGetTweenScore.to;

		m_colorTweenBig.enabled = false;
		m_colorTweenBig.value = m_colorTweenBig.from;
	}

	/// <summary>
	/// UpdateEXPTweenScore.
	/// </summary>
	private void UpdateEXPTweenScore()
	{
		if (IsSkip())
		{
			SkipExpTweenScore();
			EndEXPTweenScore();
		}
		else if (!m_colorTweenBig.enabled && !m_expGetTweenScore.enabled)
		{
			EndEXPTweenScore();
		}
	}

	/// <summary>
	/// EndEXPTweenScore.
	/// </summary>
	private void EndEXPTweenScore()
	{
		BeginExpSlideUp();
	}

	
	//----

	/// <summary>
	/// BeginExpSlideUp.
	/// </summary>
	private void BeginExpSlideUp()
	{
		if (m_state == State.BG_EXP_SlideUp)
		{
			return;
		}

		m_state	= State.BG_EXP_SlideUp;
		
		// The experience panel slides up while the level panel slides in, and UpdateExpSlideUp
		// waits for both Animation components to stop.
		m_bgExpAnim.Play(m_bgExpSlideUpAnimName);
		m_bgLvAnim.Play(m_bgLvSlideInAnimName);
		
		if (IsSkip())
		{
			SkipExpSlideUp();
			EndExpSlideUp();
		}
	}

	/// <summary>
	/// SkipExpSlideUp.
	/// </summary>
	private void SkipExpSlideUp()
	{
		m_bgExpAnim[m_bgExpSlideUpAnimName].normalizedTime	= 1f;
		m_bgLvAnim[m_bgLvSlideInAnimName].normalizedTime	= 1f;
	}
	
	/// <summary>
	/// UpdateExpSlideUp.
	/// </summary>
	private void UpdateExpSlideUp()
	{
		if (IsSkip())
		{
			SkipExpSlideUp();
			EndExpSlideUp();
		}
		else if (!m_bgExpAnim.isPlaying && !m_bgLvAnim.isPlaying)
		{
			EndExpSlideUp();
		}
	}
	
	/// <summary>
	/// EndExpSlideUp.
	/// </summary>
	private void EndExpSlideUp()
	{
		// At max level there is no gauge to fill, so the sequence ends right after the slide-up.
		if (!m_fromCharacter.IsLevelMax())
		{
			BeginLvGauge();
		}
		else
		{
			End();
		}
	}
	
	
	//----

	/// <summary>
	/// BeginLvGauge.
	/// </summary>
	private void BeginLvGauge()
	{
		if (m_state == State.BG_Lv_Gauge)
		{
			return;
		}

		m_state = State.BG_Lv_Gauge;

		// Under skip nothing starts here; UpdateLvGauge takes its skip branch on the next frame
		// and writes the final values.
		if (!IsSkip())
		{
			// ゲージ演出時間設定 : 演出時間 / 演出するゲージ数

			// 演出時間
			float duration = m_colorTweenDown.duration;

			// 最終レベル-現在レベル
			int gaugeTime = m_toCharacter.GetLevel() - m_fromCharacter.GetLevel();

			// The colour tween's duration is split over one segment per level gained, plus one for
			// the leftover XP. For example, level 3 at 40 XP to level 5 at 20 XP with a 1.5 s
			// tween gives 2+1 = 3 segments of 0.5 s each.
			if (m_toCharacter.GetExp() > 0)
			{
				gaugeTime++;
			}

			// ゲージが溜まるまでの時間
			m_gaugeAnimDuration = duration / gaugeTime;

			// 同レベルの場合
			if (m_gaugeCurrentLv == m_toCharacter.GetLevel())
			{
				// With no level change there is a single segment from the before XP and gauge to
				// the after XP and gauge. For example, 10 to 30 within level 3 fills over the
				// whole tween time.
				PlayGaugeAnimation(m_fromCharacter.GetExp(), m_toCharacter.GetExp(),
								   m_fromCharacter.GetExpGauge(), m_toCharacter.GetExpGauge(),
								   m_fromCharacter.GetExpNextLevel());
			}
			// レベルアップ処理
			else
			{
				// 次レベルの必要経験地を取得
				BCR_List_ChaExp ChaExp = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaExp(m_gaugeCurrentLv);
				// With a level-up the first segment fills from the before XP to that level's
				// required_exp and the gauge to 1. The following segments are started one by one
				// from UpdateLvGauge.
				PlayGaugeAnimation(m_fromCharacter.GetExp(), ChaExp.required_exp, m_fromCharacter.GetExpGauge(), 1f, m_fromCharacter.GetExpNextLevel());
			}

			// After this, m_gaugeCurrentLv names the level whose segment plays next.
			m_gaugeCurrentLv++;

			OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_count01");

			// The colour and level scale tweens run for the whole gauge time, not per segment.
			m_colorTweenDown.duration = duration;
			m_colorTweenDown.PlayForward();

			m_charaLevelTweenScale.duration = duration;
			m_charaLevelTweenScale.PlayForward();
		}
	}

	/// <summary>
	/// UpdateLvGauge.
	/// </summary>
	private void UpdateLvGauge()
	{
		// PlayGaugeAnimation loads the final XP, gauge and requirement into the tweens, and the
		// tweens are then disabled. EndLvGauge reads to and replace2String back for the labels,
		// and SetLevel jumps to the after level.
		if (IsSkip())
		{
			PlayGaugeAnimation(0, m_toCharacter.GetExp(),
							   0f, m_toCharacter.GetExpGauge(),
							   m_toCharacter.GetExpNextLevel());
			m_charaExpTweenScore.enabled = false;
			m_xpupGuageTween.enabled = false;

			m_colorTweenDown.enabled = false;
			m_colorTweenDown.value = m_colorTweenDown.to;

			m_charaLevelTweenScale.enabled = false;
			m_charaLevelTweenScale.value = m_charaLevelTweenScale.to;

			SetLevel(m_toCharacter.GetLevel());

			EndLvGauge();
		}
		else if (!IsPlayingGaugeAnimation())
		{
			// 次演出があるかどうか
			if (m_gaugeCurrentLv > m_toCharacter.GetLevel())
			{
				// Once m_gaugeCurrentLv has passed the after level, all segments are done. The
				// stage still waits for the level scale tween so both finish together. Example:
				// levels 3 to 5 finish when the counter reaches 6.
				if (!m_charaLevelTweenScale.enabled)
				{
					// 演出終了
					EndLvGauge();
				}
				return;
			}

			// 次レベルの経験値
			BCR_List_ChaExp ChaExp = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetChaExp(m_gaugeCurrentLv);
			
			// XP初期化
			SetLevel(m_gaugeCurrentLv);
			// Each new level starts with the level label updated and the XP label and gauge reset
			// to zero of that level's required_exp.
			SetXP(0, ChaExp.required_exp);
			SetXPGauge(0f);
			
			// 次レベルが最終レベルかどうか
			if (m_gaugeCurrentLv == m_toCharacter.GetLevel())
			{
				// On the last level the gauge fills to the after XP. If that level is max, the
				// gauge stage ends instead of filling.
				if(!m_toCharacter.IsLevelMax())
				{
					// 経験値がちょうどのタイプだったら演出時間を0にして演出しない
					if(m_toCharacter.GetExp() == 0)
					{
						m_gaugeAnimDuration = 0f;
					}
					PlayGaugeAnimation(0, m_toCharacter.GetExp(), 
									   0f, m_toCharacter.GetExpGauge(),
									   ChaExp.required_exp);
				}
				else
				{
					// 最大値に行ったら終了
					EndLvGauge();
				}
			}
			else
			{
				// 最終レベルじゃないなら最大値まで行って終わり。Updateで再演出させる
				PlayGaugeAnimation(0, ChaExp.required_exp, 0f, 1f, ChaExp.required_exp);
			}

			// This also runs after EndLvGauge in the max branch, but by then the state has moved
			// on and the counter is no longer read.
			m_gaugeCurrentLv++;
		}
	}
	
	/// <summary>
	/// EndLvGauge.
	/// </summary>
	private void EndLvGauge()
	{
		// The final band shows the after XP and the next-level requirement, both read back from
		// the tween filled by PlayGaugeAnimation. At max it shows the max text and the cap sprite.
		// In both cases the overlay gauge is cleared.
		if (!m_toCharacter.IsLevelMax())
		{
			SetXPGauge(m_toCharacter.GetExpGauge());
			SetXP(m_charaExpTweenScore.to, int.Parse(m_charaExpTweenScore.replace2String));
		}
		else
		{
			SetXPGauge(0f);
			SetXPMax();
			m_levelCapObj.SetActive(true);
		}
		SetXPUPGauge(0f);

		OBMEREX.Audio.OBMEREX_AudioManager.Stop("sys_count01", 0.1f);

		BeginBGLvLevelTweenReverse();
	}

	/// <summary>
	/// PlayGaugeAnimation.
	/// </summary>
	private void PlayGaugeAnimation(int _fromXP, int _toXP, float _fromSlider, float _toSlider, int _nextXP)
	{
		// Both tweens are reset before being given new ends, so each segment starts from its from
		// value. replace2String carries the requirement shown next to the count.
		m_charaExpTweenScore.ResetToBeginning();
		m_charaExpTweenScore.from	  = _fromXP;
		m_charaExpTweenScore.to 	  = _toXP;
		m_charaExpTweenScore.duration = m_gaugeAnimDuration;

		m_charaExpTweenScore.replace2String = _nextXP.ToString();

		m_charaExpTweenScore.PlayForward();

		m_xpupGuageTween.value = 0f;
		m_xpupGuageTween.ResetToBeginning();
		m_xpupGuageTween.from     = _fromSlider;
		m_xpupGuageTween.to       = _toSlider;
		m_xpupGuageTween.duration = m_gaugeAnimDuration;

		m_xpupGuageTween.PlayForward();
	}

	/// <summary>
	/// IsPlayingGaugeAnimation.
	/// </summary>
	private bool IsPlayingGaugeAnimation()
	{
		// A segment counts as running while either tween is still enabled; each disables itself
		// when done.
		return m_charaExpTweenScore.enabled || m_xpupGuageTween.enabled;
	}
	
	
	//----

	/// <summary>
	/// BeginBGLvLevelTweenReverse.
	/// </summary>
	private void BeginBGLvLevelTweenReverse()
	{
		if (m_state == State.BG_Lv_LevelTweenReverse)
		{
			return;
		}

		m_state	= State.BG_Lv_LevelTweenReverse;

		// The level scale returns to normal in 0.1 s, or instantly under skip.
		if (IsSkip())
		{
			m_charaLevelTweenScale.duration = 0f;
		}
		else
		{
			m_charaLevelTweenScale.duration = 0.1f;
		}
		m_charaLevelTweenScale.PlayReverse();
	}

	/// <summary>
	/// UpdateBGLvLevellTweenReverse.
	/// </summary>
	private void UpdateBGLvLevellTweenReverse()
	{
		if (IsSkip())
		{
			m_charaLevelTweenScale.enabled = false;
			m_charaLevelTweenScale.value = m_charaLevelTweenScale.from;
			EndBGLvLevelTweenReverse();
		}
		else if (!m_charaLevelTweenScale.enabled)
		{
			EndBGLvLevelTweenReverse();
		}
	}

	/// <summary>
	/// EndBGLvLevelTweenReverse.
	/// </summary>
	private void EndBGLvLevelTweenReverse()
	{
		// The branch depends on the level flag from Setup, not on the gauge stage.
		if (m_isLevelup)
		{
			BeginBGLvLevelUpLabel();
		}
		else
		{
			BeginNotLevelup();
		}
	}


	//----

	/// <summary>
	/// BeginBGLvLevelUpLabel.
	/// </summary>
	private void BeginBGLvLevelUpLabel()
	{
		if (m_state == State.BG_Lv_LevelUpLabel)
		{
			return;
		}

		m_state = State.BG_Lv_LevelUpLabel;

		m_bgLvAnim.Play(m_bgUpLabelAnimName);
		// The effect is instantiated here, so it exists before UpdateBGLvLevelUpLabel polls its
		// Animation.
		GameObject effLevelup = NGUITools.AddChild(m_effectRootObj, m_levelupEffPrefab);
		m_effLevelupAnim = effLevelup.GetComponent<Animation>();
		PlayPlayerAnimation(BCR_Character_AnimationId.Joy);
		PlayFacialAnimation(BCR_Character_FacialAnimation.Expression.Joy);

		// Under skip the character is placed at the level-up position at once and the jingle is
		// not played; OnButtonOK stops the jingle later.
		if (IsSkip())
		{
			SetPlayerTransform(BCR_OutGame_CharacterController.TransformType.ResultLvUp, true);
		}
		else
		{
			SetPlayerTransform(BCR_OutGame_CharacterController.TransformType.ResultLvUp);
			OBMEREX.Audio.OBMEREX_AudioManager.Play("jg_og00");
		}

	}
	
	/// <summary>
	/// UpdateBGLvLevelUpLabel.
	/// </summary>
	private void UpdateBGLvLevelUpLabel()
	{
		// Waits for the label animation, the effect animation and the character move all to
		// finish. Under skip the two animations are jumped to their last frame.
		if (IsSkip())
		{
			m_bgLvAnim[m_bgUpLabelAnimName].normalizedTime = 1f;
			m_effLevelupAnim[m_effLvupAnimName].normalizedTime = 1f;
			EndBGLvLevelUpLabel();
		}
		else if (!m_bgLvAnim.isPlaying && !m_effLevelupAnim.isPlaying && !IsPlayingPlayerTransform())
		{
			EndBGLvLevelUpLabel();
		}
	}
	
	/// <summary>
	/// EndBGLvLevelUpLabel.
	/// </summary>
	private void EndBGLvLevelUpLabel()
	{
		BeginDetailSlideIn();
	}


	//----

	/// <summary>
	/// BeginDetailSlideIn.
	/// </summary>
	private void BeginDetailSlideIn()
	{
		if (m_state == State.BG_Detail_SlideIn)
		{
			return;
		}

		m_state = State.BG_Detail_SlideIn;

		m_bgDetailsAnim.Play(m_bgDetailsSlideInAnimName);
		m_bgLvAnim.Play(m_bgLvPreAnimName);

		// Only the values that rose fade in; the rest keep their "(-)" text without a fade.
		if(m_isLevelup)
		{
			m_charaLevelDTween.PlayForward();
		}
		if(m_hpIconDetail.isTweenAlpha)
		{
			m_hpIconDetail.numDTweenAlpha.PlayForward();
		}
		if(m_enduranceIconDetail.isTweenAlpha)
		{
			m_enduranceIconDetail.numDTweenAlpha.PlayForward();
		}
		if(m_speedDetail.isTweenAlpha)
		{
			m_speedDetail.numDTweenAlpha.PlayForward();
		}

		SkipDetailSlideIn();
	}


	/// <summary>
	/// SkipDetailSlideIn.
	/// </summary>
	private void SkipDetailSlideIn()
	{
		m_bgDetailsAnim[m_bgDetailsSlideInAnimName].normalizedTime = 1f;
		m_bgLvAnim[m_bgLvPreAnimName].normalizedTime = 1f;

		if(m_isLevelup)
		{
			m_charaLevelDTween.enabled = false;
			m_charaLevelDTween.value = m_charaLevelDTween.to;
		}
		if(m_hpIconDetail.isTweenAlpha)
		{
			m_hpIconDetail.numDTweenAlpha.enabled = false;
			m_hpIconDetail.numDTweenAlpha.value = m_hpIconDetail.numDTweenAlpha.to;
		}
		if(m_enduranceIconDetail.isTweenAlpha)
		{
			m_enduranceIconDetail.numDTweenAlpha.enabled = false;
			m_enduranceIconDetail.numDTweenAlpha.value = m_enduranceIconDetail.numDTweenAlpha.to;
		}
		if(m_speedDetail.isTweenAlpha)
		{
			m_speedDetail.numDTweenAlpha.enabled = false;
			m_speedDetail.numDTweenAlpha.value = m_speedDetail.numDTweenAlpha.to;
		}
	}


	/// <summary>
	/// UpdateDetailSlideIn.
	/// </summary>
	private void UpdateDetailSlideIn()
	{
		// The stage ends once both the detail slide and the level pre-info animation have stopped.
		if (IsSkip())
		{
			SkipDetailSlideIn();
			EndDetailSlideIn();
		}
		else if (!m_bgDetailsAnim.isPlaying && !m_bgLvAnim.isPlaying)
		{
			EndDetailSlideIn();
		}
	}
	
	/// <summary>
	/// EndDetailSlideIn.
	/// </summary>
	private void EndDetailSlideIn()
	{
		End();
	}



	//----


	/// <summary>
	/// BeginNotLevelup.
	/// </summary>
	private void BeginNotLevelup()
	{
		if (m_state == State.BG_Lv_NotLevelup)
		{
			return;
		}

		m_state = State.BG_Lv_NotLevelup;

		// デフォの進行では下のゲージ入るのと同時くらいには呼んでる
		m_bgLvAnim.Play(m_bgLvPreAnimName);

		// Without a level-up the character plays the Yes pose, whose blend time is shortened in
		// PlayPlayerAnimation and restored in OnDestroy.
		PlayPlayerAnimation(BCR_Character_AnimationId.Yes);
		
		if (IsSkip())
		{
			// Under skip the pre-info animation is jumped to its end and the sequence finishes in
			// this call.
			m_bgLvAnim[m_bgLvPreAnimName].normalizedTime = 1f;
			EndNotLevelup();
		}
	}

	/// <summary>
	/// UpdateNotLevelup.
	/// </summary>
	private void UpdateNotLevelup()
	{
		if (IsSkip())
		{
			m_bgLvAnim[m_bgLvPreAnimName].normalizedTime = 1f;
			EndNotLevelup();
		}
		else if (!m_bgLvAnim.isPlaying)
		{
			EndNotLevelup();
		}
	}
	
	/// <summary>
	/// EndNotLevelup.
	/// </summary>
	private void EndNotLevelup()
	{
		// Upするゲージが追加でかかるサムネのみ
		m_iconDetailObj.SetActive(false);
		
		// The stat detail panel is hidden because no stat changed; only the level area stays
		// visible.
		End();
	}



	//----

	/// <summary>
	/// End.
	/// </summary>
	private void End()
	{
		// The count-up sound started in BeginEXPTweenScore is faded out over 0.5 s whichever
		// branch reaches End.
		OBMEREX.Audio.OBMEREX_AudioManager.Stop("sys_count02", 0.5f);
		m_state = State.End;
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public void OnButtonOK()
	{
		// The button does nothing until the whole sequence has ended, and then only fades out the
		// level-up jingle.
		if (m_state != State.End)
		{
			return;
		}

		OBMEREX.Audio.OBMEREX_AudioManager.Stop("jg_og00", 0.5f);
	}
}
