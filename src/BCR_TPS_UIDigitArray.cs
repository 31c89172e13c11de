/*
 * Builds a row of digit objects from a prefab and writes an integer into them one decimal place
 * per object, with the ones place in element 0. Create destroys any previous digits, instantiates
 * m_place copies under this transform and lays them out. It runs from Awake and from the
 * four-argument overload. SetNumber fills the digits, can blank leading zeros, and re-aligns only
 * the digits that received a value. Each position is the pivot from CalcPivotOffset plus the index
 * times m_digitStride.
 */
using UnityEngine;

/// <summary>
/// 数値の配列
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIDigitArray")]
public class BCR_TPS_UIDigitArray : MonoBehaviour
{
	//	ローカルの位置揃え
	public enum Align : int
	{
		/// <summary>
		/// Chooses the pivot. Right leaves element 0 at the origin; Cener shifts the row back by
		/// half its width; Left shifts it back by the full width.
		/// </summary>
		Right   = 0 ,
		Cener       ,
		Left        ,
	}

	//						====================

	[SerializeField]    private             bool                    m_isBlankEnable         = false;
	[SerializeField]    private             BCR_TPS_UIDigit         m_digitAsset            = null;

	//	スタッキングの配置
	[SerializeField]    private             BCR_TPS_UIDigitArray.Align m_align              = Align.Right;

    /// <summary>
    /// The number of digit objects to create; 0 creates none.
    /// </summary>
    [SerializeField]    private             int                     m_place                 = 1;

	/// <summary>
	/// The step from one place to the next; its sign sets which way the higher places extend.
	/// </summary>
	[SerializeField]    private				Vector2				    m_digitStride           = Vector3.zero;


	//						====================

	private             BCR_TPS_UIDigit[]    m_digitArray            = null;

	//						====================

	/// <summary>
	/// コンポーネント生成
	/// </summary>
    public void Create( int a_place, bool a_isBlankEnable, BCR_TPS_UIDigit a_asset, Vector2 a_digitStride )
	{
        // The settings are overwritten first, then Create rebuilds from them.
        m_place             = a_place;
        m_isBlankEnable     = a_isBlankEnable;
        m_digitAsset        = a_asset;
	    m_digitStride       = a_digitStride;

        Create();
	}

    /// <summary>
    /// コンポーネント生成
    /// </summary>
    public void Create()
    {
        // The old digits are destroyed before rebuilding so that repeated calls do not pile up
        // objects.
        if ( m_digitArray != null )
        {
            for ( int i = 0; i < m_digitArray.Length; i++ )
            {
                Destroy( m_digitArray[i].gameObject );
            }
            m_digitArray = null;
        }

        //  0枚を明示したので、強制クリアしていい
        if ( m_place == 0 )
        {
            return;
        }

        //	数値配置
        m_digitArray = new BCR_TPS_UIDigit[ m_place ];

        for ( int i = 0; i < m_place; i++ )
        {
            // Create runs from Awake and again on each call to Create(...), each time replacing
            // the digits with a new set.
            GameObject t_digitObject = GameObject.Instantiate( m_digitAsset.gameObject ) as GameObject;

            BCR_TPS_UIDigit t_digit = t_digitObject.GetComponent< BCR_TPS_UIDigit >();
            m_digitArray[i]         = t_digit;

            //  毎回キープしてる必要があるので、ローカル位相だけキープして親子付けしなおす
            t_digit.transform.SetParentKeepLocalTransform( transform );
        }

        //	桁分の数値を表示
        AlignNumber( m_place );
    }

    //						====================

    /// <summary>
    /// 全数値の色を変える
    /// </summary>
    public void SetColor( Color a_color )
    {
        // The colour is applied to every digit, including blanked ones.
        if ( m_digitArray != null )
        {
            for ( int i = 0; i < m_digitArray.Length; i++ )
            {
                m_digitArray[i].SetColor( a_color );
            }
        }
    }

