/*
 * Shows one line of a result screen (a title, a score, an optional count and an optional icon) and
 * plays an enter animation for it. A caller builds a Data entry with the static CreateScoreData
 * from a single-play result or a multi-play server result, then calls one of the Setup methods,
 * which fill the labels and put the item in Idle. PlayAnimation starts the position and alpha
 * tweens and sets Animation. Update moves the item to Complete once both tweens have stopped,
 * whether they ran to the end or Skip cut them short. Ready is only the value the item holds
 * before any Setup call.
 */
using UnityEngine;

//==========================================================
/// <summary>
/// リザルト用のスコア.
/// </summary>
//==========================================================
public class BCR_UIScore : MonoBehaviour {
	// 状態.
	public enum State {
		/// <summary>
		/// m_state starts here because this is the first enum value; only a Setup method moves it
		/// on to Idle.
		/// </summary>
		Ready,
		Idle,
		Animation,
		Complete,
	}
	
	// 種類.
	public enum Type {
		// 通常.
		NormalEnemyKill   = 1,  // 敵撃破ボーナス.
		/// <summary>
		/// The enum values are not used as message keys; the private Setup's switch maps each type
		/// to its own title suffix, so a new type needs its own case there.
		/// </summary>
		NormalTecBornus   = 2,  // 総合テクニカルボーナス.
		NormalDestroyObj  = 3,  // 物破壊ボーナス.
		NormalPenalty     = 4,  // 罰ボーナス.

		// テクニカル.
		HeadShot     = 100,	// ヘッドショット
		BlastShot    = 101, 	// 爆風キル
		MoveShot     = 102, 	// 移動キル
		CounterShot  = 103, 	// グレネードキル
		LongShot     = 104, 	// 遠距離キル
		TacticalShot = 105, 	// 高所キル
		BreakShot    = 106, 	// 中断キル
		StealthShot  = 107, 	// 背後キル

		// 連続系.
		DoubleKill = 300, 	// ２連キル
		TripleKill = 301, 	// ３連キル
		MultiKill  = 302, 	// ４連以上キル

		// チャレンジ系.
		NoDamage   = 400, 	// ノーダメージ
		Demolition = 401, 	// 設置系
		Terminator = 402, 	// 高速撃破
		Assassin   = 403, 	// コンボ

		// マルチ
		MultiBossDamage    = 500, // ボスへの攻撃
		MultiZakoEnemyKill = 501, // 雑魚敵への攻撃
		MultiDownDamage    = 502, // ダウンへの攻撃
		MultiRescue        = 503, // 救助
		MultiLastShot      = 504, // 最後の撃破
		MultiFirstContact  = 505, // 最初の撃破
	}

	// データ.
	public class Data {
		/// <summary>
		/// type decides which result fields CreateScoreData reads; score and num stay 0 when no
		/// branch matches or the source bonus entry is null, and CreateScoreData never fills ui.
		/// </summary>
		public Type  type;	
		public int   score;	
		public int   num;	
		public BCR_UIScore ui;
		
		public Data(){
		}
		
		/// <summary>
		/// True only for the four Normal types; every technical, chain, challenge and multi type
		/// returns false.
		/// </summary>
		public bool IsNormal(){
			if( type == Type.NormalDestroyObj ||
			    type == Type.NormalEnemyKill ||
			    type == Type.NormalPenalty ||
				type == Type.NormalTecBornus )
			{
				return true;
			}
			return false;
		}
	}
	
	[SerializeField] private OBMEREX_UILabel m_titleLabel;
	[SerializeField] private OBMEREX_UILabel m_scoreLabel;
	[SerializeField] private TweenPosition m_tweenPosition;
	[SerializeField] private TweenAlpha m_tweenAlpha;
	[SerializeField] private OBMEREX_UILabel m_numLabel;
	[SerializeField] private UISprite m_icon;
	
	/// <summary>
	/// Stays Ready until a Setup call; Update reads it every frame to detect the end of the
	/// animation.
	/// </summary>
	private State m_state;
	
	// 準備OKの場合true.
	public bool IsIdle()
	{
		return m_state == State.Idle;
	}
	
	// 終了の場合true.
	public bool IsComplete()
	{
		return m_state == State.Complete;
	}
	
