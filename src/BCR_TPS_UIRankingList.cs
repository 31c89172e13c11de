/*
 * Shows a vertical list of ranking panels, one per entrant, placed by their order, and animates
 * the local player's panel when the ranking changes. EntryRanker creates and positions a panel for
 * each ranker, and UpdateRanking stores a new rank and order and raises a change flag. On the next
 * Idle frame, Update slides the other panels out along X. It then sets every panel's rank text,
 * tweens the player's panel to its new Y slot, snaps the others to their slots, and slides them
 * back in. Each phase is timed from the real time at which its state began.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCR_TPS_UIRankingList : MonoBehaviour
{
	[SerializeField]
	private	BCR_TPS_UIRankingPanel	m_panelPrefab	= null;

	/// <summary>ランキングのパネルとオーダーがセットになった構造体</summary>
	private class Ranker
	{
		/// <summary>
		/// Matched against the id passed to UpdateRanking and Burst.
		/// </summary>
		public	int							uniqueId	= 0;
		public	BCR_TPS_UIRankingPanel		panel		= null;
		public	int							rank		= 0;
		public	int							order		= 0;
	}
	
	private enum State
	{
		Idle,
		PanelSlideOut,
		PanelMove,
		PanelSlideIn,
	}
	
	[SerializeField]
	private	float							m_panelArrangeOffset	= -40.0f;
	[SerializeField]
	private	float							m_panelSlideOffset		= -312.0f;
	[SerializeField]
	private	float							m_panelSlideDuration	= 0.25f;
	[SerializeField]
	private	float							m_panelMoveDuration		= 0.25f;

	private State							m_state					= State.Idle;
	private	float							m_stateStartTime		= 0.0f;
	private	List<Ranker>					m_rankerList			= new List<Ranker>( 4 );
	private	Ranker							m_self					= null;
	/// <summary>
	/// Set by UpdateRanking and consumed once in Idle. A change that arrives during an animation
	/// sets it again, so another cycle runs after the list returns to Idle.
	/// </summary>
	private	bool							m_rankingChanged		= false;
	private	float							m_panelMoveFrom			= 0.0f;
	private	float							m_panelMoveTo			= 0.0f;
	private	Transform						m_transform;
	
	/// <summary>ランカーをエントリーする</summary> 
	public	void	EntryRanker( int a_uniqueId, string a_userName, BCR_TPS_Actor a_character, int a_order, bool a_self )
	{
		GameObject go		= Instantiate( m_panelPrefab.gameObject ) as GameObject;
		var panel			= go.GetComponent<BCR_TPS_UIRankingPanel>();
		panel.Setup( a_character, a_userName, a_self, m_transform );

		var ranker			= new Ranker();
		ranker.uniqueId		= a_uniqueId;
		ranker.rank			= 1;
		ranker.order		= a_order;
		ranker.panel		= panel;
		// The initial Y comes from the order, so order 3 starts at -120.
		ranker.panel.SetPositionY( OrderToPositionY( a_order ) );
		
		m_rankerList.Add( ranker );
		if( a_self == true )
		{
			// The panel that the move phase tweens. Other panels only slide out and snap into
			// place.
			m_self			= ranker;
		}
	}
	
	/// <summary>ランキングを更新する</summary> 
	public	void	UpdateRanking( int a_uniqueId, int a_rank, int a_order )
	{
		for( int i = 0 ; i < m_rankerList.Count ; ++i )
		{
			var ranker			= m_rankerList[ i ];
			if( ranker.uniqueId == a_uniqueId )
			{
				// Only a real change raises the flag. An unknown id is silently ignored.
				if( ranker.rank != a_rank || ranker.order != a_order )
				{
					m_rankingChanged	= true;
					ranker.rank		= a_rank;
					ranker.order	= a_order;
				}
				break;
			}
		}
	}
	
	/// <summary>バーストを発生させる</summary>
	public	void	Burst( int a_uniqueId )
	{
		for( int i = 0 ; i < m_rankerList.Count ; ++i )
		{
			var ranker			= m_rankerList[ i ];
			if( ranker.uniqueId == a_uniqueId )
			{
				ranker.panel.Burst();
				break;
			}
		}
	}
	
	/// <summary>ランキング表示をブロックする</summary>
	public	void	DisableRanking( bool a_disabled )
	{
		// Blocking the ranking shifts the whole list 52 units left, and each panel is told as
		// well.
		float	x	= a_disabled == true ? -52.0f : 0.0f;
		m_transform.SetLocalPositionX( x );
		for( int i = 0 ; i < m_rankerList.Count ; ++i )
		{
			Ranker	ranker	= m_rankerList[ i ];
			ranker.panel.DisableRanking( a_disabled );
		}
	}

	private	void	Awake()
	{
		m_transform	= GetComponent<Transform>();
	}
	
	private	void	Start()
	{
	}
	
	private	void	Update()
	{
		switch( m_state )
		{
			case State.Idle	:
				if( m_rankingChanged == true )
				{
					// The flag is cleared before the cycle starts, so a later update can trigger
					// another one.
					m_rankingChanged = false;
					SetState( State.PanelSlideOut );
				}
				break;

			case State.PanelSlideOut	:
				if( UpdatePanelSlide( 0.0f, m_panelSlideOffset ) == false )
				{
					StartMovePanel();
				}
				break;
				
			case State.PanelMove	:
				// Progress is clamped to the range 0 to 1. For example, 0.125 s into a 0.25 s move
				// gives a rate of 0.5.
				float	rate			= Mathf.Clamp01( GetStateTime() / m_panelMoveDuration );
				float	y				= BCR_TPS_Interpolation.Lerp( m_panelMoveFrom, m_panelMoveTo, rate, BCR_TPS_Interpolation.Type.EaseInOut2 );
				m_self.panel.SetPositionY( y );
				if( 1.0f <= rate )
				{
					// The other panels snap to their new slots while they are still slid out, so
					// only the player's panel is seen moving.
					for( int i = 0 ; i < m_rankerList.Count ; ++i )
					{
						var ranker		= m_rankerList[ i ];
						if( ranker == m_self )
						{
							continue;
						}
									
						y				= OrderToPositionY( ranker.order );
						ranker.panel.SetPositionY( y );
					}
					SetState( State.PanelSlideIn );
				}
				break;
				
			case State.PanelSlideIn	:
				// Slides the other panels back from the offset to X 0, then returns to Idle.
				if( UpdatePanelSlide( m_panelSlideOffset, 0.0f ) == false )
				{
					SetState( State.Idle );
				}
				break;
		}
	}

	private	void	SetState( State a_state )
	{
		m_state				= a_state;
		m_stateStartTime	= BCR_TPS_Time.GetRealTime();
	}
	
	private	float	GetStateTime()
	{
		return BCR_TPS_Time.GetRealTime() - m_stateStartTime;
	}
	
	private	float	OrderToPositionY( int a_order )
	{
		return a_order * m_panelArrangeOffset;
	}
	
	private	void	StartMovePanel()
	{
		SetState( State.PanelMove );
		
		for( int i = 0 ; i < m_rankerList.Count ; ++i )
		{
			var	ranker		= m_rankerList[ i ];
			// Rank text is updated while the others are out of view. The second argument marks the
			// local player's panel.
			ranker.panel.SetRank( ranker.rank, ranker == m_self );
		}
		
		Vector3						position	= m_self.panel.GetPosition();
		// The tween starts from where the panel actually is, not from its old slot.
		m_panelMoveFrom			= position.y;
		m_panelMoveTo			= OrderToPositionY( m_self.order );
	}

	private	bool	UpdatePanelSlide( float a_from, float a_to )
	{
		float	time			= GetStateTime();
		float	rate			= Mathf.Clamp01( time / m_panelSlideDuration );
		float	x				= BCR_TPS_Interpolation.Lerp( a_from, a_to, rate, BCR_TPS_Interpolation.Type.EaseOut2 );
		for( int i = 0 ; i < m_rankerList.Count ; ++i )
		{
			Ranker	ranker	= m_rankerList[ i ];
			if( ranker == m_self )
			{
				continue;
			}
			ranker.panel.SetPositionX( x );
		}
		// Returns false once the elapsed time reaches the duration. The rate is clamped to 1 on
		// that frame, so the panels get their final X before the state changes.
		return time < m_panelSlideDuration;
	}
}
