using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// スコアボーナス
/// </summary>
public class BCR_TPS_GameResultBonusScore
{
    /// <summary>
    /// Score given by this bonus; count is how many times it happened.
    /// </summary>
    public int points;
    public int count;
    public BCR_TPS_GameResultBonusScore(int a_points, int a_count)
    {
        points = a_points;
        count = a_count;
    }
    public override string ToString()
    {
        // For example, count 3 and points 150 give "(3) : 150".
        return "(" + count + ") : " + points;
    }
}

/// <summary>
/// 戦闘結果（リザルト）情報
/// </summary>
public class BCR_TPS_GameResult
{
	/// <summary>敵の撃破数</summary>
	public int enemyKillCount;
	/// <summary>撃破した敵のスコア合計</summary>
	public int enemyKillScore;
	/// <summary>障害物の破壊数</summary>
	public int propsDestructionCount;
	/// <summary>障害物破壊のスコア</summary>
	public int propsDestructionScore;
	/// <summary>技術ボーナスのスコア</summary>
	public int technicalBonusScore;
	/// <summary>ペナルティスコア</summary>
	public int penaltyScore;
	/// <summary>達成率</summary>
	public int achievementRate;

	/// <summary>ゴールドモンスターの撃破数</summary>
	public int goldEnemyKillCount;

	/// <summary>ゴールドモンスターが存在するかどうか</summary>
	public bool goldEnemyExists;

	/// <summary>ゴールドモンスターのゴール</summary>
	public List<int> goldEnemyGoal;

	/// <summary>DM撃破数</summary>
	public int missionKillCount;

	/// <summary>獲得星数</summary>
	public int star;
	/// <summary>総得点</summary>
	public int score;
	/// <summary>射撃数</summary>
	public int shootCount;
	/// <summary>一斉射撃回数</summary>
	public int burstInvokeCount;

	/// <summary>
	/// 敵をヘッドショットで倒したボーナス
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusHeadShot;

	/// <summary>
	/// 敵爆破ボーナス(カスタム有りに限る)
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusExplosion;

	/// <summary>
	/// ヘッドケース取得ボーナス
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusHeadcase;

	/// <summary>
	/// グレネードキル（弾）
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusGrenadeKill;

	/// <summary>
	/// ロングショット
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusLongShot;

	/// <summary>
	/// ステルス
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusStealth;

	/// <summary>
	/// 危機一髪
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusDangerOverhead;

	/// <summary>
	/// ブレイクショット
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusBreakShot;

	/// <summary>
	/// ダブルキル
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusDoubleKill;

	/// <summary>
	/// トリプルキル
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusTripleKill;

	/// <summary>
	/// x4以上キル
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusMultiKill;

	/// <summary>
	/// 無傷でステージクリア
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusNoDamageClear;

	/// <summary>
	/// カスタムタイプ
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusDemolitionMan;

	/// <summary>
	/// ターミネーター
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusTerminator;

	/// <summary>
	/// スキル引き出し回数
	/// </summary>
	public BCR_TPS_GameResultBonusScore bonusComboMaster;

	/// <summary>
	/// 戦果報告
	/// </summary>
	public BCR.Network.Task.BattleAI ai;

	/// <summary>
	/// 勲章
	/// </summary>
	public BCR.Network.Task.TitleAchievement titleAchieve;

	/// <summary>
	/// シングル戦闘終了時のレスポンス
	/// </summary>
	public TaskSingleBattleClear.HttpResponseParam response;

}
