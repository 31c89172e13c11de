/*
 * A ScriptableObject asset holding one serialized skin, exposed read-only through the skin
 * property.
 */
using UnityEngine;

/// <summary>
/// キャラクターの顔のスキンを持つクラス.
/// </summary>
public class BCR_Character_Face : ScriptableObject
{
    [SerializeField] private BCR_Character_Skin m_skin;

    public BCR_Character_Skin skin
    {
        get
        {
            return m_skin;
        }
    }
}
