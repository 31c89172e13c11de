/*
 * Shows one event weapon's image, localized name, help text and price from an EventWarWeaponInfo.
 */
using UnityEngine;
using BCR.Network.Task;
using LitJson;

public class BCR_UIEvWeapon : MonoBehaviour {



	private class WeaponJson
	{
		
		public string atlas = string.Empty;
		
		public string texture = string.Empty;

		public string atlas_icon = string.Empty;
		
		public string icon = string.Empty;
		
		public string name = string.Empty;
		
		public string help = string.Empty;
	}

	[SerializeField]
	private BCR_UIRequestImage m_image;

	[SerializeField]
	private OBMEREX_UILabel m_labelName;

	[SerializeField]
	private OBMEREX_UILabel m_labelHelp;

	[SerializeField]
	private OBMEREX_UILabel m_labelPrice;

	private WeaponJson m_json;

	public void Setup( EventWarWeaponInfo info )
	{
		BCR_ParamMessageManager param  = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// info.data is JSON parsed into WeaponJson; only atlas, texture, name and help are used
		// here, and name and help serve as keys into the Battle message sheet.
		m_json = LitJson.JsonMapper.ToObject<WeaponJson>( info.data );

		m_image.Request(m_json.atlas, m_json.texture);

		m_labelName.text = param.GetMessage(BCR_ParamMessageManager.Sheet.Battle, m_json.name);
		m_labelHelp.text = param.GetMessage(BCR_ParamMessageManager.Sheet.Battle, m_json.help);
		m_labelPrice.text = info.cash.ToStringBCR();



	}

}
