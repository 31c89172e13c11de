/*
 * Holds one body option as an asset: the body skin, an optional hood skin, left and right hand
 * skins for each hand form, and a weight for the body dynamic bones, all of which
 * BCR_Character_Custom.SetBody reads and applies.
 */
using UnityEngine;

/// <summary>
/// キャラクターのボディ(肩より下のスキン)に関する情報を持つクラス.
/// </summary>
public class BCR_Character_Body : ScriptableObject
{
    [SerializeField] private BCR_Character_Skin m_bodySkin;
    [SerializeField] private BCR_Character_Skin m_hoodSkin;
    /// <summary>
    /// Matched by index to the character's hand renderer arrays, so index i is the skin for
    /// HandForm i; null entries leave that renderer unchanged.
    /// </summary>
    [SerializeField] private BCR_Character_Skin[] m_handSkinList_L;
    [SerializeField] private BCR_Character_Skin[] m_handSkinList_R;
    /// <summary>
    /// Passed to SetBodyDynamicBoneWeight when the body is applied; 1 unless the asset sets
    /// otherwise.
    /// </summary>
    [SerializeField] private float m_dynamicBoneWeight = 1.0f;

    public BCR_Character_Skin bodySkin
    {
        get
        {
            return m_bodySkin;
        }
        set
        {
            m_bodySkin = value;
        }
    }

    public BCR_Character_Skin hoodSkin
    {
        get
        {
            return m_hoodSkin;
        }
        set
        {
            m_hoodSkin = value;
        }
    }

    public BCR_Character_Skin[] handSkinList_L
    {
        get
        {
            return m_handSkinList_L;
        }
        set
        {
            m_handSkinList_L = value;
        }
    }

    public BCR_Character_Skin[] handSkinList_R
    {
        get
        {
            return m_handSkinList_R;
        }
        set
        {
            m_handSkinList_R = value;
        }
    }

    public float dynamicBoneWeight
    {
        get
        {
            return m_dynamicBoneWeight;
        }
        set
        {
            m_dynamicBoneWeight = value;
        }
    }
}
