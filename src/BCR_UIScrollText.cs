/*
 * Scrolls a label sideways inside a clipping panel when the text is wider than the panel's view.
 * Setup sets the text, resets the colour to opaque white and arms a wait of START_TIME seconds.
 * Update counts that wait down, then moves the label left each frame by m_moveAmount per second
 * and wraps it to the right edge once it has fully left. StartScroll skips the wait, and
 * SetDefaultPosition restores the position saved in Awake.
 */
using UnityEngine;

//==========================================================
/// <summary>
/// スクロールするテキスト.
/// </summary>
//==========================================================
public class BCR_UIScrollText : MonoBehaviour 
{
	[SerializeField] private OBMEREX_UILabel	m_label;			// ラベル.
	[SerializeField] private UIWidget	  m_background;		// 背景.
	[SerializeField] private UIPanel	    m_panel;			// パネル描画を管轄しているPanel.
	
	public UILabel GetLabel(){ return m_label; }
	public UIPanel GetPanel(){ return m_panel; }
	
	public const float START_TIME = 2.0f;									// 開始時間.
	public static float MoveAmount = 50f;											
	private float m_scrollStartTime;
	private float m_moveAmount;
	
	// 初期表示位置.
	private Vector3 m_labelDefaultPos;

	void Awake()
	{
		m_labelDefaultPos = m_label.transform.localPosition;
	}
	
	public void Setup( string _text )
	{	
		m_label.text = _text;
		m_label.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		
		m_scrollStartTime = START_TIME;
		
		if(BCR_ParamManager.Instance != null)
		{
			m_moveAmount = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.SCROLLTEXT_ANIM_SPEED);
		}
		else
		{
			//バトルコンテキストメニューのように以前からあるUIが間違って誰かにとって使われたときに処理が止まることを防ぐためのもの
			m_moveAmount = MoveAmount;
		}
	}
	
	//スクロールを開始する.
	public void StartScroll()
	{
		m_scrollStartTime = 0;
	}

	
	// 初期位置に戻す.
	public void SetDefaultPosition()
	{
		m_label.transform.localPosition = m_labelDefaultPos;
	}
	
	void Update()
	{
		// Text that fits the view never moves, and its wait timer is not counted down.
		if( m_label.width > m_panel.GetViewSize().x )
		{	
			// ちょっと待つ.
			if(m_scrollStartTime > 0){
				m_scrollStartTime -= Time.deltaTime;		
			// 動かす.
			}else{
				float x = m_label.transform.localPosition.x - Time.deltaTime * m_moveAmount;
				
				// For example, with a label width of 400 and a view width of 300, once x passes
				// -400 the label jumps to x 300 and enters again from the right.
				if(x < -m_label.width){
					x = m_panel.GetViewSize().x;
				}
				
				m_label.transform.SetLocalPositionX( x );
			}
		}
	}
}
