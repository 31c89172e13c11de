/*
 * Image-cycling switch: each click advances the index through the sprite-name list, wrapping back
 * to 0, shows the matching sprite and reports the new index to the single registered callback. A
 * press scales the button to 1.2 over 0.1 seconds, and release scales it back.
 */
using UnityEngine;

// 画像をクリックさせると変更するスイッチ.
[RequireComponent( typeof( BoxCollider ) )]
public class OBMEREX_ModelViewer_UIImageToggle : MonoBehaviour
{
	public delegate void ClickCallback( int a_index );

	[SerializeField]
	UISprite m_sprite;							// 画像を制御するスプライト.

	[SerializeField]
	string[] m_sprtieNameList;					// スイッチで操作される画像の名前が入っている配列.


	private ClickCallback	m_clickCallback;	// クリック時に呼ばれるコールバック.

	private int m_index;						// 現在選択中のインデックス.

	/// <summary>
	/// The callback fires on every in-range call, even when the index is unchanged, so SetIndex(0)
	/// also re-runs the off handler.
	/// </summary>
	public void SetIndex( int a_index )
	{
		// 存在しないIndexなら, 終了する.
		if( a_index < 0 ||
		    m_sprtieNameList.Length <= a_index )
		{
			return;
		}

		// Indexを設定する.
		m_index = a_index;

		// 画像を設定する.
		m_sprite.spriteName = m_sprtieNameList[ m_index ];

		// クリックするコールバックが存在しているのなら, そのコールバックを呼び出す.
		if(m_clickCallback != null)
		{
			m_clickCallback( m_index );
		}
	}

	// 現在選択中のインデックスを取得する.
	public int GetIndex( )
	{
		return m_index;
	}

	// クリック時に呼ばれるコールバックを設定する.
	public void SetClickCallback( ClickCallback a_clickCallback )
	{
		m_clickCallback = a_clickCallback;
	}

	// 押されたらボタンを大きくして、押されていないならボタンを小さくする.
	private void OnPress( bool a_isPressed )
	{
		if( a_isPressed )
		{
			TweenScale.Begin( this.gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f ) );
		}
		else
	    {
			TweenScale.Begin( this.gameObject, 0.1f, Vector3.one );
		}
	}

	// クリックされたら 0 ~ 配列の終端までループさせる.
	private void OnClick( )
	{
		// With three sprites, index 2 wraps around to 0.
		SetIndex( ( m_index + 1 ) % m_sprtieNameList.Length );
	}
	
	// Use this for initialization
	void Start( )
	{
	}

	// Update is called once per frame
	void Update( )
	{
	}
}
