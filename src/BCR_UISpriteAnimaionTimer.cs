/*
 * Turns a sprite animation, and optionally its sprite, off and on again on a repeating timer.
 * Setup fills in missing components from the same GameObject and starts a coroutine that loops
 * forever: it waits m_DeactivateTimer seconds and switches them off, then waits m_AtivateTimer
 * seconds and switches them back on. Enabling the component also switches them on at once.
 */
using UnityEngine;
using System.Collections;

//測試　腳本
public class BCR_UISpriteAnimaionTimer : MonoBehaviour {

	[SerializeField] private UISpriteAnimation m_SpriteAnimation;
	private UISprite m_Sprite;

	[SerializeField] private float m_DeactivateTimer = 1;
	[SerializeField] private float m_AtivateTimer = 1;


	[SerializeField] private bool m_IsSpriteTimer = true;
	/// <summary>
	/// When true, the animation restarts from its first frame on every switch, both off and on.
	/// </summary>
	[SerializeField] private bool m_IsResetAnimaionWhenActive = true;


	// Use this for initialization
	void Start () {
		Setup();
	}
	
	private void Setup()
	{
		//取得 SpriteAnimaion 的元件或是 Sprite 元件
		if (m_SpriteAnimation == null) {
			m_SpriteAnimation = GetComponent<UISpriteAnimation>();
		}

		if (m_Sprite == null) {
			m_Sprite = GetComponent<UISprite>();
		}

		StartCoroutine(Coroutine_Update());
	}

	//當 OnEnable 的時候 
	private void OnEnable()
	{
		Setup();
		SetSpriteEnable(true);
	}
	
	private IEnumerator Coroutine_Update()
	{
		while(true)
		{	
			yield return new WaitForSeconds(m_DeactivateTimer);
			SetSpriteEnable(false);

			yield return new WaitForSeconds(m_AtivateTimer);
			SetSpriteEnable(true);
		}
	}
	
	private void SetSpriteEnable(bool flag)
	{
		//決定是否調整 SpriteAnimaion 
		if (m_SpriteAnimation != null) {
			if (m_IsResetAnimaionWhenActive) {
				// The reset runs whatever flag is passed, so a reappearing animation always starts
				// over.
				m_SpriteAnimation.ResetToBeginning();
			}
			m_SpriteAnimation.enabled = flag;
		}
		
		//決定是否調整 Sprite
		if (m_IsSpriteTimer && m_Sprite != null) {
			m_Sprite.enabled = flag;
		}
	}
}
