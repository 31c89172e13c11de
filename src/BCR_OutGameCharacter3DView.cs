/*
 * Drives an orbiting 3D inspection view of the out-game character. Entering view mode saves the
 * camera pose, hooks the UICamera drag callbacks and plays reaction 0; leaving restores the
 * camera, menu, animation and face. Dragging and the left/right buttons change the requested yaw,
 * and Update3DView eases toward it, positions the camera, applies gyro tilt and zoom, and advances
 * the reaction cooldown. Update3DView must keep being called for easing, zoom and the cooldown to
 * progress.
 */
using UnityEngine;

public class BCR_OutGameCharacter3DView
{
	/// <summary>
	/// Pairs a body animation with a facial expression; entries that set only anim leave face at
	/// its enum default.
	/// </summary>
	private struct CharacterReaction
	{
		public BCR_Character_AnimationId anim;
		public BCR_Character_FacialAnimation.Expression face;
	}
	
	/// <summary>
	/// Requested yaw in degrees; m_View3DRotY_target is the eased yaw actually applied to the
	/// camera.
	/// </summary>
	private float m_View3DRotY;
	private float m_View3DRotY_target;
	private Vector3 m_camera_default_pos_View3D;
	private float m_camera_default_pos_View3D_distance;
	private float m_camera_distance;
	private Quaternion m_camera_default_rot_View3D;
	
	private BCR_Character_FacialAnimation.Expression m_default_chara_face;
	
	private bool m_isViewMode;
	
	public System.Action onDrag;
	
	/// <summary>
	/// Easing speed: each Update3DView closes delta*deltaTime*20 of the gap, e.g. a 30° gap at 60
	/// fps moves about 10° on the first frame.
	/// </summary>
	private float m_View3DRotY_targetDelta = 20.0f;
	
	/// <summary>
	/// Zoom is clamped to 1.0–2.5; the rate is also applied twice on the pinch path.
	/// </summary>
	private float m_camera_distanceMIN = 1.0f;
	private float m_camera_distanceMAX = 2.5f;
	private float m_camera_distance_rate = 0.05f;
	
	private float m_dragForce = 0.3f;
	
	/// <summary>
	/// Height gap between the two look-at points that zoom blends between.
	/// </summary>
	private float m_View3D_Gyro_lookat_pos_OffsetY = 0.45f;
	private float m_View3D_GyroLIMIT_X_MIN = -0.52f;
	private float m_View3D_GyroLIMIT_X_MAX = 0.52f;
	
	/// <summary>
	/// Gravity y sampled on entry, the baseline for tilt.
	/// </summary>
	private float m_View3D_Gyro_default_gravity_y_pre;
	
	private Vector3 m_View3D_Gyro_lookat_pos;
	private Vector3 m_View3D_Gyro_lookat_pos2;
	
	private readonly float m_View3D_Gyro_delta_rateX = 1.0f;
	/// <summary>
	/// Never assigned, so it stays 0 and m_View3D_Gyro_ResultY adds nothing to the yaw.
	/// </summary>
	private readonly float m_View3D_Gyro_delta_rateY;
	
	private float m_View3D_Gyro_ResultY;
	private float m_View3D_Gyro_ResultX;
	
	private bool m_camera_distance_touch;
	private float m_camera_distance_touch_start_distance;
	
	//----------------------------------
	
