/*
 * Shows a "+score" popup that later moves to a destination and passes its score to a callback.
 * SetScore shows the digits, places the plus sign at the digit slot indexed by the digit count,
 * and records the total width that SetParent uses for centring. Apply reparents the popup to the
 * destination and starts a half-second real-time move toward the destination's local origin.
 * Update interpolates until the end time, then Stop calls the callback once with the score, clears
 * the score and hides the object. Calling Stop early, or calling SetScore again, also delivers any
 * pending score.
 */
using UnityEngine;

/*!
	@brief	ボーナススコア
*/
//------------------------------------------------------------------------------
public class BCR_TPS_UIBonusScore : MonoBehaviour
{
	// 移動時間
	private const float MoveDuration = 0.5f;

	/// <summary>
	/// 加算時のコールバック
	/// </summary>
	/// <param name="a_score">スコア</param>
	public delegate void ScoreApplyCallback(int a_score);

	[SerializeField]
	BCR_TPS_UIDigitArray	m_scoreDisplay		= null;	//!< ディスプレイ

	[SerializeField]
	Transform				m_plusTransform		= null;	//!< プラス記号

	Transform		m_transform;
	int				m_score		= 0;					//!< スコア

	float			m_moveEndTime	= 0.0f;				//!< 移動終了時間
	Vector3			m_moveStartPosition	= Vector3.zero;	//!< 開始座標
	Transform		m_destination	= null;				//!< 着地

	ScoreApplyCallback	m_callback	= null;				//!< 反映時に呼ばれるコールバック

	float			m_centerOffset		= 0.0f;			//!< センター合わせ用のオフセット

	/// <summary>
	/// 親の設定
	/// </summary>
	/// <param name="a_transform">親の座標</param>
	/// <param name="a_offset">オフセット</param>
	/// <param name="a_center">センターかどうか</param>
	public void SetParent(Transform a_transform, Vector3 a_offset, bool a_center)
	{
		m_transform.SetParent(a_transform, false);

		if(a_center)
		{
			// Shifts x left by half the width recorded in SetScore, which covers the digits plus
			// the plus sign. With a stride of 20 and 3 digits the width is 80, so x moves by -40.
			// SetScore must therefore run first.
			a_offset.x	-= (m_centerOffset / 2.0f);
		}
		m_transform.localPosition		= a_offset;
		m_transform.localRotation		= Quaternion.identity;
		m_transform.localScale			= Vector3.one;
	}

	/*!
	 * @brief	スコア取得
	 * @param	a_score		スコア
	 * @param	a_destination	移動先
	 * @param	a_callback		反映コールバック
	 */
	public void SetScore(int a_score, Transform a_destination, ScoreApplyCallback a_callback)
	{
		// Passes any previous pending score to its callback before the new score replaces it.
		Stop();

		gameObject.SetActive(true);

		m_score			= a_score;
		m_destination	= a_destination;
		m_moveEndTime	= 0.0f;
		m_callback		= a_callback;

		// 桁数設定
		int	dispDigitCount		= m_scoreDisplay.SetNumber(a_score);

		// +を中央配置に
		Vector3 plusLocalPos				= m_plusTransform.localPosition;
		Vector2 scoreDisplayPivotOffset		= m_scoreDisplay.CalcPivotOffset(dispDigitCount);
		Vector2 digitPos					= m_scoreDisplay.CalcDigitPosition(scoreDisplayPivotOffset, dispDigitCount);
		plusLocalPos.x						= digitPos.x;
		plusLocalPos.y						= digitPos.y;
		m_plusTransform.localPosition		= plusLocalPos;

		// オフセット値として取っておく
		m_centerOffset						= m_scoreDisplay.GetStride().x * (dispDigitCount + 1); // +の分も足しておく
	}

	/*!
	 * @brief	ボーナススコア反映
	 */
	public void Apply()
	{
		// An end time above zero is what IsMoving tests, so Update animates from the next frame.
		m_moveEndTime				= GetTime() + MoveDuration;

		// worldPositionStays is true, so the popup keeps its on-screen spot. The start position is
		// then an offset from the destination, and Update shrinks that offset to zero.
		m_transform.SetParent(m_destination, true);
		m_transform.SetLocalPositionZ(-1.0f);

		m_moveStartPosition			= m_transform.localPosition;
	}

	//-----------------------------------------------------------------
	/*!
		@brief  停止
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void Stop()
	{
		// スコアに0以外が入っていて、コールバックが設定されているなら
		// 最後の時間まで行かずに止めた扱いとして、スコアを適用する。
		if(m_score > 0)
		{
			// The callback is cleared after one call, so a score is never delivered twice.
			if(m_callback != null)
			{
				m_callback(m_score);
				m_callback	= null;
			}
			m_score	= 0;
		}
		m_moveEndTime					= 0.0f;
	
		gameObject.SetActive(false);
	}
	
	void Awake()
	{
		m_transform						= GetComponent<Transform>();
	}
	
	void Start()
	{
		// A score set before Start runs keeps the object visible.
		if(m_score == 0)
		{
			// スコアが入っていないなら自動非表示に
			gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		if(IsMoving())
		{
			if(GetTime() < m_moveEndTime)
			{
				float	resetTime	= m_moveEndTime - GetTime();
				// The rate falls from 1 to 0 over MoveDuration. With 0.25 s left the rate is 0.5,
				// so x and y sit at half the start offset; z is left at -1.
				float	rate		= resetTime / MoveDuration;
				Vector3	currentPos	= m_transform.localPosition;
				currentPos.x		= Mathf.Lerp(0.0f, m_moveStartPosition.x, rate);
				currentPos.y		= Mathf.Lerp(0.0f, m_moveStartPosition.y, rate);
				m_transform.localPosition	= currentPos;
			}
			else
			{
				Stop();
			}
		}
	}

	/*!
	 * @brief	現在時刻取得
	 */
	private float GetTime()
	{
		return BCR_TPS_Time.GetRealTime();
	}
	
	/*!
	 * @brief	移動中か取得
	 */
	private bool IsMoving()
	{
		// Stop and SetScore reset the end time to 0, which ends the move.
		return (m_moveEndTime > 0.0f);
	}
}
