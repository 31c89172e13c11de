/*
 * Shows an attack-sign effect that tracks a locator on screen. Play binds an owner and a locator,
 * activates the object and restarts the animator state from time zero. Each Update calls Clear
 * once the clip has passed its end or the owner is null or dead, and Clear deactivates the object,
 * which is what IsEnd reports. LateUpdate projects the locator into UI space after the frame's
 * updates.
 */
using UnityEngine;

/*!
	@brief	攻撃を受けていることを示すUIリクエスト
*/
//------------------------------------------------------------------------------
[AddComponentMenu("BCR/TPS/TPS_UIAttackSign")]
public class BCR_TPS_UIAttackSign : MonoBehaviour
{
	Transform		m_transform;
	Animator		m_animation;
	BCR_TPS_Actor	m_owner;
	Transform		m_locator;
	int				m_stateId;

	public void Play(BCR_TPS_Actor a_owner, Transform a_locater)
	{
		this.m_owner	= a_owner;
		this.m_locator	= a_locater;
		gameObject.SetActive(true);
		this.m_animation.enabled	= true;
		this.m_animation.Play(this.m_stateId, 0, 0.0f);
	}

	public void Clear()
	{
		this.m_animation.enabled = false;
		this.m_owner = null;
		gameObject.SetActive(false);
	}
	
	public bool IsEnd() { return !(gameObject.activeSelf); }

	bool _IsEnd()
	{
		bool	a_true = true;
		// normalizedTime above 1 means the state has played past one full length of its clip.
		return ((this.m_animation.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) || (IsOwnerDead()==a_true));
	}
	
	public float GetPlayTime()
	{
		AnimatorStateInfo	info = this.m_animation.GetCurrentAnimatorStateInfo(0);
		return (info.normalizedTime*info.length);
	}

	bool IsOwnerDead()
	{
		bool	a_true = true;
		return ((this.m_owner==null) || (this.m_owner.IsDead()==a_true));
	}

	// Use this for initialization
	void Awake()
	{
		this.m_transform	= GetComponent<Transform>();
		this.m_animation	= GetComponent<Animator>();
		// The state hash is computed once here, so Play can restart the state without a string
		// lookup.
		this.m_stateId		= Animator.StringToHash( "EF_EnemyFire" );
	}
	void Start() {
	}
	
	// Update is called once per frame
	void Update()
	{
		if( _IsEnd() ) Clear();
	}

	void LateUpdate()
	{
		//アタッチ先の座標に追随
		Vector3	_pos	= BCR_TPS_Camera.WorldToUIPoint(this.m_locator.position);
		// Converts the UI-space point into the parent's local space so that localPosition lands on
		// it. z is then flattened to 0.
		if (this.m_transform.parent != null){
			_pos	= this.m_transform.parent.InverseTransformPoint(_pos);
		}
		_pos.z				= 0.0f;
		this.m_transform.localPosition = _pos;
	}
}
