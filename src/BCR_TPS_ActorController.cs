using UnityEngine;

/// <summary>
/// アクターコントローラ.
/// An actor calls these on the controller attached to it, once a frame and on its events.
/// </summary>
public interface BCR_TPS_ActorController
{
	void SetEnable( bool a_enabled );
	bool IsEnable();

	void OnAttach( BCR_TPS_Actor a_target );
	void OnDetach( BCR_TPS_Actor a_target );
	void OnActivate();
	void OnDeactivate();
	BCR_TPS_Actor GetTarget();

	void OnPreUpdate();
	void OnUpdate();
	void OnPostUpdate();

	void OnMoveStart();
	void OnMoveEnd();
	void OnAttackStart();
	void OnAttack();
	void OnAttackHit( BCR_TPS_Object a_hitObject, int a_traceId );
	void OnAttackEnd();
	void OnWeaponChange();
	void OnBurstStart();
	void OnBurstEnd();
	void OnItemUse( BCR_List_Item a_item );
	void OnWarning( Vector3 a_position, float a_radius, float a_duration );
	void OnDamage( Vector3 a_hitPosition, Vector3 a_damageDirection, bool a_damageReaction );
	void OnDead( Vector3 a_hitPosition, Vector3 a_damageDirection );
	void OnRecovery();

	bool IsAutoCovering();
}
