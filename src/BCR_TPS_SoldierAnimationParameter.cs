/*
 * Asset holding one animation subset per subset type, each subset being a per-type list of clips
 * with a reverse flag, plus a layer. Initialize and SetSubset build the table by enum value, and
 * GetSubset reads it back. OnEnable caches each clip's name into the runtime-only name field.
 */
using System;
using UnityEngine;

/// <summary>
/// TPS兵隊アニメーションパラメーターアセット.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_SoldierAnimationParameter")]
public class BCR_TPS_SoldierAnimationParameter : ScriptableObject
{
    /// <summary>
    /// サブセットの種類数.
    /// </summary>
    public static readonly int SubsetTypeMax = Enum.GetNames(typeof(BCR_TPS_SoldierAnimationSubsetType)).Length;

    [System.Serializable]
    public class Property
    {
        public AnimationClip clip;
        public bool playReverse;

        /// <summary>
        /// Not saved with the asset; OnEnable fills it from the clip, using an empty string when no
        /// clip is set.
        /// </summary>
        [NonSerialized]
        public string name;
    }

    [System.Serializable]
    public class Subset
    {
        public Property[] list;
        public int layer;

        public Subset()
        {
            this.list = new Property[BCR_TPS_SoldierAnimationParameter.SubsetTypeMax];
        }
    }


#region -------------------- inspector property
    
    /// <summary>
    /// サブセットのテーブル.
    /// </summary>
    [SerializeField]
    BCR_TPS_SoldierAnimationParameter.Subset[] m_subsetTable;

#endregion -------------------- inspector property


#region -------------------- property

    /// <summary>
    /// アニメーションデータを生成して初期化する.
    /// </summary>
    public void Initialize()
    {
        // Replaces any existing table with one sized to the type count, whose slots all stay null
        // until SetSubset fills them.
        this.m_subsetTable = new BCR_TPS_SoldierAnimationParameter.Subset[BCR_TPS_SoldierAnimationParameter.SubsetTypeMax];
    }

    /// <summary>
    /// サブセットを設定する
    /// </summary>
    public void SetSubset(BCR_TPS_SoldierAnimationSubsetType a_subsetType, BCR_TPS_SoldierAnimationParameter.Subset a_subset)
    {
        // Indexes by the enum's numeric value, which must be below SubsetTypeMax.
        this.m_subsetTable[(int)a_subsetType] = a_subset;
    }

    /// <summary>
    /// サブセットを取得する.
    /// </summary>
    public BCR_TPS_SoldierAnimationParameter.Subset GetSubset(BCR_TPS_SoldierAnimationSubsetType a_subsetType)
    {
        return this.m_subsetTable[(int)a_subsetType];
    }

#endregion -------------------- property


#region -------------------- message

    /// <summary>
    /// 生存処理.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < this.m_subsetTable.Length; ++i)
        {
            BCR_TPS_SoldierAnimationParameter.Property[] list = this.m_subsetTable[i].list;

            for (int j = 0; j < list.Length; ++j)
            {
                list[j].name = (list[j].clip != null) ? list[j].clip.name : string.Empty;
            }
        }
    }

#endregion -------------------- message

}
