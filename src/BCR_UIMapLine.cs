/*
 * Colors three line sprites and sets three sliders, either instantly or by animating them from
 * their current values to new targets. Setup picks the mode from the state. In AUTO it records
 * each slider's start value and the difference to its target, and Update then steps every slider
 * until each has moved at least that far, after which the animation flag is cleared.
 */
using UnityEngine;

public class BCR_UIMapLine : MonoBehaviour {

    [SerializeField]
    private UISprite m_lineA;
    [SerializeField]
    private UISprite m_lineB;
    [SerializeField]
    private UISprite m_lineC;
    /// <summary>
    /// Must hold at least three sliders; indexes 0, 1 and 2 pair with values a, b and c.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<UISlider> m_sliderList;

	//前回の値
	private float m_sliderA;
	private float m_sliderB;
	private float m_sliderC;
	//変更値
	private float m_sliderAUpdate;
	private float m_sliderBUpdate;
	private float m_sliderCUpdate;

	//auto更新かそうじゃないか
	private bool m_auto;

	//完了フラグ
	private bool m_slideAflg;
	private bool m_slideBflg;
	private bool m_slideCflg;

	/// <summary>
	/// Outside AUTO the sliders jump straight to their targets, and the completion flags are left
	/// as they were.
	/// </summary>
	public void Setup(Color _color, float slider_a, float slider_b, float slider_c, BCF_OutGame_BattleEvEntrance.State _state)
    {
		m_lineA.color = _color;
		m_lineB.color = _color;
		m_lineC.color = _color;
		if (_state == BCF_OutGame_BattleEvEntrance.State.AUTO)
        {
			m_sliderA = m_sliderList[0].value;
			m_sliderB = m_sliderList[1].value;
			m_sliderC = m_sliderList[2].value;
			//現在値-以前の値=変更値
			m_sliderAUpdate = slider_a - m_sliderList[0].value;
			m_sliderBUpdate = slider_b - m_sliderList[1].value;
			m_sliderCUpdate = slider_c - m_sliderList[2].value;

			//2.5倍はUpdateに実数値を足す回数/1秒　1/2.5=約0.4秒でイベント画面は表示される
			m_auto = true;
			//フラグダウン
			m_slideAflg = false;
			m_slideBflg = false;
			m_slideCflg = false;
		}
        else
        {
			m_sliderList[0].value = slider_a;
			m_sliderList[1].value = slider_b;
			m_sliderList[2].value = slider_c;

			m_sliderA = slider_a;
			m_sliderB = slider_b;
			m_sliderC = slider_c;

			//演出しないので開始フラグダウン
			m_auto = false;
		}
    }

	void Update()
	{
		if (m_auto)
		{

			//スライダーバフ実行
			//上限に達したらフラグアップ
			if (Mathf.Abs(m_sliderA - m_sliderList[0].value) >= Mathf.Abs(m_sliderAUpdate))
			{
				m_slideAflg = true;
			}
			else
			{
				//上記の条件に達してないなら2.5倍して増やします
				m_sliderList[0].value += m_sliderAUpdate * (Time.deltaTime * 2.5f);
			}

			//スライダーバフ実行
			//上限に達したらフラグアップ
			if (Mathf.Abs(m_sliderB - m_sliderList[1].value) >= Mathf.Abs(m_sliderBUpdate))
			{
				m_slideBflg = true;
			}
			else
			{
				//上記の条件に達してないなら2.5倍して増やします
				m_sliderList[1].value += m_sliderBUpdate * (Time.deltaTime * 2.5f);
			}

			//スライダーバフ実行
			//上限に達したらフラグアップ
			if (Mathf.Abs(m_sliderC - m_sliderList[2].value) >= Mathf.Abs(m_sliderCUpdate))
			{
				m_slideCflg = true;
			}
			else
			{
				//上記の条件に達してないなら2.5倍して増やします
				m_sliderList[2].value += m_sliderCUpdate * (Time.deltaTime * 2.5f);
			}


			// The animation ends only when all three sliders have reached their deltas; a finished
			// slider stops moving while the others continue.
			if(m_slideAflg && m_slideBflg && m_slideCflg)
            {
				//フラグを管理して、終了ならFalseに
				m_auto = false;
            }

		}
	}
}