    /// <summary>
    /// 数値を桁ごとにアニメーション
    /// </summary>
    public int SetNumber( int a_number )
    {
        // Counts only the places given a digit, not blanks.
        int t_place = 0;

        if ( m_digitArray != null )
        {
            for ( int i = 0; i < m_digitArray.Length; i++ )
            {
                int t_number = a_number;

                a_number /= 10;
                // Example: for 305, element 0 gets 5 (value becomes 30), element 1 gets 0 (value
                // becomes 3), element 2 gets 3, and element 3 sees 0. Places beyond the array are
                // dropped, so 1234 in three places shows 234.
                int t_digit = t_number - a_number * 10;

                //	一桁目はブランクにしない
                if ( m_isBlankEnable && i != 0 && t_number <= 0 )
                {
                    m_digitArray[i].SetBlank();
                }
                else
                {
                    m_digitArray[i].SetDigit( t_digit );
                    t_place++;
                }
            }
        }

        // Blanks come only after the shown places, so aligning the first t_place elements
        // positions exactly the visible digits.
        AlignNumber( t_place );
        return t_place;
    }

    /// <summary>
    /// 桁数を取得
    /// </summary>
    public int GetPlaceNum()
    {
        return m_place;
    }

    /// <summary>
    /// 数値オブジェクトを取得
    /// </summary>
    public BCR_TPS_UIDigit GetDigitObject( int a_index )
    {
        return m_digitArray[ a_index ];
    }

	/// <summary>
	/// 数値の配置
	/// </summary>
	private void AlignNumber( int a_place )
	{
		// Example: with stride (-10,0) and 3 places, Right gives x = 0, -10, -20; Left gives pivot
		// 30 and x = 30, 20, 10; Cener gives pivot 15 and x = 15, 5, -5.
		Vector2 t_pivotOffset = CalcPivotOffset( a_place );

		for ( int i = 0; i < a_place; i++ )
		{
			// The Vector2 converts to a Vector3 with z = 0, so each digit's local z is reset to 0.
			m_digitArray[ i ].transform.localPosition = CalcDigitPosition( t_pivotOffset, i );
		}
	}

	/// <summary>
	/// 基準点へのオフセット
	/// </summary>
	/// <returns>The pivot offset.</returns>
	/// <param name="a_place">Place.</param>
	public Vector2 CalcPivotOffset( int a_place )
	{
		Vector2 t_pivotOffset = Vector2.zero;

		switch ( m_align )
		{
			case Align.Right:
				{
					t_pivotOffset = Vector2.zero;
					break;
				}

			//	ピポット用意してないから0センターに意味がない(多桁に突入されて管理しきれねー)
			case Align.Cener:
				{
					t_pivotOffset	= -m_digitStride * (float)a_place / 2.0f;
					break;
				}

			case Align.Left:
				{
					t_pivotOffset	= -m_digitStride * (float)a_place;
					break;
				}
		}

		return t_pivotOffset;
	}

	/// <summary>
	/// ローカル位置を計算
	/// </summary>
	/// <returns>The digit position.</returns>
	/// <param name="a_offset">Offset.</param>
	/// <param name="a_place">Place.</param>
	public Vector2 CalcDigitPosition( Vector2 a_offset, int a_place )
	{
		//	必要なポジションを求める
		return a_offset + m_digitStride * (float)a_place;
	}

	//						====================

	/// <summary>
	/// ブランクの有効
	/// </summary>
	public void SetBlankEnable( bool a_enabled )
	{
		// Takes effect on the next SetNumber.
		m_isBlankEnable = a_enabled;
	}

	//						====================

	//						====================

	/// <summary>
	/// 数値の幅
	/// </summary>
	public Vector2 GetStride()
	{
		return m_digitStride;
	}

	//						====================

	/// <summary>
	/// アウェイク
	/// </summary>
	private void Awake ()
	{
        // Builds from the serialized settings; the overload of Create can rebuild later.
        Create();
	}

    /// <summary>
    /// アップデート
    /// </summary>
	private void Update ()
	{
	}
}