	// アニメーションの状況を調べて状態を変更.
	void Update()
	{
		// Only an item started by PlayAnimation can reach Complete; an Idle item stays Idle even
		// when its tweens are disabled.
		if( m_state == State.Animation ){
			if( !this.IsPlaying() ){
				m_state = State.Complete;
			}
		}
	}
	
	// 位置アニメーションの時間を取得.
	public float GetTweenDuration()
	{
		// Returns 0 when no position tween is assigned; SetTweenDuration likewise does nothing in
		// that case.
		return (m_tweenPosition != null)? m_tweenPosition.duration : 0.0f;
	}
	
	// 位置アニメーションの時間を設定.
	public void SetTweenDuration( float _duration )
	{
		if( m_tweenPosition != null ){
			m_tweenPosition.duration = _duration;
		}
	}
	
	// 位置アニメーションのY座標を設定.
	void SetTweenPositionY( float _positionY )
	{
		if( m_tweenPosition != null ){
			// Both ends get the same Y while keeping their own X and Z, so the tween moves the
			// item only along X and Z at the given height.
			m_tweenPosition.from = new Vector3(m_tweenPosition.from.x, _positionY, m_tweenPosition.from.z);
			m_tweenPosition.to   = new Vector3(m_tweenPosition.to.x, _positionY, m_tweenPosition.to.z);
		}
	}
	
	// ゲームオブジェクトの名前を設定.
	public void SetObjectName( string _name )
	{
		gameObject.name = _name;
	}
	
	// 基本セットアップ.
	public void Setup( int _score )
	{
		// Sets only the score text; the title and count labels keep whatever they held.
		m_scoreLabel.text = _score.ToString();
		m_state = State.Idle;
	}
	
	// 基本セットアップ.
	public void Setup( int _score, string _title )
	{
		// This call already sets Idle, so the assignment below repeats it.
		Setup (_score);
		m_titleLabel.text = _title;
		m_state = State.Idle;
	}
	
