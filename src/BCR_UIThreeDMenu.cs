using UnityEngine;

/// <summary>
/// One entry of the turning 3D menu (BCR_UIThreeDMenuController). It stands on a circle round the
/// target, angle 0 being the front, and turns towards its target angle at the rotate speed. The
/// front entry is the nearest (smallest z) and the tallest; an entry shrinks to the minimum height
/// as it turns the scale angle away. Passing the front calls onCenter, passing the back
/// onCenterBack, and coming to rest, when not dragged, onEndAnim.
/// </summary>
public class BCR_UIThreeDMenu : MonoBehaviour
{
	public enum Type
	{
		Character,
		Body,
		Head,
		Accessory,
		Item,
		Loadout,
		Loadout2,
		Loadout3,
	}

	public delegate void OnEndAnim(BCR_UIThreeDMenu _menu);

	/// <summary>
	/// _flag is true while dragged for onCenter, and true for a turn from left to right (angle going
	/// down) for onCenterBack.
	/// </summary>
	public delegate void OnCenter(BCR_UIThreeDMenu _menu, bool _flag);

	[SerializeField]
	private UIWidget m_widget;

	[SerializeField]
	private BCR_UIRequestImage m_image;

	[SerializeField]
	private GameObject m_newObj;

	[SerializeField]
	private UISlider m_progressBar;

	[SerializeField]
	private TweenAlpha m_progressBarTweenAlpha;

	[SerializeField]
	private float m_radius = 1f;

	public OnEndAnim onEndAnim;
	public OnCenter onCenter;
	public OnCenter onCenterBack;

	private BCR_UIThreeDMenuData m_data;
	private int m_index;
	private Transform m_target;
	private float m_angle;
	private float m_targetAngle;
	private float m_rotateSpeed = 180f;
	private int m_scaleAngle = 130;
	private float m_minHeight;
	private float m_maxHeight;
	private bool m_isDrag;

	/// <summary>
	/// Places the entry at _angle round _target and shows _data, item _index of the menu data.
	/// </summary>
	public void Initialize(BCR_UIThreeDMenuData _data, Transform _target, float _angle, int _index, float _minHeight, float _maxHeight)
	{
		m_target = _target;
		m_minHeight = _minHeight;
		m_maxHeight = _maxHeight;
		m_isDrag = false;
		SetupTarget(_data, _index);
		SetAngle(_angle);
	}

	/// <summary>
	/// Shows another item of the menu data, when the entry passes behind.
	/// </summary>
	public void SetupTarget(BCR_UIThreeDMenuData _data, int _index)
	{
		m_data = _data;
		m_index = _index;
		if (m_newObj != null)
		{
			m_newObj.SetActive(_data.isNew);
		}
		if (m_image == null)
		{
			return;
		}
		BCR_ParamManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance;
		if (_data.IsCharacter())
		{
			BCR_List_Character chara = param.GetCharacter(_data.GetID());
			if (chara != null)
			{
				m_image.Request(chara.icon_atlas, chara.icon, _data.color, null);
			}
		}
		else if (_data.IsArmour())
		{
			BCR_List_Armour armour = param.GetArmour(_data.GetID());
			if (armour != null)
			{
				m_image.Request(armour.icon_atlas, armour.icon, _data.color, null);
			}
		}
		else if (_data.IsItem())
		{
			BCR_List_Item item = param.GetItem(_data.GetID());
			if (item != null)
			{
				m_image.Request(item.icon_atlas, item.icon, _data.color, null);
			}
		}
		else if (_data.IsLoadout())
		{
			BCR_List_Loadout loadout = param.GetLoadout(_data.GetID());
			if (loadout != null)
			{
				m_image.Request(loadout.asset_icon_atlas, loadout.asset_icon, _data.color, null);
			}
		}
	}

	public BCR_UIThreeDMenu.Type GetUIType()
	{
		return m_data.GetMenuType();
	}

	public int GetID()
	{
		return m_data.GetID();
	}

	/// <summary>
	/// Index of the shown item in the menu data.
	/// </summary>
	public int GetIndex()
	{
		return m_index;
	}

	// The kind stays after Claer, so a pooled entry is reused for the same kind.
	public bool IsCharacter()
	{
		return m_data != null && m_data.IsCharacter();
	}

	public bool IsArmour()
	{
		return m_data != null && m_data.IsArmour();
	}

	public bool IsItem()
	{
		return m_data != null && m_data.IsItem();
	}

	public bool IsLoadout()
	{
		return m_data != null && m_data.IsLoadout();
	}

	public void SetRotateSpeed(float _speed)
	{
		m_rotateSpeed = _speed;
	}

