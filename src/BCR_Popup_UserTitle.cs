/*
 * Builds a title-selection popup. Setup takes the owned title ids and server progress, keeps every
 * title not marked hidden, attaches progress, sorts by id, and feeds a recycling scroll view.
 * Clicking a row stores m_selectTitleID and moves the highlight frame. Decide sends a change
 * request only when the pick differs from the current title. Otherwise it completes at once. Close
 * and a completed decide both mark every owned title as read in local save before calling back.
 * Update keeps the scroll view at its start while the popup is opening.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using BCR.Network.Task;
using OBMEREX.Network;
using OBMEREX.Network.Task;
public class BCR_Popup_UserTitle : MonoBehaviour
{
	public enum State
	{
		Setup = 0,
		Idle,
		Network,
	}

	/// <summary>
	/// One list row: whether the title is owned, its param entry, and its progress. Owned titles
	/// get a synthetic progress entry.
	/// </summary>
	[System.Serializable]
	public class TitleData
	{
		public bool isGet;
		public BCR_List_Title param;
		public TitleProgress progress;
	}

	[SerializeField] protected BCR_Popup_WindowL m_windowL;
	[SerializeField] protected BCR_UIScrollViewWrap m_scrollView;

	/// <summary>
	/// -1 until a row is clicked. While it is -1, the frame follows the player's current title.
	/// </summary>
	int m_selectTitleID = -1;
	System.Collections.Generic.List<TitleData> m_titleList;
	System.Collections.Generic.List<int> m_getTitleList;
	/// <summary>
	/// Filled with the owned titles in Setup and written to local save by ReadTitles.
	/// </summary>
	System.Collections.Generic.HashSet<int> m_readTitles; ///< @brief 登録さた既読リスト
	State m_state;
	System.Action m_onClose;
	System.Action m_onDecide;

	void Update()
	{
		switch( m_state )
		{
		// While the open animation plays, the scroll position is reset every frame. The first
		// frame after it ends switches to Idle, and no other state is handled here.
		case State.Setup:
			if( BCR_PopupManager.Instance.IsOpenAnimation() == true )
			{
				m_scrollView.ResetPosition();
			}
			else
			{
				m_state = State.Idle;
			}
			break;
		}
	}
	
	public void Setup( string _popupTitle, System.Collections.Generic.List<int> _titles, System.Collections.Generic.List<TitleProgress> _titleProgress, System.Action _onClose, System.Action _onDecide )
	{
		m_state = State.Setup;
		m_getTitleList = _titles;
		m_onClose = _onClose;
		m_onDecide = _onDecide;
		m_readTitles = new HashSet<int>();
		
		m_windowL.SetupTitle( _popupTitle );
		
		BCR_UIButton _closeButton = m_windowL.GetButton<BCR_UIButton>(0);
		{
			_closeButton.onClickBCR = OnPopupButtonClose;
		}
		
		BCR_UIButton _determineButton = m_windowL.GetButton<BCR_UIButton>(2);
		{
			_determineButton.Setup( OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Determine" ) );
			_determineButton.onClickBCR = OnPopupButtonDecide;
		}
		
		System.Collections.Generic.List<BCR_List_Title> _list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitleList();
		m_titleList = new System.Collections.Generic.List<TitleData>();

		foreach (BCR_List_Title title in _list)
		{
			// Titles with hidden set to 1 never appear, even when owned.
			if(title.hidden == 1) { // 非表示
				continue;
			}
			
			TitleData data = new TitleData();
			data.param = title;
			data.isGet = m_getTitleList.Any(c => c == title.id);
			if( data.isGet == true )
			{
				data.progress = new TitleProgress()
				{
					id = title.id,
					progress = -1, //< 非取得、を取得済みに偽る
				};
			}
			else
			{
				// Null when the server sent no progress entry for this id.
				data.progress = _titleProgress.FirstOrDefault(c => c.id == title.id);
			}
			
			m_titleList.Add( data );

			if( data.isGet == true ) //> 取得済みは全て既読扱い
			{
				m_readTitles.Add( data.param.id );
			}	
		}
		
		// Sorts ascending by id. For example, ids 3 and 7 give -4, so 3 comes first.
		m_titleList.Sort( (TitleData x, TitleData y) =>
		{
			return x.param.id - y.param.id;
		});
		
		System.Action<BCR_UIButton, int> _onInitializeItem = (BCR_UIButton btn, int index) =>
		{
			BCR_UIPanelUserTitleButton _titleButton = btn.GetComponent<BCR_UIPanelUserTitleButton>();
			if (_titleButton != null)
			{
				// Titleセットアップ
				_titleButton.Setup(m_titleList[index], null);
				
				// Rows are recycled, so the frame is recomputed each time. After a pick, the
				// picked title keeps the frame.
				if ((m_selectTitleID == -1 && _titleButton.GetTitle().id == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetTitleId()) || (m_selectTitleID != -1 && _titleButton.GetTitle().id == m_selectTitleID))
				{
					_titleButton.SetActiveFrame( true );
				}
				else
				{
					_titleButton.SetActiveFrame( false );
				}
			}
		};
		
		// A click updates m_selectTitleID and re-frames every live child of the wrap content. Rows
		// scrolled out of view pick up the frame from _onInitializeItem when they are reused.
		System.Action<BCR_UIButton> _onClickItem = (BCR_UIButton btn) =>
		{
			BCR_UIPanelUserTitleButton _titleButton = btn.GetComponent<BCR_UIPanelUserTitleButton>();
			if (_titleButton != null)
			{
				BCR_List_Title _title = _titleButton.GetTitle();
				if (_title != null)
				{
					m_selectTitleID = _title.id;
					Transform _transform = m_scrollView.GetWrapContent().transform;
					int _count = _transform.childCount;
					for (int i = 0; i < _count; i++)
					{
						BCR_UIPanelUserTitleButton _item = _transform.GetChild(i).GetComponent<BCR_UIPanelUserTitleButton>();
						if (_item != null)
						{
							if (_item.GetTitle().id == m_selectTitleID)
							{
								_item.SetActiveFrame( true );
							}
							else
							{
								_item.SetActiveFrame( false );
							}
						}
					}
				}
			}
		};
		
		m_scrollView.SetMaxItemCount( 14 );
		
		// The item count is the filtered list's length, so hidden titles leave no gaps in the
		// scroll view.
		m_scrollView.Initialize<BCR_UIPanelUserTitleButton>(
			m_titleList.Count, 
			new BCR_UIScrollViewWrap.OnInitializeItem(_onInitializeItem),
			new BCR_UIScrollViewWrap.OnClickItem(_onClickItem),
			null,
			0
		);
	}

	/// <summary>
	/// Runs on close and after a completed decide. A failed decide request writes nothing.
	/// </summary>
	void ReadTitles()
	{
		foreach( int _titleID in m_readTitles )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetReadTitle( _titleID );
		}
	}

	void OnPopupButtonClose( BCR_UIButton _btn )
	{
		ReadTitles();

		if( m_onClose != null )
		{
			m_onClose();
		}
	}
	
	void OnPopupButtonDecide( BCR_UIButton _btn )
	{
		// 選択されたタイトルが現在のものと違う
		if( ( m_selectTitleID != -1 ) && ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetTitleId() != m_selectTitleID ) )
		{
			m_state = State.Network;
			BCR_NetworkInterface.RequestUserTitle( m_selectTitleID, new TaskBase.CallbackComplete( NetworkUserTitleComplete ), new TaskBase.CallbackError( NetworkUserTitleError ) );
		}
		else
		{
			// Nothing to change: completion runs locally with a null response, which
			// NetworkUserTitleComplete does not read.
			NetworkUserTitleComplete(null);
		}
	}


	void NetworkUserTitleComplete( HttpConnection.ResponseParamBase res )
	{
		m_state = State.Idle;

		ReadTitles();
		
		if( m_onDecide != null )
		{
			m_onDecide();
		}
	}
	
	/// <summary>
	/// On error no callback fires and owned titles are not marked read. The popup stays open in
	/// Idle.
	/// </summary>
	void NetworkUserTitleError( int _error )
	{
		m_state = State.Idle;
		
		Debug.LogError( "NetworkUserTitleError : " + _error );
	}
}
