using UnityEngine;

/// <summary>
/// アクターコントローラ.
/// 制御の無いアクターが持つ専用のコントローラ.
/// </summary>
public class BCR_TPS_DefaultActorController : BCR_TPS_ActorController
{
	/// <summary>
	/// One shared instance for actors with no control. It holds no state and every callback does
	/// nothing.
	/// </summary>
	public static readonly BCR_TPS_DefaultActorController Instance = new BCR_TPS_DefaultActorController();

	/// <summary>
	/// 有効無効を設定する.
	/// </summary>
	/// <param name="a_enabled">trueで有効</param>
	void BCR_TPS_ActorController.SetEnable( bool a_enabled )
	{
	}

	/// <summary>
	/// 有効無効を取得する.
	/// </summary>
	/// <returns>trueで有効</returns>
	bool BCR_TPS_ActorController.IsEnable()
	{
		// Always reports disabled, so callers treat the actor as uncontrolled.
		return false;
	}

	/// <summary>
	/// アタッチ時のコールバック.
	/// </summary>
	/// <param name="a_target">対象のアクター</param>
	void BCR_TPS_ActorController.OnAttach( BCR_TPS_Actor a_target )
	{
	}

	/// <summary>
	/// デタッチ時のコールバック.
	/// </summary>
	void BCR_TPS_ActorController.OnDetach( BCR_TPS_Actor a_target )
	{
	}

	/// <summary>
	/// 有効になったときのコールバック.
	/// </summary>
	void BCR_TPS_ActorController.OnActivate()
	{
	}

	/// <summary>
	/// 無効になったときのコールバック.
	/// </summary>
	void BCR_TPS_ActorController.OnDeactivate()
	{
	}

	/// <summary>
	/// アクターの target 属性を付けたオブジェクトを取得する.
	/// </summary>
	/// <returns>所持していれば、target 属性を持ったオブジェクト</returns>
	BCR_TPS_Actor BCR_TPS_ActorController.GetTarget()
	{
		// An uncontrolled actor never has a target.
		return null;
	}

	/// <summary>
	/// 更新直前に実行.
	/// </summary>
	void BCR_TPS_ActorController.OnPreUpdate()
	{
	}

	/// <summary>
	/// 更新時に実行.
	/// </summary>
	void BCR_TPS_ActorController.OnUpdate()
	{
	}

	/// <summary>
	/// 更新直後に実行.
	/// </summary>
	void BCR_TPS_ActorController.OnPostUpdate()
	{
	}

	/// <summary>
	/// 移動が開始された場合の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnMoveStart()
	{
	}

	/// <summary>
	/// 移動が完了した場合の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnMoveEnd()
	{
	}

	/// <summary>
	/// 攻撃モーションが開始された場合の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnAttackStart()
	{
	}

	/// <summary>
	/// 攻撃実施時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnAttack()
	{
	}

	/// <summary>
	/// 攻撃が当たった時の通知.
	/// </summary>
	/// <param name="a_hitObject">当たったオブジェクト</param>
	/// <param name="a_traceId">識別情報</param>
	void BCR_TPS_ActorController.OnAttackHit( BCR_TPS_Object a_hitObject, int a_traceId )
	{
	}

	/// <summary>
	/// 攻撃実施の終了時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnAttackEnd()
	{
	}

	/// <summary>
	/// 武器変更時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnWeaponChange()
	{
	}

	/// <summary>
	/// バースト開始時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnBurstStart()
	{
	}

	/// <summary>
	/// バースト終了時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnBurstEnd()
	{
	}

	/// <summary>
	/// アイテム使用時の通知.
	/// </summary>
	/// <param name="a_item">使用したアイテム</param>
	void BCR_TPS_ActorController.OnItemUse( BCR_List_Item a_item )
	{
	}

	/// <summary>
	/// 警告時の通知.
	/// </summary>
	/// <param name="a_position">位置</param>
	/// <param name="a_radius">警告を受ける半径</param>
	/// <param name="a_duration">警告の持続時間</param>
	void BCR_TPS_ActorController.OnWarning( Vector3 a_position, float a_radius, float a_duration )
	{
	}

	/// <summary>
	/// ダメージ受けた時の通知.
	/// </summary>
	/// <param name="a_hitPosition">ヒットした位置</param>
	/// <param name="a_damageDirection">移動方向</param>
	/// <param name="a_damageReaction">ダメージ反応をおこすかどうか</param>
	void BCR_TPS_ActorController.OnDamage( Vector3 a_hitPosition, Vector3 a_damageDirection, bool a_damageReaction )
	{
	}

	/// <summary>
	/// 死亡時の通知.
	/// </summary>
	/// <param name="a_hitPosition">ヒットした位置</param>
	/// <param name="a_damageDirection">移動方向</param>
	void BCR_TPS_ActorController.OnDead( Vector3 a_hitPosition, Vector3 a_damageDirection )
	{
	}

	/// <summary>
	/// 復活時の通知.
	/// </summary>
	void BCR_TPS_ActorController.OnRecovery()
	{
	}

	/// <summary>
	/// 物陰移動時の自動物陰を利用するかどうか.
	/// </summary>
	/// <returns>trueで利用する</returns>
	bool BCR_TPS_ActorController.IsAutoCovering()
	{
		// Never uses automatic cover while moving to cover.
		return false;
	}
}
