/*
 * Shows a stage-clear reward popup with three parts per reward slot plus one shared slider. Each
 * slot gets its reward icon and text, and two goal widgets marked reached or not against a star
 * threshold. The slider's fill marks how far the star count has come along the thresholds. Setup
 * walks the slots in order and counts reached thresholds. CalcLength then fills m_achiveLength
 * with the per-star step of each gap, and CalcValue turns the count and the star total into the
 * slider value, so CalcLength must run before CalcValue reads those steps.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

public class BCR_Popup_ClearRewards : BCR_PopupController
{
	private const string		IconAtlas	= "BCR_UIIcon_Atlas";
	private const string		ItemAtlas	= "BCR_UIImg_Item01_Atlas";

	private const float			Duration	= 0.3333f;

	[System.Serializable]
	public class RewardUI
	{
		public BCR_UIAchivementGoal				achivement_01;
		public BCR_UIAchivementGoal				achivement_02;
		public OBMEREX_UILabel						reward;
		public UISprite							sprite;
		public BCR_UIRequestImage				image;
	}

	public class RewardData
    {
        public string spriteName = string.Empty;
        public string text = "text";
		public int rewardGoal;
    }

	[SerializeField]	private List<RewardUI>			m_reward;
	[SerializeField]	private UISlider				m_slider;

	/// <summary>
	/// Per-star slider step for each gap, entry i covering threshold i to i+1; every Setup rebuilds
	/// it with three entries.
	/// </summary>
	private float[]										m_achiveLength;

	/// <summary>報酬設定</summary>
	public void Setup( string _title , List<Reward> _rewardData , int _star , int[] _rewadTime )
	{
		int[] rewards	= _rewadTime;
		int star		= _star;
		// Starts at -1 and rises once per reached threshold, so with ascending thresholds it ends
		// as the index of the highest one reached, or -1 when none is.
		int achiveindex = -1;
		float sliderVal = 0.0f;
		m_achiveLength	= new float[3];

		SetupTitle( _title );
		// Both _rewadTime and, when given, _rewardData are indexed by slot, so each needs at least
		// m_reward.Count entries; a null _rewardData leaves the reward icons and text untouched.
		for( int i = 0; i < m_reward.Count; i++ )
		{
			if( _rewardData != null )
			{
				SetReward( _rewardData[i] , i );
			}

			m_reward[i].achivement_01.Setup( rewards[i] , star >= rewards[i] );
			m_reward[i].achivement_02.Setup( rewards[i] , star >= rewards[i] );

			if( star >= rewards[i] )
			{
				achiveindex++;
			}
		}

		CalcLength( rewards );
		sliderVal		= CalcValue( star , achiveindex , rewards );
		m_slider.value	= sliderVal;
	}

	/// <summary>アイコン位置を決める</summary>
	private float CalcValue( int _star , int _index , int[] _reward )
	{
		// No threshold reached leaves the slider empty and reaching the last one fills it.
		// Otherwise the value is the reached threshold's start plus one step per extra star. With
		// thresholds 1, 3, 5 and 4 stars: index 1, step 0.3333/2, so 1*0.3333 + (4-3)*0.16665 =
		// 0.49995.
		if( _index == -1 )
		{
			return 0f;
		}

		if( _index == m_reward.Count - 1 )
		{
			return 1f;
		}

		float val		= _index * Duration;
		int tempStar	= _star - _reward[_index];
		float length	= tempStar * m_achiveLength[_index];
		float res		= val + length;
		
		return res;
	}

	/// <summary>アイコン移動距離計算</summary>
	private void CalcLength( int[] _reward )
	{
		for( int i = 0; i < m_reward.Count; i++ )
		{
			if( i > 0 )
			{ 
				// sa is the star gap between thresholds i-1 and i; dividing Duration by it spreads
				// that gap's slider span evenly over its stars, so thresholds 3 and 5 give
				// 0.3333/2 per star.
				int cur			= _reward[i];
				int old			= _reward[i - 1];
				int sa			= cur - old;
				float wariai	= Duration / sa;
				m_achiveLength[i - 1] = wariai;
			}
		}
	}

	/// <summary>敵の撃破報酬で使用</summary>
	/// <param name="value">基準値</param>
	/// <param name="a">Min</param>
	/// <param name="b">Max</param>
	/// <param name="count">撃破数</param>
	/// <param name="rate">加算量</param>
	/// <returns></returns>
	private bool CalcKillRate( ref float value , int a , int b , int count , float rate )
	{
		if( count - a < 1 )
		{
			return false;
		}
		
		value = value + System.Math.Min( 1 , (( float )( count - a ) / ( float )( b - a ))) * rate;
		return true;
	}

	/// <summary>スター数の報酬で使用</summary>
	/// <param name="value">基準値</param>
	/// <param name="a">Min</param>
	/// <param name="b">Max</param>
	/// <param name="count">取得スター数</param>
	/// <param name="rate">加算量</param>
	/// <returns></returns>
	private bool StarRate( ref float value , int a , int b , int count , float rate )
	{
		if( count - a < 1 )
		{
			return false;
		}
		
		value = value + System.Math.Min( 1 , (( float )( count - a ) / ( float )( b - a ))) * rate;
		return true;
	}

	/// <summary>アイコン、文字情報を設定</summary>
	private void SetReward( Reward _reward , int _index )
	{
		BCR_ParamMessageManager mgr_m	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		int type		= _reward.type;
		int value		= _reward.value;
		string text		= string.Empty;
		string spName	= string.Empty;
		string atlasName = string.Empty;

		// Types 1 and 2 use fixed item sprites with the amount put into their message. Types 3 to
		// 6 look up title, armour, loadout or item master data by value. Any other type leaves
		// text, sprite and atlas empty.
		switch( type )
		{
			case 1:
			{
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_3017_Reward1" ).Replace( "[VALUE]" , value.ToStringBCR() );
				spName		= "UIImg_Item1";//本当はリソースで指定
				atlasName	= ItemAtlas;
				
				break;
			}

			case 2:
			{
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_3017_Reward2" ).Replace( "[VALUE]" , value.ToStringBCR() );
				spName		= "UIImg_Item2";//本当はリソースで指定
				atlasName	= ItemAtlas;

				break;
			}
			
			case 3:
			{
				BCR_List_Title title_data	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle( value );
				
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.Title , title_data.name_key );
				spName		= title_data.icon;
				atlasName	= ItemAtlas;
				
				break;
			}
			
			case 4:
			{
				BCR_List_Armour armour_list_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour( value );
				
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.Armour , armour_list_data.key_name );
				spName		= armour_list_data.icon;
				atlasName	= armour_list_data.icon_atlas;

				break;
			}

			case 5:		//ロードアウト受け取る場合
			{
				BCR_List_Loadout loadout_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(value);
				
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.Skill , loadout_data.name_key );
				spName		= loadout_data.asset_icon;
				atlasName	= loadout_data.asset_icon_atlas;

				break;
			}
			
			case 6:		//アイテム受取るばあい
			{
				BCR_List_Item item_list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(value);
				
				text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.Skill , item_list.key_name );
				spName		= item_list.icon;
				atlasName	= item_list.icon_atlas;

				break;
			}
		}

		
		// The icon is requested through the BCR_UIRequestImage component on the slot's sprite
		// object rather than through the slot's image field.
		BCR_UIRequestImage setImage	= m_reward[_index].sprite.GetComponent<BCR_UIRequestImage>();
		setImage.Request( atlasName, spName );
		m_reward[_index].reward.text = text;
	}
}