	// ポイントランクの設定.
	public void SetupPointRank( int _rank )
	{
		// 取得メッセージを取得.
		string message = BCR_ParamMessageManager.Instance.GetMessage(
			BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward8" );
		
		// Every [VALUE] placeholder in the message is replaced by the rank; for example, rank 3
		// becomes "3".
		m_scoreLabel.text = message.Replace("[VALUE]", _rank.ToString());
		m_state = State.Idle;
	}
	
	// おまけ.
	public void SetupReward( int _score )
	{
		// The text is built for both signs, with the absolute value put in for negatives, and it
		// is shown on the score label.
		string message = string.Empty;
		// Zero counts as non-negative and uses the Reward4 message.
		if( _score >= 0 ){
			// 取得メッセージを取得.
			message = BCR_ParamMessageManager.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward4" );
			message = message.Replace( "[VALUE]", _score.ToString());
		}else{
			// 取得メッセージを取得.
			_score = Mathf.Abs( _score );
			message = BCR_ParamMessageManager.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward10" );
			message = message.Replace( "[VALUE]", _score.ToString());
		}
		
		m_scoreLabel.text = message;
		m_state = State.Idle;
	}
	
	// シングルモードのリザルトセットアップ.
	public void SetupResultSB( Type _type, int _score, int _num )
	{
		// Passes _multi as false, which changes only the penalty title; mbType keeps its default
		// of 0.
		Setup( _type, _score, _num, false );
	}
	
	// マルチモードのリザルトセットアップ.
	public void SetupResultMB( Type _type, int _score, int _num, int mbType)
	{
		// mbType matters only for MultiBossDamage, where 1 picks title suffix 26 and 0 picks 27.
		Setup( _type, _score, _num, true, mbType );
	}
	
	/// <summary>
	/// Maps each type to a suffix for the title key "UI_Common_Score" plus that number, and to an
	/// icon suffix. A count of -1 tells SetNum to show no count. A type without a case leaves the
	/// labels untouched but still sets Idle.
	/// </summary>
	void Setup( Type _type, int _score, int _num, bool _multi, int mbType=0 )
	{
		switch(_type)
		{
		// 通常.
		case Type.NormalEnemyKill:  SetData(  1, _score, _num, string.Empty ); break;
		case Type.NormalTecBornus:  SetData(  2, _score, _num, string.Empty ); break;
		case Type.NormalDestroyObj: SetData(  3, _score, _num, string.Empty ); break;
		// The penalty is negated before display, so a stored 300 shows as -300 through SetScore's
		// negative branch; multi mode uses title suffix 5 instead of 4.
		case Type.NormalPenalty:    SetData( _multi ? 5 : 4, -_score, _num, string.Empty ); break;
		
		// テクニカル.
		case Type.HeadShot:     SetData(  8, _score, _num, "headShot" ); break;
		case Type.BlastShot:    SetData(  9, _score, _num, "BlastShot" ); break;
		case Type.MoveShot:     SetData( 10, _score, _num, "MoveShot" ); break;
		case Type.CounterShot:  SetData( 11, _score, _num, "CounterShot" ); break;
		case Type.LongShot:     SetData( 12, _score, _num, "LongShot" ); break;
		case Type.TacticalShot: SetData( 13, _score, _num, "TacticalShot" ); break;
		case Type.BreakShot:    SetData( 14, _score, _num, "BreakShot" ); break;
		case Type.StealthShot:  SetData( 29, _score, _num, "StealthShot" ); break;
		
		// 連続系.
		case Type.DoubleKill: SetData(  15, _score, _num, "2kill" ); break;
		case Type.TripleKill: SetData(  16, _score, _num, "3kill" ); break;
		case Type.MultiKill:  SetData(  17, _score, _num, "4kill" ); break;
		
		// チャレンジ系.
		case Type.NoDamage:   SetData( 18, _score, -1, "NoDamage" ); break;
		case Type.Demolition: SetData( 19, _score, -1, "Demolition" ); break;
		case Type.Terminator: SetData( 20, _score, -1, "Terminator" ); break;
		case Type.Assassin:	  SetData( 21, _score, -1, "Assassin" ); break;

		// マルチ
		case Type.MultiZakoEnemyKill: SetData( 22, _score,  _num,   string.Empty ); break;
		case Type.MultiDownDamage:    SetData( 23, _score,  _num,   string.Empty ); break;
		case Type.MultiRescue:        SetData( 24, _score,  _num,   string.Empty ); break;
		case Type.MultiLastShot:      SetData( 25, _score, -1,      string.Empty ); break;
		case Type.MultiBossDamage:    
			// With an mbType other than 0 or 1, tmp stays 0 and the title key becomes
			// "UI_Common_Score0".
			int tmp = 0; 
			if(mbType == 1){
				tmp = 26;
			}else if(mbType == 0){
				tmp = 27;
			}
			SetData( tmp, _score, -1, string.Empty );
			break;
		case Type.MultiFirstContact:  SetData( 28, _score, -1,      string.Empty ); break;

		}

		m_state = State.Idle;
	}

	void SetData( int _titleSuffix, int _score, int _num, string _iconName )
	{
		// The title must be set before SetNum, because SetNum appends the count to the title text
		// when there is no count label; setting the title afterwards would overwrite that text.
		this.SetTitle (_titleSuffix);
		this.SetScore    (_score);
		this.SetNum      (_num);
		this.SetIcon     (_iconName);
	}
	
	void SetTitle( int _suffix )
	{
		// Without a title label, the title step is skipped and the other steps still run.
		if( m_titleLabel == null ){ return; }
		// 取得名.
		string  tableName = "UI_Common_Score" + _suffix.ToString();
		// 取得メッセージ.
		m_titleLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
			BCR_ParamMessageManager.Sheet.UI, tableName );
	}

	void SetScore( int _score )
	{
		if( m_scoreLabel == null ){ return; }

		if( _score >= 0 ){
			m_scoreLabel.text = _score.ToString();
		}else{
			// A negative score is placed between the warning tag and the NGUI closing tag "[-]";
			// for example, -300 yields the tag, "-300", then "[-]".
			m_scoreLabel.text =
				BCR_UI_DEFINE.LABEL_TAG_WARNNING + _score.ToString() + "[-]";
		}
	}
	
	void SetNum( int _num )
	{
		// 回数表記.
		if( m_numLabel != null ){
			// A negative count hides the count label's object, and nothing in this class activates
			// it again for a later setup on the same object.
			if( _num >= 0 ){
				// 取得メッセージ.
				string num_message = BCR_ParamMessageManager.Instance.GetMessage(
					BCR_ParamMessageManager.Sheet.UI, "UI_Result_ScoreNum" );

				m_numLabel.text = num_message.Replace("[VALUE]", _num.ToString() );
			}else{
				m_numLabel.gameObject.SetActive( false );
			}
		}else{
			// With no count label, a non-negative count is appended to the title text with [VALUE]
			// replaced, for example 4; a negative count leaves the title unchanged.
			if( _num >= 0 ){
				// 取得メッセージ.
				string num_message = BCR_ParamMessageManager.Instance.GetMessage(
					BCR_ParamMessageManager.Sheet.UI, "UI_Result_ScoreNum" );
				m_titleLabel.text += num_message.Replace("[VALUE]", _num.ToString() );
			}
		}
	}
	