	private CharacterReaction[] m_chara_reactions = new CharacterReaction[]{
		new CharacterReaction(), 
		
		new CharacterReaction(){anim = BCR_Character_AnimationId.Joy, face = BCR_Character_FacialAnimation.Expression.Joy},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Angry, face = BCR_Character_FacialAnimation.Expression.Angry},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Surprised, face = BCR_Character_FacialAnimation.Expression.Surprised},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Trouble, face = BCR_Character_FacialAnimation.Expression.Trouble},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Disgusted, face = BCR_Character_FacialAnimation.Expression.Disgusted},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Ashamed, face = BCR_Character_FacialAnimation.Expression.Ashamed},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Annoyed, face = BCR_Character_FacialAnimation.Expression.Annoyed},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Yes},
		new CharacterReaction(){anim = BCR_Character_AnimationId.No},
		new CharacterReaction(){anim = BCR_Character_AnimationId.FoldingArms},
		new CharacterReaction(){anim = BCR_Character_AnimationId.HandHips},
		new CharacterReaction(){anim = BCR_Character_AnimationId.BackHands},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Usual2},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Usual3},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Usual4},
		new CharacterReaction(){anim = BCR_Character_AnimationId.Usual5},
	};
	
	/// <summary>
	/// Last played index; OnButtonCharacterReaction rerolls to avoid repeating it.
	/// </summary>
	private int m_chara_anim_id;
	/// <summary>
	/// Seconds accumulated by Update3DView, reset when a reaction plays.
	/// </summary>
	private float m_chara_anim_time;
	
	//----------------------------------
	
	public bool IsViewMode()
	{
		return m_isViewMode;
	}
	
	public void OnButtonLeft_View3D()
	{
		if(IsViewMode() == false){
			return;
		}
		
		// Changes only the request; the camera swings over later Update3DView calls.
		m_View3DRotY -= 30;
		Update3DView();	
	}
	
	public void OnButtonRight_View3D()
	{
		if(IsViewMode() == false){
			return;
		}
		
		m_View3DRotY += 30;
		Update3DView();
	}
	
	public void OnButton3DViewMode(bool isViewMode)
	{
		m_isViewMode = isViewMode;
		
		var chara = BCR_OutGameManager.Instance.GetCharacter();
		
		if(m_isViewMode){
			// Both branches set target equal to the request so no eased swing follows.
			m_View3DRotY = 180;
			m_View3DRotY_target = m_View3DRotY;
			
			//入れないと動かない
			UICamera.onDragStart = OnDragStart;
			UICamera.onDragEnd = OnDragEnd;
			UICamera.onDrag = OnDrag;

			BCR_OutGameManager.Instance.GetThreeDMenu().SetActiveMenu(false);
			
			// Must run before any Update3DView, which reads the saved position, distance and
			// look-at points.
			SaveCamera3DView();
			
			// Captured before the reaction overrides it, so exit can restore it.
			m_default_chara_face = chara.GetFacialAnimation();
			
			m_chara_anim_id = 0;
			PlayCharaReaction(m_chara_anim_id);
		}else{
			m_View3DRotY = 180;
			m_View3DRotY_target = m_View3DRotY;
			
			BCR_OutGameManager.Instance.GetThreeDMenu().SetDragFunction();
			
			chara.transform.SetEulerAnglesY(m_View3DRotY);
			
			BCR_OutGameManager.Instance.GetThreeDMenu().SetActiveMenu(true);

			// Restores the pose saved on entry; without an earlier entry the fields hold their
			// defaults.
			RevertCamera3DView();
			
			chara.PlayAnimation(BCR_Character_AnimationId.Usual);
			chara.PlayFacialAnimation(m_default_chara_face);
		}
	}
	
	private void SetDragFunction()
	{
		
	}
	
	private void OnDragStart(GameObject go)
	{
		// A drag starting within 24 px of the left edge and not over UI suspends view mode until
		// OnDragEnd sets it back to true.
		if(UICamera.currentTouch.isOverUI == false){
			if(UICamera.lastTouchPosition.x <= 24f){
				m_isViewMode = false;
			}		
		}
	}
	
	private void OnDragEnd(GameObject go)
	{
		m_isViewMode = true;
	}
	
	private void OnDrag(GameObject go, Vector2 delta)
	{
		if(IsViewMode() == false){
			return;
		}
		
		if(BCF_OutGame_StatusBar.IsOpenMenu()){
			return;
		}
		
		// A 50 px horizontal drag becomes 15° subtracted from the requested yaw.
		float _delta = delta.x * m_dragForce;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || 
		   Application.platform == RuntimePlatform.Android)  {
			
			// With two fingers down, rotation is zeroed so a pinch zooms without spinning.
			if (Input.touchCount >= 2) {
				_delta = 0;
			}
		}
		
		m_View3DRotY -= _delta;
		
		Update3DView();	
		
		if(onDrag != null){
			onDrag();
		}
	}
	
	private void Rotation3DView(float rot_y)
	{
		var chara = BCR_OutGameManager.Instance.GetCharacter();
		var camera = BCR_OutGameManager.Instance.GetCharacterController().GetCamera().camera;

		// Direction from the saved camera position to the character, rescaled to the current zoom,
		// then rotated about Y by rot_y; the rotated x and z become the camera's x and z.
		var camera_dir = (chara.transform.position - m_camera_default_pos_View3D).normalized * m_camera_distance;
		var rot_rad = rot_y * Mathf.PI / 180;
		var cos = Mathf.Cos(rot_rad);
		var sin = Mathf.Sin(rot_rad);
		var x = camera_dir.x * cos - camera_dir.z * sin;
		var z = camera_dir.x * sin + camera_dir.z * cos;
		
		var pos = new Vector3(x, camera.transform.position.y, z);

		// 0 at minimum zoom and 1 at maximum, e.g. 1.75 gives 0.5; zoomed in, the camera looks at
		// the point 0.45 higher.
		var rate = (m_camera_distance - m_camera_distanceMIN) / (m_camera_distanceMAX - m_camera_distanceMIN);
		
		var lookat_pos = m_View3D_Gyro_lookat_pos * rate + m_View3D_Gyro_lookat_pos2 * (1.0f - rate);

		// Overwrites the height, including the one PositionY3DView set earlier in the same
		// Update3DView, with look-at height plus clamped tilt.
		pos.y = lookat_pos.y + m_View3D_Gyro_ResultX;

		camera.transform.position = pos;
		camera.transform.rotation = Quaternion.LookRotation((lookat_pos - pos).normalized);
	}
	
	private void SaveCamera3DView()
	{
		var camera = BCR_OutGameManager.Instance.GetCharacterController().GetCamera().camera;
		m_camera_default_pos_View3D = camera.transform.position;
		m_camera_default_rot_View3D = camera.transform.rotation;

		var chara = BCR_OutGameManager.Instance.GetCharacter();
		m_camera_default_pos_View3D_distance = Vector3.Distance(m_camera_default_pos_View3D, chara.transform.position);
		m_camera_distance = m_camera_default_pos_View3D_distance;
		
		m_View3DRotY_target = m_View3DRotY;
		
		//ジャイロ.
		Input.gyro.enabled = true;
		m_View3D_Gyro_default_gravity_y_pre = Input.gyro.gravity.y;
		m_View3D_Gyro_lookat_pos = new Vector3(chara.transform.position.x, camera.transform.position.y, chara.transform.position.z);
		m_View3D_Gyro_lookat_pos2 = new Vector3(chara.transform.position.x, camera.transform.position.y + m_View3D_Gyro_lookat_pos_OffsetY, chara.transform.position.z);
	}
	
	private void Updata3DView_Gyro()
	{
		// Tilt relative to the entry baseline, clamped to ±0.52.
		float gyro = -(Input.gyro.gravity.y - m_View3D_Gyro_default_gravity_y_pre);

		gyro = Mathf.Clamp(gyro, m_View3D_GyroLIMIT_X_MIN, m_View3D_GyroLIMIT_X_MAX);
		gyro *= m_View3D_Gyro_delta_rateX;
		
		m_View3D_Gyro_ResultY = m_View3D_Gyro_delta_rateY;
		m_View3D_Gyro_ResultX = gyro;

		PositionY3DView(gyro);
	}
	
	private void PositionY3DView(float rot_x)
	{
		var camera = BCR_OutGameManager.Instance.GetCharacterController().GetCamera().camera;
		
		camera.transform.position = new Vector3(camera.transform.position.x, m_camera_default_pos_View3D.y + rot_x, camera.transform.position.z);
	}
	
	private void RevertCamera3DView()
	{
		var camera = BCR_OutGameManager.Instance.GetCharacterController().GetCamera().camera;
		camera.transform.position = m_camera_default_pos_View3D;
		camera.transform.rotation = m_camera_default_rot_View3D;
	}
	
	public void Update3DView()
	{
		Updata3DView_Gyro();
		
		// E.g. request 210 and target 180 give delta 30; the target then advances toward 210 by a
		// fraction set by frame time.
		var delta = m_View3DRotY + m_View3D_Gyro_ResultY - m_View3DRotY_target;
		m_View3DRotY_target += delta * Time.deltaTime * m_View3DRotY_targetDelta;
		
		Rotation3DView(m_View3DRotY_target);
		
		Update3DView_PinchOut();
		
		m_chara_anim_time += Time.deltaTime;
	}
	
	private void Update3DView_PinchOut()
	{
		float scroll_delta = 0.0f;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || 
		   Application.platform == RuntimePlatform.Android)  {
			
			if (Input.touchCount >= 2) {
				
				// The first two-finger frame only records the spread; later frames use the change
				// since the previous frame.
				float new_distance = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
				
				if(!m_camera_distance_touch){
					m_camera_distance_touch_start_distance = new_distance;
				}else{
					// Spreading by 100 px gives -100*0.05 = -5, then *0.05 below = -0.25 distance,
					// moving closer.
					scroll_delta = -(new_distance - m_camera_distance_touch_start_distance) * m_camera_distance_rate;
					m_camera_distance_touch_start_distance = new_distance;
				}
				
				m_camera_distance_touch = true;
			}else{
				m_camera_distance_touch = false;
			}
			
		}else{		
			// One wheel notch up gives -1*0.05 = -0.05 distance.
			scroll_delta = -Input.mouseScrollDelta.y;
		}
		
		m_camera_distance += scroll_delta * m_camera_distance_rate;
		
		// Keeps zoom within range so the blend rate in Rotation3DView stays between 0 and 1.
		if(m_camera_distance < m_camera_distanceMIN){
			m_camera_distance = m_camera_distanceMIN;
		}
		
		if(m_camera_distance > m_camera_distanceMAX){
			m_camera_distance = m_camera_distanceMAX;
		}		
	}
	
	public void OnButtonCharacterReaction()
	{
		// One-second cooldown, counted only while Update3DView runs.
		if(m_chara_anim_time < 1){
			return;
		}
		m_chara_anim_time = 0;
		
		int i = 0;
		
		// Rerolls until the index differs from the last one; index 0 can also be picked.
		do{
			i = Random.Range(0, m_chara_reactions.Length);
		}while(i == m_chara_anim_id);
		
		m_chara_anim_id = i;
		
		PlayCharaReaction(m_chara_anim_id);
	}
	
	private void PlayCharaReaction(int index)
	{
		var chara = BCR_OutGameManager.Instance.GetCharacter();
		
		chara.PlayAnimation(m_chara_reactions[index].anim);
		chara.PlayFacialAnimation(m_chara_reactions[index].face);
	}
}
