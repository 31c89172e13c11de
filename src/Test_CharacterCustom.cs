/*
 * A test screen for character armour customisation. Awake runs BCR_MainSystem.Setup, and Update
 * then polls until the asset manager is ready. At that point it attaches a builder for character 1
 * and sorts the parameter manager's armour list into head, body and accessory lists. OnGUI draws
 * nothing until the builder exists; after that it shows slot and character selectors and a
 * scrolling list of armour buttons that call ChangeArmour. Update also turns mouse drags into
 * vertical scrolling and raises a dragged flag, so a drag released over a button does not count as
 * a pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test_CharacterCustom : MonoBehaviour
{
	enum Armour
	{
		Head,
		Body,
		Accessory,
		Max,
	}
	/// <summary>
	/// This index is zero-based and is passed to the builder as index + 1, so values 0 to 6 select
	/// characters 1 to 7.
	/// </summary>
	private int m_characterIndex	= 0;

	private Armour m_armourType			= Armour.Head;
	
	private BCR_Character_CustomBuilderObject m_builder;

	private List<BCR_List_Armour> m_headArmourParameterList;
	private List<BCR_List_Armour> m_bodyArmourParameterList;
	private List<BCR_List_Armour> m_accessoryArmourParameterList;
	
	/// <summary>
	/// The highlighted entry in the current slot's list; it resets to 0 whenever the slot or the
	/// character changes.
	/// </summary>
	private int m_armourIndex		= 0;

	private Vector2 m_scrollPosition;
	
	/// <summary>
	/// Set once a drag moves far enough, which makes OnGUI ignore button clicks; the next mouse
	/// press clears it.
	/// </summary>
	private bool m_dragged = false;
	
	private bool m_menuVisible = true;
	
	private Vector3 m_mousePrevPosition = Vector2.zero;
	private Vector3 m_mouseDelta		= Vector2.zero;

	void Awake() {
		BCR_MainSystem.Setup();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
		// The builder also marks that setup is done: once it exists, this block never runs again
		// and OnGUI starts drawing.
		if( m_builder == null ) {
			if( OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsReady() ) {
				// This deletes all cached asset bundle data before the builder is created.
				Caching.CleanCache();
				
				m_builder = gameObject.AddComponent<BCR_Character_CustomBuilderObject>();
				m_builder.SetupForOutGame( m_characterIndex + 1 );
				
				m_headArmourParameterList = new List<BCR_List_Armour>();
				m_bodyArmourParameterList = new List<BCR_List_Armour>();
				m_accessoryArmourParameterList = new List<BCR_List_Armour>();
				foreach( BCR_List_Armour parameter in OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmourList()) {
					// An armour entry whose type matches none of the three cases goes into no
					// list.
					switch( (BCR_Define_Character)parameter.type) {
					case BCR_Define_Character.ARMOUR_TYPE_head:
						m_headArmourParameterList.Add( parameter );
						break;
					case BCR_Define_Character.ARMOUR_TYPE_body:
						m_bodyArmourParameterList.Add( parameter );
						break;
					case BCR_Define_Character.ARMOUR_TYPE_acces:
						m_accessoryArmourParameterList.Add( parameter );
						break;
					}
				}
			}
		}
		
		//-------------------------------------------------.
		// スクロール.
		//-------------------------------------------------.
		if( Input.GetMouseButtonDown( 0 ) ) {
			m_mousePrevPosition = Input.mousePosition;
			
			m_mouseDelta = Vector3.zero;
			
			m_dragged = false;
		} else if( Input.GetMouseButton( 0 ) ) {
			// The delta is measured from the previous frame's position, so a 10-pixel upward move
			// adds 10 to the scroll y.
			m_mouseDelta = Input.mousePosition - m_mousePrevPosition;
			
			m_scrollPosition.y += m_mouseDelta.y;
			
			// The threshold scales with screen width. On a 1000-pixel-wide screen the squared move
			// must exceed 20, which is about 4.5 pixels in one frame.
			if( m_mouseDelta.sqrMagnitude/Screen.width > 0.02f ) {
				m_dragged = true;
			}
			
			m_mousePrevPosition = Input.mousePosition;
		}
	}
	
	void OnGUI() {
		if( m_builder == null ) {
			return ;
		}
		
		GUILayout.Label( "ready = " + m_builder.IsReady() + " : " + m_builder.GetProgress() );
		
		var option = new GUILayoutOption[] {
			GUILayout.Width(Screen.width * 0.4f), GUILayout.Height(Screen.height * 0.05f)
		};
		
		if( GUILayout.Button( "Menu", option ) ) {
			m_menuVisible = !m_menuVisible;
		}
		
		if( m_menuVisible ) {
			
			//-------------------------------------------------.
			// 部位のセレクター.
			//-------------------------------------------------.
			GUILayout.BeginHorizontal();
			if( GUILayout.Button( m_armourType.ToString(), option ) ) {
				// This cycles Head, Body, Accessory and back to Head; Max serves only as the count
				// for the modulo.
				m_armourType = (Armour)(((int)m_armourType + 1)%(int)Armour.Max);
				
				m_scrollPosition = Vector2.zero;
				m_armourIndex = 0;
			}
			
			if( GUILayout.Button( "Chara=" + (m_characterIndex + 1), option ) ) {
				// The index wraps after seven characters, so 6 goes back to 0.
				m_characterIndex = (m_characterIndex + 1)%7;
				
				// The builder is set up again for the new character, but the armour lists are not
				// rebuilt.
				m_builder.SetupForOutGame( m_characterIndex + 1 );
				
				m_armourIndex = 0;
			}
			
			GUILayout.EndHorizontal();
			
			//-------------------------------------------------.
			// ボックス.
			//-------------------------------------------------.
			GUILayout.Box( "head =" + m_builder.GetHeadArmourView().id 
			              + ", body =" + m_builder.GetBodyArmourView().id
			              + ", acc  =" + m_builder.GetAccessoryArmourView().id );
			
			//-------------------------------------------------.
			// リスト部分.
			//-------------------------------------------------.
			m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition, GUILayout.Width(Screen.width * 0.45f) );
			
			Color prevContentColor = GUI.contentColor;
			
			// The modulo keeps the slot below Max, so one of the three cases always assigns a list
			// before the loop reads Count.
			List<BCR_List_Armour> armourParameterList = null;
			switch( m_armourType ) {
			case Armour.Head:
				armourParameterList = m_headArmourParameterList;
				break;
			case Armour.Body:
				armourParameterList = m_bodyArmourParameterList;
				break;
			case Armour.Accessory:
				armourParameterList = m_accessoryArmourParameterList;
				break;
			}
			
			for( int index = 0 ; index < armourParameterList.Count ; index++ ) {
				var parameter = armourParameterList[index];
				
				GUI.contentColor = ( m_armourIndex == index ) ? Color.red : Color.white;
				
				if( GUILayout.Button( "[" + parameter.id + "]" + "\n" + parameter.gm_name, option ) ) {
					// A click at the end of a drag is ignored. A real click highlights the entry,
					// applies the armour and leaves the loop.
					if( !m_dragged ) {
						m_armourIndex = index;
						
						m_builder.ChangeArmour( parameter.id );
						
						break;
					}
				}
			}
			
			// Restoring the colour keeps later GUI from taking the last red or white tint.
			GUI.contentColor = prevContentColor;
			
			GUILayout.EndScrollView();
		}
	}
}