	public void SetScaleAngle(int _angle)
	{
		m_scaleAngle = _angle;
	}

	/// <summary>
	/// Angle from the front, 0 up to 360.
	/// </summary>
	public float GetAngle()
	{
		return Mathf.Repeat(m_angle, 360f);
	}

	/// <summary>
	/// Puts the entry at _angle at once, without turning.
	/// </summary>
	public void SetAngle(float _angle)
	{
		m_angle = _angle;
		m_targetAngle = _angle;
		UpdateTransform();
	}

	public void AddTargetAngle(float _angle)
	{
		m_targetAngle += _angle;
	}

	public void SubTargetAngle(float _angle)
	{
		m_targetAngle -= _angle;
	}

	public bool IsRotate()
	{
		return m_angle != m_targetAngle;
	}

	public void BeginDrag()
	{
		m_isDrag = true;
	}

	public void EndDrag()
	{
		m_isDrag = false;
	}

	public float GetPositionZ()
	{
		return transform.position.z;
	}

	public void SetPosition(Vector3 _position)
	{
		transform.position = _position;
	}

	public void SetDepth(int _depth)
	{
		if (m_widget != null)
		{
			m_widget.depth = _depth;
		}
	}

	public void SetAlpha(float _alpha)
	{
		if (m_widget != null)
		{
			m_widget.alpha = _alpha;
		}
	}

	public void SetActiveProgressBar(bool _active)
	{
		if (m_progressBar != null)
		{
			m_progressBar.gameObject.SetActive(_active);
		}
	}

	public void ProgressBar(float _value)
	{
		if (m_progressBar != null)
		{
			m_progressBar.value = _value;
		}
	}

	/// <summary>
	/// Fades the progress bar in (forward) or out.
	/// </summary>
	public void PlayProgressBarTweenAplha(bool _forward)
	{
		if (m_progressBarTweenAlpha == null)
		{
			return;
		}
		if (_forward)
		{
			m_progressBarTweenAlpha.PlayForward();
		}
		else
		{
			m_progressBarTweenAlpha.PlayReverse();
		}
	}

	/// <summary>
	/// Resets the entry before it goes back to the pool.
	/// </summary>
	public void Claer()
	{
		onEndAnim = null;
		onCenter = null;
		onCenterBack = null;
		m_isDrag = false;
		m_targetAngle = m_angle;
		SetActiveProgressBar(false);
		if (m_image != null)
		{
			m_image.Clear();
		}
	}

	private void Update()
	{
		if (!IsRotate())
		{
			return;
		}
		float before = m_angle;
		float step = m_rotateSpeed * Time.deltaTime;
		if (Mathf.Abs(m_targetAngle - m_angle) <= step)
		{
			m_angle = m_targetAngle;
		}
		else
		{
			m_angle += (m_targetAngle > m_angle) ? step : -step;
		}
		UpdateTransform();

		if (IsPassed(before, m_angle, 0f) && onCenter != null)
		{
			onCenter(this, m_isDrag);
		}
		if (IsPassed(before, m_angle, 180f) && onCenterBack != null)
		{
			onCenterBack(this, m_angle < before);
		}
		if (!IsRotate())
		{
			// Kept within one turn once at rest.
			m_angle = GetAngle();
			m_targetAngle = m_angle;
			if (!m_isDrag && onEndAnim != null)
			{
				onEndAnim(this);
			}
		}
	}

	/// <summary>
	/// Whether a turn from _from to _to reaches or crosses _angle (plus whole turns). Leaving it
	/// does not count, so an entry at rest on it is not reported again.
	/// </summary>
	private static bool IsPassed(float _from, float _to, float _angle)
	{
		if (_to > _from)
		{
			return Mathf.Floor((_to - _angle) / 360f) > Mathf.Floor((_from - _angle) / 360f);
		}
		return Mathf.Floor((_angle - _to) / 360f) > Mathf.Floor((_angle - _from) / 360f);
	}

	private void UpdateTransform()
	{
		float angle = GetAngle();
		float rad = angle * Mathf.Deg2Rad;
		if (m_target != null)
		{
			transform.position = m_target.position + new Vector3(Mathf.Sin(rad) * m_radius, 0f, -Mathf.Cos(rad) * m_radius);
		}
		// 0 at the front, 1 from the scale angle on, turning either way.
		float away = Mathf.Min(angle, 360f - angle);
		float t = (m_scaleAngle > 0) ? Mathf.Clamp01(away / m_scaleAngle) : 0f;
		if (m_widget != null && m_maxHeight > 0f)
		{
			m_widget.height = Mathf.RoundToInt(Mathf.Lerp(m_maxHeight, m_minHeight, t));
		}
	}
}
