using UnityEngine;

/*!
	@brief	ボーナスアイコン
*/
//------------------------------------------------------------------------------
[AddComponentMenu("BCR/TPS/TPS_UIBonusIcon")]
public class BCR_TPS_UIBonusIcon : MonoBehaviour
{
	/// <summary>
	/// ボーナスの種類
	/// </summary>
	public enum BonusType
	{
		/// <summary>
		/// None is -1 and must not reach SetBonusType, because it would become frame -1.
		/// </summary>
		None				= -1,
		HeadShot,			//!< 0.ヘッドショット
		Explosion,			//!< 1.エクスプロージョン
		LongShot,			//!< 2.ロングショット
		Dive,				//!< 3.ダイブ
		Fireman,			//!< 4.ファイアーマン
		Headcase,			//!< 5.ヘッドケース
		FallOff,			//!< 6.フォルオフ
		GrenadeKill,		//!< 7.グレネードキル
		BreakShot,			//!< 8.ブレイクショット
		Stealth,			//!< 9.ステルス
		Bomb,				//!< 10.ボム
		DangerOverhead,		//!< 11.デンジャーオーバーヘッド

		/// <summary>
		/// Values jump to 16 and 32 on purpose; the enum value is used directly as the frame index,
		/// so the frame sheets must keep these gaps.
		/// </summary>
		HandGunMaster		= 16,	//!< 16.ハンドガンマスター
		AssaultRifleMaster,			//!< 17.アサルトライフルマスター
		MachineGunMaster,			//!< 18.マシンガンマスター
		SubMachineGunMaster,		//!< 19.サブマシンガンマスター
		SniperRifleMaster,			//!< 20.スナイパーライフルマスター
		ShotGunMaster,				//!< 21.ショットガンマスター
		RocketLauncherMaster,		//!< 22.ロケットランチャーマスター
		GrenadeMaster,				//!< 23.グレネードマスター
		NoDamageClear,				//!< 24.ノーダメージクリア
		SkullFullComplete,			//!< 25.髑髏完コン
		DemolitionMan,				//!< 26.デモリッションマン
		Terminator,					//!< 27.ターミネーター
		ComboMaster,				//!< 28.コンボマスター
		Assassin,					//!< 29.アサシン

		EnemyKilled			= 32,	//!< 32.エネミーキル
		DoubleKill		,			//!< 33.ダブルキル
		TripleKill		,			//!< 34.トリプルキル
		MultiKill		,			//!< 35.マルチキル
		GoldSkull,					//!< 36.ゴールド髑髏
		SilverSkull,				//!< 37.シルバー髑髏
		Reward,						//!< 38.リワード
		Reward_R,					//!< 39.リワード リボン付き
		Reward_sp,					//!< 40.リワード スペシャル
		Demolition,					//!< 41.デモリッション
	};

	public OBMEREX_UVFrameAnimation	m_icon	;	//!< アイコン
	public OBMEREX_UVFrameAnimation	m_caption	;	//!< キャプション

	public void SetBonusType(BonusType a_bonusType)
	{
		// Icon and caption share the same frame index, so both sheets must be laid out in the same
		// order.
		this.m_icon		.SetFrame((int)a_bonusType);
		this.m_caption	.SetFrame((int)a_bonusType);
	}
}
