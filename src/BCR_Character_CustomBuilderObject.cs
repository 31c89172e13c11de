/*
 * Unity component that lazily creates a single BCR_Character_CustomBuilder, forwards setup, armour
 * and query calls to it, and drives its loading from Unity's per-frame Update.
 */
using UnityEngine;

//=====================================================
/// <summary>
/// キャラクタ生成クラスのホルダー
/// </summary>
//=====================================================
public class BCR_Character_CustomBuilderObject : MonoBehaviour
{
	BCR_Character_CustomBuilder m_builder = null;
	
	//------------------------------------------------

	// 初期化
	private BCR_Character_CustomBuilder GetBuilder()
	{
		// Created on first use, so repeated setups reuse one builder, whose own Setup cleans up
		// the previous character.
		if (m_builder == null)
		{
			m_builder = new BCR_Character_CustomBuilder();
		}

		return m_builder;
	}

	// ゲーム中セットアップ
	public void SetupForInGame(int a_characterId)
	{
		m_builder = GetBuilder();
		m_builder.SetupForInGame(a_characterId);
	}

	// ゲーム中セットアップ
	public void SetupForInGame(int a_characterId, int a_head, int a_body, int a_accessory)
	{
		m_builder = GetBuilder();
		m_builder.SetupForInGame(a_characterId, a_head, a_body, a_accessory);
	}

	// ゲーム外セットアップ
	public void SetupForOutGame(int a_characterId)
	{
		m_builder = GetBuilder();
		m_builder.SetupForOutGame(a_characterId);
	}

	// ゲーム外セットアップ
	public void SetupForOutGame(int a_characterId, int a_head, int a_body, int a_accessory)
	{
		m_builder = GetBuilder();
		m_builder.SetupForOutGame(a_characterId, a_head, a_body, a_accessory);
	}

	/// <summary>
	/// Drops the builder after cleaning it up; the next setup creates a new one.
	/// </summary>
	public void Cleanup()
	{
		if (m_builder != null)
		{
			m_builder.Cleanup();
		}

		m_builder = null;
	}

	public void ChangeArmour(int a_armourId)
	{
		if (m_builder != null)
		{
			m_builder.ChangeArmour(a_armourId);
		}
	}

	public bool IsReady()
	{
		// Also advances the builder by one step, so polling IsReady moves loading forward beyond
		// the per-frame Update.
		if (m_builder != null)
		{
			m_builder.Update();
			return m_builder.IsReady();
		}
		return false;
	}

	public float GetProgress()
	{
		// Without a builder there is nothing to load, so progress reads 1.0.
		return (m_builder != null) ? m_builder.GetProgress() : 1.0f;
	}

	public GameObject GetCharacter()
	{
		return (m_builder != null) ? m_builder.GetCharacter() : null;
	}

	public BCR_List_ArmourView GetHeadArmourView()
	{
		// These three getters require a builder, i.e. one of the setup methods must have run since
		// the last Cleanup.
		return m_builder.GetHeadArmourView();
	}

	public BCR_List_ArmourView GetBodyArmourView()
	{
		return m_builder.GetBodyArmourView();
	}

	public BCR_List_ArmourView GetAccessoryArmourView()
	{
		return m_builder.GetAccessoryArmourView();
	}

    //------------------------------------

    // 更新
	void Update()
    {
		// Does nothing until a setup method has created the builder.
		if (m_builder != null)
		{
            m_builder.Update();
        }
    }
}
