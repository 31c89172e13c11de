/*
 * Drives an interactive model viewer. Start builds the settings checkboxes, scene icons and model
 * entries from inspector lists, and connects the toggles, the reset button and the touch listener
 * to handlers in this class. Picking a model loads it from Resources under m_modelRoot, records
 * each renderer's material and fills the info label. Picking a scene loads a level while this
 * object persists. Update applies the auto-rotation settings and pinch zoom, and OnPress/OnDrag
 * track up to two touches to orbit the camera pivot. The three popup toggles close one another,
 * and the settings are read by index in SettingsCheck order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class OBMEREX_ModelViewer : MonoBehaviour
{
	/// <summary>
	/// One scene-picker entry: sceneName is handed to Application.LoadLevel when its icon is
	/// chosen, and sceneIcon becomes the entry's texture.
	/// </summary>
	[Serializable]
	public class SceneInfo
	{
		public string sceneName;
		public Texture2D sceneIcon;
	}

	/// <summary>
	/// Each entry is a path relative to a Resources folder and is passed to Resources.Load on
	/// selection; its file-name part is shown as the entry label and the model name.
	/// </summary>
	public List<string> m_modelPathList;		// エディタから設定して下さい.

	public List<SceneInfo> m_sceneList;			// シーンの情報をエディタから設定して下さい.

	[SerializeField]
	Camera 	m_uiCamera;						// UIのカメラを設定して下さい.

	[SerializeField]
	UILabel		m_modelNameLabel;				// モデルの名前が表示されるラベル.

	[SerializeField]
	OBMEREX_ModelViewer_UIImageToggle 	m_infomationToggle;

	[SerializeField]
	UILabel		m_infomationLabel;				// モデルの情報が表示されるラベル.

	[SerializeField]
	OBMEREX_ModelViewer_UIImageToggle 	m_animationToggle;

	[SerializeField]
	 UIButton 	m_cameraResetButton;			// かめらをリセットさせるボタン.

	[SerializeField]
	OBMEREX_ModelViewer_UIImageToggle 	m_settingsToggle;

	[SerializeField]
	OBMEREX_ModelViewer_UIImageToggle 	m_sceneToggle;

	[SerializeField]
	OBMEREX_ModelViewer_UIImageToggle 	m_modelToggle;

	[SerializeField]
	GameObject m_modelSelectionPopup;			// モデルの選択を行うポップアップ.

	[SerializeField]
	UIGrid		  m_modelSelectionListRoot;
	
	[SerializeField]
	OBMEREX_ModelViewer_ModelSelection	m_modelSelectionPrefab;

	[SerializeField]
	GameObject m_sceneSelectionPopup;			// シーンの選択を行うポップアップ.

	[SerializeField]
	UIGrid		  m_sceneSelectionListRoot;
	
	[SerializeField]
	OBMEREX_ModelViewer_SceneSelection	m_sceneSelectionPrefab;

	[SerializeField]
	GameObject  m_sceneSelectFrame;				// 選択したシーンにエフェクトを付けるオブジェ.

	[SerializeField]
	GameObject m_settingsPopup;					// ビューワー内での設定を行うポップアップ.

	/// <summary>
	/// Captions for the settings checkboxes, read by SettingsCheck index in Start, so the array
	/// needs at least SettingsCheck.Max entries.
	/// </summary>
	[SerializeField]
	string[]	m_settingsOptionNameList = new string[(int)SettingsCheck.Max];
	
	[SerializeField]
	UIGrid		  m_settingsCheckboxRoot;
	
	[SerializeField]
	OBMEREX_ModelViewer_SettingsCheckbox	m_settingsCheckboxPrefab;

	[SerializeField]
	Transform m_modelRoot;

	[SerializeField]
	Transform m_modelCameraPivot;

	[SerializeField]
	Camera m_modelCamera;

	[SerializeField]
	UIEventListener	m_eventListenner;			// カメラをコントロールするために上記のカメラを囲む透明な四角い物に付けて下さい.

	/// <summary>
	/// Replacement material put on the model's renderers while the simple-material setting is
	/// checked.
	/// </summary>
	[SerializeField]
	Material	m_modelDefaultMaterial;

	/// <summary>
	/// Maps each renderer of the current model to the material it had when loaded, so unchecking
	/// simple material can restore it; cleared whenever the model is replaced.
	/// </summary>
	private Dictionary<Renderer, Material >	m_modelMaterialTable = new Dictionary<Renderer, Material>();
	
	private GameObject	m_model;

	/// <summary>
	/// Pivot angles and camera local z and y captured in Start; the reset button returns to the
	/// angles and z.
	/// </summary>
	private float		m_modelCameraInitialRotationX;
	
	private float		m_modelCameraInitialRotationY;
	
	private float  		m_modelCameraInitialDistance;
	
	private float  		m_modelCameraInitialHeight;

	/// <summary>
	/// Current pivot angles; X is kept within -90 to 90 by SetModelCameraRotation, while Y
	/// accumulates without bound.
	/// </summary>
	private float		m_modelCameraRotationX;
	
	private float		m_modelCameraRotationY;
	
	/// <summary>
	/// Local z of the model camera, kept at or below zero by SetModelCameraDistance.
	/// </summary>
	private float  		m_modelCameraDistance;
	
	/// <summary>
	/// Viewport-space distance between the two tracked touches as last measured, used to turn a
	/// change in finger spread into a zoom step.
	/// </summary>
	private float 		m_lastTouchDistance;

	/// <summary>
	/// IDs of touches pressed on the camera area, at most two, in press order.
	/// </summary>
	private List<int>  	m_touchIdList = new List<int>(2);

	/// <summary>
	/// Filled in Start in SettingsCheck order; Update and OnModelSelect read it by fixed index, so
	/// they depend on Start having run.
	/// </summary>
	private OBMEREX_ModelViewer_SettingsCheckbox[]  m_settingsCheckboxList;

	public float m_sceneRotationSpeed = 90;		// シーンの回転スピードを調整する(度/sec).

	public float m_modelRotationSpeed = 90;		// モデルの回転スピードを調整する(度/sec).

	void Start( )
	{
		// このオブジェクトは削除されないように.
		DontDestroyOnLoad( this.gameObject );

		// 情報が表示されるかを切り替えるボタンを制御する.
		m_infomationToggle.SetClickCallback( OnInfomationToggleClick );
		// SetIndex fires the callback registered just above, so index 0 hides the information
		// label at once; the callback has to be set first for this initial state to apply.
		m_infomationToggle.SetIndex( 0 );

		// アニメーションの再生、停止を切り替えるボタンを制御する.
		m_animationToggle.SetClickCallback( OnAnimationToggleClick );
		// With no model loaded yet, the resulting callback returns early.
		m_animationToggle.SetIndex( 0 );

		// カメラをリセットさせるボタンを制御する.
		m_cameraResetButton.onClick.Add( new EventDelegate( OnCameraResetButtonClick ) );

		// 設定を表示するパネルを制御する.
		{
			// The order must match the SettingsCheck values, because callback i is paired with
			// caption i and stored in slot i, which Update reads by number.
			OBMEREX_ModelViewer_SettingsCheckbox.CheckCallback[] callbacks = new OBMEREX_ModelViewer_SettingsCheckbox.CheckCallback[(int)SettingsCheck.Max]
			{
				OnSceneAutoRotationCheck,
				OnModelAutoRotationCheck,
				OnFireframeModeCheck,
				OnSimpleMaterialCheck
			};

			m_settingsCheckboxList = new OBMEREX_ModelViewer_SettingsCheckbox[(int)SettingsCheck.Max];
			for( int i = 0; i < (int)SettingsCheck.Max; ++i )
			{
				OBMEREX_ModelViewer_SettingsCheckbox checkbox = (Instantiate( m_settingsCheckboxPrefab.gameObject ) as GameObject).GetComponent<OBMEREX_ModelViewer_SettingsCheckbox>();
				// Setup invokes the callback once with false, so the scene-rotation handler resets
				// any loaded scene and the simple-material handler returns because no model exists
				// yet.
				checkbox.Setup( m_settingsOptionNameList[i], callbacks[i], false );
				checkbox.transform.parent = m_settingsCheckboxRoot.transform;
				checkbox.transform.localRotation = Quaternion.identity;
				checkbox.transform.localScale = Vector3.one;

				m_settingsCheckboxList[ i ] = checkbox;
			}

			// Lays the new children out on the grid once all of them are parented.
			m_settingsCheckboxRoot.Reposition();

			// Only x is reset to 0; y and z keep the values from the scene layout.
			Vector3 settingsPopupPosition = m_settingsPopup.transform.localPosition;
			settingsPopupPosition.x = 0.0f;
			m_settingsPopup.transform.localPosition = settingsPopupPosition;
		}

		m_settingsToggle.SetClickCallback( OnSettingsToggleClick );
		// Index 0 hides the settings popup through OnSettingsToggleClick.
		m_settingsToggle.SetIndex( 0 );
			
		// シーンを選択するポップアップを制御する.
		{
			// ポップアップの位置を調節する.
			{
				Vector3 positinon = m_sceneSelectionPopup.transform.localPosition;
				positinon.x = 0.0f;
				m_sceneSelectionPopup.transform.localPosition = positinon;
			}
			
			// Entries are created in m_sceneList order and are not stored here; a selection
			// reaches this class only through OnSceneSelect.
			foreach( SceneInfo info in m_sceneList )
			{
				OBMEREX_ModelViewer_SceneSelection selectPrefab = (Instantiate( m_sceneSelectionPrefab.gameObject ) as GameObject).GetComponent<OBMEREX_ModelViewer_SceneSelection>();
				selectPrefab.transform.parent = m_sceneSelectionListRoot.transform;
				selectPrefab.transform.localPosition = Vector3.zero;
				selectPrefab.transform.localRotation = Quaternion.identity;
				selectPrefab.transform.localScale = Vector3.one;
				
				selectPrefab.Setup(
				                   info.sceneName,
				                   info.sceneIcon,
				                   OnSceneSelect );
			}
			m_sceneSelectionListRoot.Reposition( );
		}

		// シーンを選択するボタンを制御する.
		m_sceneToggle.SetClickCallback( OnSceneToggleClick );
		m_sceneToggle.SetIndex( 0 );
		// The highlight frame stays hidden until a scene is picked.
		m_sceneSelectFrame.SetActive( false );

		// モデルを選択するポップアップを制御する.
		{
			// ポップアップの位置を調節する.
			{
				Vector3 positinon = m_modelSelectionPopup.transform.localPosition;
				positinon.x = 0.0f;
				m_modelSelectionPopup.transform.localPosition = positinon;
			}

			foreach( string path in m_modelPathList )
			{
				OBMEREX_ModelViewer_ModelSelection selectionPrefab = (Instantiate( m_modelSelectionPrefab.gameObject ) as GameObject).GetComponent<OBMEREX_ModelViewer_ModelSelection>();
				selectionPrefab.transform.parent = m_modelSelectionListRoot.transform;
				selectionPrefab.transform.localPosition = Vector3.zero;
				selectionPrefab.transform.localRotation = Quaternion.identity;
				selectionPrefab.transform.localScale = Vector3.one;
				
				// The entry shows the file name and reports the full path back to OnModelSelect.
				selectionPrefab.Setup( path, OnModelSelect );
			}
			m_modelSelectionListRoot.Reposition( );
		}

		// モデルを選択するトグルボタンを制御する.
		m_modelToggle.SetClickCallback( OnModelToggleClick );
		m_modelToggle.SetIndex( 0 );

		// モデルのカメラを制御する.
		{
			// Press events count the fingers and drag events orbit the camera; both come from the
			// transparent area around the model camera.
			m_eventListenner.onPress += OnPress;
			m_eventListenner.onDrag	 += OnDrag;	

			// Captures the pivot's starting orientation so the reset button can return to it.
			Vector3 euler = m_modelCameraPivot.localRotation.eulerAngles;
			m_modelCameraInitialRotationX = euler.x;
			m_modelCameraRotationX        = m_modelCameraInitialRotationX;
			
			m_modelCameraInitialRotationY = euler.y;
			m_modelCameraRotationY        = m_modelCameraInitialRotationY;
			
			m_modelCameraInitialDistance  = m_modelCamera.transform.localPosition.z;
			m_modelCameraDistance         = m_modelCameraInitialDistance;
			
			// The camera keeps this starting local height; zoom only changes its z.
			m_modelCameraInitialHeight    = m_modelCamera.transform.localPosition.y;
		}
	}

	/// <summary>
	/// Runs every frame: applies the two auto-rotation settings at speed times delta time and,
	/// while two touches are held, turns the change in finger spread into zoom.
	/// </summary>
	void Update( )
	{
		// シーンを徐々回転させる.
		if( m_settingsCheckboxList[ 0 ].value &&
		   OBMEREX_ModelViewer_Scene.GetLastLoadedScene( ) != null )
		{
			// Rotates about the scene's own up axis; at 90 degrees per second and 60 frames per
			// second, each frame adds 1.5 degrees.
			OBMEREX_ModelViewer_Scene.GetLastLoadedScene().transform.Rotate( Vector3.up, m_sceneRotationSpeed * Time.deltaTime );
		}

		// モデルを徐々回転させる.
		if( m_settingsCheckboxList[ 1 ].value &&
		   m_model != null )
		{
			m_model.transform.Rotate( Vector3.up, m_modelRotationSpeed * Time.deltaTime );
		}

		// モデルのカメラをジェスチャを取る.
		if( 2 <= m_touchIdList.Count )
		{
			// ピンチイン、ピンチアウトからモデルのカメラの距離を調節する.
			Vector3 viewportPosition = m_uiCamera.ScreenToViewportPoint( UICamera.GetTouch( m_touchIdList[ 0 ] ).pos
			                                                            -UICamera.GetTouch( m_touchIdList[ 1 ] ).pos );
			// The distance is measured in viewport units, so the same gesture zooms alike at any
			// screen resolution.
			float distance = viewportPosition.magnitude;
			float delta = distance - m_lastTouchDistance;

			if( delta != 0 )
			{
				// Spreading the fingers gives a positive delta that moves the camera toward zero;
				// from -10, a spread growth of 0.1 gives -9.5.
				SetModelCameraDistance( m_modelCameraDistance + (5.0f * delta ) );
			}

			// Stored every frame so each delta is measured against the previous frame only.
			m_lastTouchDistance = distance;
		}
	}

	private void SetModelCameraRotation( float a_rotationX, float a_rotationY )
	{
		// Clamping pitch to plus or minus 90 stops the orbit from going over the top or bottom;
		// yaw is passed through to Quaternion.Euler as it is.
		m_modelCameraRotationX = Mathf.Clamp( a_rotationX, -90.0f, 90.0f );
		m_modelCameraRotationY = a_rotationY;

		m_modelCameraPivot.localRotation = Quaternion.Euler( m_modelCameraRotationX, m_modelCameraRotationY, 0.0f );
	}

	private void SetModelCameraDistance( float a_distance )
	{
		// Min with 0 keeps the camera at or behind the pivot plane: a request of 1.5 becomes 0,
		// while -8 stays -8; x is always set back to 0.
		m_modelCameraDistance = Mathf.Min( a_distance, 0.0f );

		m_modelCamera.transform.localPosition = new Vector3(
		                                                    0.0f,
		                                                    m_modelCameraInitialHeight,
		                                                    m_modelCameraDistance );
	}

	/// <summary>
	/// Adds touch IDs on press and removes them on release, so the list count tells Update and
	/// OnDrag whether one or two fingers are down.
	/// </summary>
	private void OnPress( GameObject a_sender, bool a_isPressed )
	{
		// マルチタップをさせているか検出する.
		if( a_isPressed )
		{
			// A third finger is ignored while two are held, and its later release finds no match
			// in the loop below.
			if( m_touchIdList.Count < 2 )
			{
				m_touchIdList.Add( UICamera.currentTouchID );
				
				// ピンチインピンチアウトの距離を計る.
				if( 2 <= m_touchIdList.Count )
				{
					// Seeds the last distance as soon as the second finger lands, so the first
					// pinch frame in Update starts from this spread and causes no jump.
					Vector3 viewportPosition = m_uiCamera.ScreenToViewportPoint( UICamera.GetTouch( m_touchIdList[ 0 ] ).pos
					                                                            -UICamera.GetTouch( m_touchIdList[ 1 ] ).pos );
					m_lastTouchDistance = viewportPosition.magnitude;
				}
			}
		}
		else
		{
			for( int i = 0; i < m_touchIdList.Count; ++i )
			{
				if( m_touchIdList[ i ] == UICamera.currentTouchID )
				{
					m_touchIdList.RemoveAt( i );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Orbits only with exactly one touch; drag events during a pinch are ignored.
	/// </summary>
	private void OnDrag( GameObject a_sender, Vector2 a_delta )
	{
		// シングルタップでドラッグした場合はモデルのカメラを回転する.
		if( m_touchIdList.Count == 1 )
		{
			// Scales the pixel delta by the camera's viewport, so the lines below turn each
			// viewport unit of drag into 180 degrees.
			a_delta = m_modelCamera.ScreenToViewportPoint( a_delta );

			float rotationX = m_modelCameraRotationX - ( 180.0f * a_delta.y );
			// Dragging up lowers pitch and dragging right raises yaw; a drag of 0.25 viewport
			// width adds 45 degrees of yaw.
			float rotationY = m_modelCameraRotationY + ( 180.0f * a_delta.x );
			
			SetModelCameraRotation( rotationX, rotationY );
		}
	}

	/// <summary>
	/// Index 0 hides the label; any other index shows it.
	/// </summary>
	private void OnInfomationToggleClick( int a_index )
	{
		// 情報のラベルのオン、オフを切り替える.
		m_infomationLabel.gameObject.SetActive( a_index != 0 );
	}

	private void OnAnimationToggleClick( int a_index )
	{
		// モデルがなければ, 終了.
		if( m_model == null )
		{
			return;
		}
		
		// Animationコンポーネントがなければ終了.
		if( m_model.GetComponent< Animation >( ) == null )
		{
			return;
		}
		
		// Animationコンポーネントがあれば, インデックスが 0 なら停止、違ったらアニメーションの再生を開始する.
		if( a_index == 0 )
		{
			m_model.GetComponent< Animation >( ).Stop( );
		}
		else
		{
			// Rewinding first makes playback restart from the beginning instead of resuming.
			m_model.GetComponent< Animation >( ).Rewind( );
			m_model.GetComponent< Animation >( ).Play( );
		}
	}

	private void OnCameraResetButtonClick( )
	{
		// Restores the angles and distance captured in Start; both go through the same clamps as
		// user input.
		SetModelCameraRotation( m_modelCameraInitialRotationX, m_modelCameraInitialRotationY );
		SetModelCameraDistance( m_modelCameraInitialDistance );
	}

	private void OnSettingsToggleClick( int a_index )
	{
		bool isEnable = a_index != 0;

		//設定のポップアップが出てくる場合は、他のものを非表示にする
		if(isEnable)
		{
			// Setting the other toggles to 0 fires their callbacks, which hide their popups; those
			// calls pass 0, so they close nothing further and the toggles do not loop.
			m_modelToggle.SetIndex( 0 );
			m_sceneToggle.SetIndex( 0 );
		}
		m_settingsPopup.SetActive( isEnable );
	}

	private void OnSceneToggleClick( int a_index )
	{
		bool isEnable = a_index != 0;
		
		//シーン選択ののポップアップが出てくる場合は、他のものを閉じる
		if(isEnable)
		{
			m_modelToggle.SetIndex( 0 );
			m_settingsToggle.SetIndex( 0 );
		}
		
		// シーンを選択するポップアップを出すかを決める.
		m_sceneSelectionPopup.SetActive( isEnable );
	}

	private void OnModelToggleClick( int a_index )
	{
		bool isEnable = a_index != 0;
		
		//モデル選択ののポップアップが出てくる場合は、他のものを閉じる
		if(isEnable)
		{
			m_sceneToggle.SetIndex( 0 );
			m_settingsToggle.SetIndex( 0 );
		}
		
		// モデルを選択するポップアップを出すかを決める.
		m_modelSelectionPopup.SetActive( isEnable );
	}

	/// <summary>
	/// Replaces the current model with the one at a_modelPath, re-applies simple material if it is
	/// checked, fills the vertex and triangle counts, and closes the model popup.
	/// </summary>
	private void OnModelSelect( string a_modelPath )
	{
		// モデル名のラベルにモデルの名前をさせる.
		m_modelNameLabel.text = Path.GetFileName( a_modelPath );

		// モデルが既に存在しているのなら、先にマテリアルのテーブルをクリアした後、オブジェクトを削除する.
		if( m_model != null )
		{
			// Cleared before the old model goes away, so the table only ever describes the current
			// model's renderers.
			m_modelMaterialTable.Clear( );

			Destroy( m_model );
		}
		
		// モデルのインスタンスを生成する.
		m_model = Instantiate( Resources.Load( a_modelPath ) ) as GameObject;
		m_model.transform.parent = m_modelRoot;
		m_model.transform.localPosition = Vector3.zero;
		m_model.transform.localRotation = Quaternion.identity;
		m_model.transform.localScale = Vector3.one;

		// モデルが持っているマテリアルを保存しておく.
		Renderer[] renderers = m_model.GetComponentsInChildren< Renderer >( );
		foreach( Renderer renderer in renderers )
		{
			// Recorded before any swap, so the stored value is the model's own material and can be
			// restored later.
			m_modelMaterialTable.Add( renderer, renderer.material );

			// シンプルマテリアルが有効になっているなら、シェーダーに白色に差し替える.
			if( m_settingsCheckboxList[ 3 ].value )
			{
				renderer.material = m_modelDefaultMaterial;
			}
		}
		
		// モデルの情報が表示されるラベルを更新する.
		m_infomationLabel.text = string.Empty;
		// Counts come from the first skinned mesh found, or else the first mesh filter; other
		// meshes in the model are not counted.
		Mesh mesh = null;
		SkinnedMeshRenderer smr = m_model.GetComponentInChildren< SkinnedMeshRenderer >( );
		if( smr != null )
		{
			mesh = smr.sharedMesh;
		}
		else
		{
			MeshFilter meshfilter = m_model.GetComponentInChildren< MeshFilter >( );
			if( meshfilter != null )
			{
				mesh = meshfilter.mesh;
			}
		}
		if( mesh != null )
		{
			m_infomationLabel.text += "Verts: "+mesh.vertexCount+"\n";
			// The triangle index array holds three entries per triangle, so 36 indices report 12
			// triangles.
			m_infomationLabel.text += "Tris : "+mesh.triangles.Length/3;
		}

		// モデルの選択を行うボタンをOFFにする.
		m_modelToggle.SetIndex( 0 );
	}

	/// <summary>
	/// Moves the highlight frame onto the chosen entry, loads that scene by name and closes the
	/// scene popup.
	/// </summary>
	private void OnSceneSelect( OBMEREX_ModelViewer_SceneSelection a_selection )
	{
		// 選択肢のエフェクトを表示させる.
		m_sceneSelectFrame.SetActive( true );
		// As a child of the entry, the frame follows it wherever the grid places it.
		m_sceneSelectFrame.transform.parent = a_selection.transform;
		m_sceneSelectFrame.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
		m_sceneSelectFrame.transform.localRotation = Quaternion.identity;
		m_sceneSelectFrame.transform.localScale = Vector3.one;

		// シーンを読み込ます.
		Application.LoadLevel( a_selection.GetSceneName( ) );

		// シーンの選択を行うボタンをOFFにする.
		m_sceneToggle.SetIndex( 0 );
	}

	/// <summary>
	/// Unchecking snaps the last loaded scene back to identity; checking needs nothing here because
	/// Update reads the checkbox value directly.
	/// </summary>
	private void OnSceneAutoRotationCheck( bool a_isChecked )
	{
		// シーンの回転をOFFにするのなら,シーンの回転を元に戻す.
		if( !a_isChecked &&
		    OBMEREX_ModelViewer_Scene.GetLastLoadedScene() != null )
		{
			OBMEREX_ModelViewer_Scene.GetLastLoadedScene().transform.localRotation = Quaternion.identity;
		}
	}

	private void OnModelAutoRotationCheck( bool a_isChecked )
	{
		// モデルの回転をOFFにするのなら,モデルの回転を元に戻す.
		if( !a_isChecked &&
		   m_model != null )
		{
			m_model.transform.localRotation = Quaternion.identity;
		}
	}

	private void OnFireframeModeCheck( bool a_isChecked )
	{
		SetWireframeMode( a_isChecked );
	}

	/// <summary>
	/// Switches every recorded renderer between the default material and its stored original; a
	/// model loaded later gets the current setting in OnModelSelect instead.
	/// </summary>
	private void OnSimpleMaterialCheck( bool a_isChecked )
	{
		// モデルが存在していないなら, 終了.
		if( m_model == null )
		{
			return;
		}

		if( a_isChecked )
		{
			// チェックされたので, マテリアルをデフォルトのマテリアルに差し替える.
			foreach( KeyValuePair< Renderer, Material > pair in m_modelMaterialTable )
			{
				pair.Key.material = m_modelDefaultMaterial;
			}
		}
		else
		{
			// チェックは消されたので, マテリアルをもとに戻す.
			foreach( KeyValuePair< Renderer, Material > pair in m_modelMaterialTable )
			{
				pair.Key.material = pair.Value;
			}
		}
	}

	/// <summary>
	/// Does nothing if the model camera has no OBMEREX_ModelViewer_Wireframe component.
	/// </summary>
	private void SetWireframeMode( bool a_isEnable )
	{
		OBMEREX_ModelViewer_Wireframe wireframe = m_modelCamera.GetComponent< OBMEREX_ModelViewer_Wireframe >( );
		if( wireframe != null )
		{
			// When enabled, that component's OnPreRender and OnPostRender turn GL.wireframe on
			// only around this camera's render.
			wireframe.enabled = a_isEnable;
		}
	}

	/// <summary>
	/// The values double as indices into the callbacks array, caption list and checkbox list, and
	/// Max is their count.
	/// </summary>
	private enum SettingsCheck
	{
		SceneAutoRotation = 0,	//シーンの自動回転.
		ModelAutoRotation = 1,	//モデルの自動回転.
		WireframeMode     = 2,	//ワイヤーフレームモード.
		SimpleMaterial    = 3,	//シェーダーを白色に差し替える.
		Max               = 4
	}
}
