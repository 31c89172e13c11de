/*
 * A touchable slot that shows one item. LoadAsset looks up the item and its skill, hides the empty
 * mark and starts an asynchronous atlas load. OnAssetLoadEnd then points the icon mesh at the
 * sprite's region of the atlas texture and reads the owned count from user data. The count and the
 * enabled flag together pick the icon and digit color. Rays only hit once an item parameter is
 * set.
 */
using UnityEngine;

public class BCR_TPS_UIItemButton : BCR_TPS_UITouchable
{
	[SerializeField]
	private Renderer m_itemIconRenderer;				//!< アイテムアイコンレンダラ

	[SerializeField]
	private OBMEREX_MeshModifier m_itemIconMesh;			//!< アイテムアイコンメッシュ編集

	[SerializeField]
	private BCR_TPS_UIDigitArray m_itemCountDisplay;	//!< アイテム数表示

	[SerializeField]
	private GameObject m_emptyMark;						//!< 空であることを示すマーク

	private BCR_List_Item	 m_itemParameter;			//!< アイテムパラメータ
	private BCR_List_Skill 	 m_skillParameter;			//!< スキルパラメータ
	private int				 m_itemCount;				//!< アイテム数

	[SerializeField]
	private Color m_disableColor = Color.grey;			//!< 無効時のアイテム色

	private bool		 	 m_enabled = true;			//!< 有効性
	#region Public Method

	//! 空枠を設定
	public	void	SetEmpty(bool a_empty)
	{
		m_emptyMark.SetActive(a_empty);
		m_itemIconRenderer.gameObject.SetActive(!a_empty);
		m_itemCountDisplay.gameObject.SetActive(!a_empty);
	}

	//! アセットをロード
	public	void	LoadAsset(int a_itemId)
	{
		m_itemParameter = BCR_ParamManager.Instance.GetItem(a_itemId);
		// If the id is unknown the parameter becomes null, so Raycast misses and UpdateItemCount
		// does nothing. The empty mark and the skill are left as they were.
		if(m_itemParameter == null) return;

		// スキルパラメータ取得
		m_skillParameter = BCR_ParamManager.Instance.GetSkill(m_itemParameter.skill);

		// 空枠表示を殺す
		SetEmpty(false);

		OBMEREX_AssetManager.Instance.LoadAsset(m_itemParameter.icon_atlas,
											typeof(UIAtlas),
											this.OnAssetLoadEnd);
	}

	//! アセットロード終了時の処理
	private	void	OnAssetLoadEnd(OBMEREX_AssetRequest a_request)
	{
		var texAtlas = a_request.GetAsset() as UIAtlas;

		// アトラスのテクスチャを参照設定
		m_itemIconRenderer.material.mainTexture = texAtlas.texture;

		// アトラスからスプライト情報を取得
		var uiSprite = texAtlas.GetSprite(m_itemParameter.icon);

		// テクスチャ中のアイコンプレースホルダ座標およびスケール値を計算
		var textureWidth  = texAtlas.texture.width;
		var textureHeight = texAtlas.texture.height;
		// The V offset is flipped against the texture height. For example, with a texture 256
		// tall, a sprite at y=32 with height 64 gives (256-32-64)/256 = 0.625.
		var uvOffset = new Vector2((float)uiSprite.x / textureWidth, (float)(textureHeight-uiSprite.y-uiSprite.height) / textureHeight);
		var uvScale  = new Vector2((float)uiSprite.width / textureWidth, (float)uiSprite.height / textureHeight);

		// アイコンプレースホルダ座標およびスケール値をメッシュに設定
		m_itemIconMesh.SetUVOffsetScale(uvOffset, uvScale);

		// The request is released only after the texture and sprite data have been read from the
		// atlas.
		a_request.UnloadRequest();

		// アイテム数を更新
		UpdateItemCount();
	}

	//! 可視性の設定
	public	void	SetVisible(bool a_enabled)
	{
		gameObject.SetActive(a_enabled);
	}

	//! 選択性の設定
	public	void	SetEnable(bool a_enabled)
	{
		// The icon is recolored only when the flag actually changes.
		if(a_enabled != m_enabled)
		{
			m_enabled = a_enabled;
			UpdateItemIconColor();
		}
	}

	//! アイテム消費
	public	void	ConsumeItem()
	{
		// The count is clamped, so consuming at 0 leaves it at 0.
		SetItemCount(Mathf.Max(m_itemCount - 1, 0));
	}

	//! アイテム数を更新
	public	void	UpdateItemCount()
	{
		if(m_itemParameter != null)
		{
			SetItemCount(BCR_UserData.Instance.GetItemNum(m_itemParameter.id));
		}
	}

	//! アイテム数を設定
	public	void	SetItemCount(int a_count)
	{
		// There is no clamp here, so a negative count is stored and displayed as given.
		m_itemCount = a_count;
		UpdateItemCountDisplay();
	}

	//! アイテム数を取得
	public	int	GetItemCount()
	{
		return m_itemCount;
	}

	//! アイテム数表示を更新
	private	void	UpdateItemCountDisplay()
	{
		m_itemCountDisplay.SetNumber(m_itemCount);
		UpdateItemIconColor();
	}

	//! レイのヒットチェックを行う
	public override bool	Raycast(Ray a_ray)
	{
		// アイテムパラメータが設定されていない場合はヒットしていない
		if(m_itemParameter == null) 
		{
			return false;
		}

		return base.Raycast(a_ray);
	}

	//! アイテムを取得
	public	BCR_List_Item	GetItem()
	{
		return 	m_itemParameter;
	}

	//! アイテムスキルを取得
	public BCR_List_Skill	GetItemSkill()
	{
		return m_skillParameter;
	}
	#endregion

	#region Private Method

	//! アイテムアイコンの色を更新
	private	void	UpdateItemIconColor()
	{
		// White needs both a count above zero and the enabled flag. For example, a count of 3
		// while disabled still gives m_disableColor.
		var colorValue = (m_itemCount > 0 && m_enabled) ? Color.white : m_disableColor;
		m_itemIconMesh.SetColor(colorValue);
		m_itemCountDisplay.SetColor(colorValue);
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	#endregion
}