	void SetIcon( string _iconNameSuffix )
	{
		if( m_icon == null ){ return; }
		
		// An empty icon name hides the icon and also moves the title label to local X 0.
		if( string.IsNullOrEmpty(_iconNameSuffix) ){
			m_titleLabel.transform.SetLocalPositionX(0);
			m_icon.gameObject.SetActive( false );
		}else{
			if( m_icon != null )
			{
				m_icon.spriteName = "UIImg_TechScore_" + _iconNameSuffix;
			}
		}
	}
	
	// アニメーションの設定.
	public void PlayAnimation( bool _adjustPosY = false )
	{
		this.PlayAnimation( 0.0f, _adjustPosY );
	}

	// アニメーションの設定.
	public void PlayAnimation( float _delay, bool _adjustPosY = false )
	{
		if( _adjustPosY ){
			// Reads the current local Y of the tween's transform, so an item placed in a list
			// after setup animates at its placed height.
			SetTweenPositionY( m_tweenPosition.transform.localPosition.y );
		}
		
		// Both tweens get the same delay, so movement and fade start together.
		m_tweenPosition.delay = _delay;
		m_tweenPosition.PlayForward();

		m_tweenAlpha.delay = _delay;
		m_tweenAlpha.PlayForward();
		
		m_state = State.Animation;
	}
	
	// アニメーション中かどうか.
	public bool IsPlaying()
	{
		// Update relies on this result: the item stays in Animation while either tween component
		// is still enabled.
		return m_tweenPosition.enabled || m_tweenAlpha.enabled;
	}

	// スキップ.
	public void Skip()
	{
		// Disabling both tweens and writing their end values makes IsPlaying false at once, so the
		// next Update moves an animating item to Complete with its final position and alpha shown.
		m_tweenPosition.enabled = false;
		m_tweenPosition.value   = m_tweenPosition.to;

		m_tweenAlpha.enabled = false;
		m_tweenAlpha.value   = m_tweenAlpha.to;
	}
	
	// データ作成.
	public static Data CreateScoreData(
									Type  _type, 
									BCR_TPS_GameResult  _result, 
									bool _multi,
									BCR.Network.WsTask.WsMbServerResult _mbServerResult)
	{
		// Fields not assigned below stay 0, so a type that does not belong to the chosen mode, or
		// whose bonus entry is null, yields score 0 and count 0.
		Data _data      = new Data();
		_data.type      = _type;
		
		// シングル.
		if (!_multi) {
			if (_data.type == Type.NormalEnemyKill) {
				_data.num = _result.enemyKillCount;
				_data.score = _result.enemyKillScore;
			} else if (_data.type == Type.NormalTecBornus) {
				_data.score = _result.technicalBonusScore;
			} else if (_data.type == Type.NormalPenalty) {
				_data.score = _result.penaltyScore;
				// The count comes from integer division by the SINGLE_continue or MULTI_continue
				// constant, chosen by whether a server result was passed; for example, 3000
				// divided by 1000 gives 3, and any remainder is dropped.
				if(_mbServerResult == null) {  // シングル.
					_data.num = _data.score / BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.SINGLE_continue);
				}else{ // マルチ
					_data.num = _data.score / BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.MULTI_continue);
				}
			} else if (_data.type == Type.NormalDestroyObj) {
				_data.num = _result.propsDestructionCount;
				_data.score = _result.propsDestructionScore;
			} else if (_data.type == Type.HeadShot) {
				if (_result.bonusHeadShot != null) {
					_data.num = _result.bonusHeadShot.count;
					_data.score = _result.bonusHeadShot.points;
				}
			} else if (_data.type == Type.BlastShot) {
				if (_result.bonusExplosion != null) {
					_data.num = _result.bonusExplosion.count;
					_data.score = _result.bonusExplosion.points;
				}
			} else if (_data.type == Type.MoveShot) {
				// Type names and result fields differ here: MoveShot reads bonusHeadcase,
				// TacticalShot reads bonusDangerOverhead and Assassin reads bonusComboMaster.
				if (_result.bonusHeadcase != null) {
					_data.num = _result.bonusHeadcase.count;
					_data.score = _result.bonusHeadcase.points;
				}
			} else if (_data.type == Type.CounterShot) {
				if (_result.bonusGrenadeKill != null) {
					_data.num = _result.bonusGrenadeKill.count;
					_data.score = _result.bonusGrenadeKill.points;
				}
			} else if (_data.type == Type.LongShot) {
				if (_result.bonusLongShot != null) {
					_data.num = _result.bonusLongShot.count;
					_data.score = _result.bonusLongShot.points;
				}
			} else if (_data.type == Type.TacticalShot) {
				if (_result.bonusDangerOverhead != null) {
					_data.num = _result.bonusDangerOverhead.count;
					_data.score = _result.bonusDangerOverhead.points;
				}
			} else if (_data.type == Type.BreakShot) {
				if (_result.bonusBreakShot != null) {
					_data.num = _result.bonusBreakShot.count;
					_data.score = _result.bonusBreakShot.points;
				}
			} else if (_data.type == Type.StealthShot) {
				if (_result.bonusStealth != null) {
					_data.num = _result.bonusStealth.count;
					_data.score = _result.bonusStealth.points;
				}
			} else if (_data.type == Type.DoubleKill) {
				if (_result.bonusDoubleKill != null) {
					_data.num = _result.bonusDoubleKill.count;
					_data.score = _result.bonusDoubleKill.points;
				}
			} else if (_data.type == Type.TripleKill) {
				if (_result.bonusTripleKill != null) {
					_data.num = _result.bonusTripleKill.count;
					_data.score = _result.bonusTripleKill.points;
				}
			} else if (_data.type == Type.MultiKill) {
				if (_result.bonusMultiKill != null) {
					_data.num = _result.bonusMultiKill.count;
					_data.score = _result.bonusMultiKill.points;
				}
			} else if (_data.type == Type.NoDamage) {
				if (_result.bonusNoDamageClear != null) {
					_data.num = _result.bonusNoDamageClear.count;
					_data.score = _result.bonusNoDamageClear.points;
				}
			} else if (_data.type == Type.Demolition) {
				if (_result.bonusDemolitionMan != null) {
					_data.num = _result.bonusDemolitionMan.count;
					_data.score = _result.bonusDemolitionMan.points;
				}
			} else if (_data.type == Type.Terminator) {
				if (_result.bonusTerminator != null) {
					_data.num = _result.bonusTerminator.count;
					_data.score = _result.bonusTerminator.points;
				}
			} else if (_data.type == Type.Assassin) {
				if (_result.bonusComboMaster != null) {
					_data.num = _result.bonusComboMaster.count;
					_data.score = _result.bonusComboMaster.points;
				}
			}
		}else{ // マルチ.

			if (_data.type == Type.MultiBossDamage) {
				// Each multi entry needs both the server result and its point_calc; if either is
				// null, the entry keeps score 0.
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					_data.num = _mbServerResult.point_calc.boss_dmg;
					_data.score = _mbServerResult.point_calc.boss_dmg_p;
				}
			} else if (_data.type == Type.MultiZakoEnemyKill) {
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					_data.num = _mbServerResult.point_calc.zako_kill;
					_data.score = _mbServerResult.point_calc.zako_kill_p;
				}
			} else if (_data.type == Type.MultiDownDamage) {
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					_data.num = _mbServerResult.point_calc.down_dmg;
					_data.score = _mbServerResult.point_calc.down_dmg_p;
				}
			} else if (_data.type == Type.MultiRescue) {
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					_data.num = _mbServerResult.point_calc.rescue;
					_data.score = _mbServerResult.point_calc.rescue_p;
				}
			} else if (_data.type == Type.MultiLastShot) {
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					_data.num = _mbServerResult.point_calc.last_shot;
					_data.score = _mbServerResult.point_calc.last_shot_p;
				}
			} else if (_data.type == Type.MultiFirstContact) {
				if( _mbServerResult != null && _mbServerResult.point_calc != null ){
					// First contact has no count of its own, and Setup passes -1 for this type
					// anyway, so no count is shown.
					_data.num = 0;
					_data.score = _mbServerResult.point_calc.first_contact_p;
				}
			}

		}
		
		return _data;
	}
}
