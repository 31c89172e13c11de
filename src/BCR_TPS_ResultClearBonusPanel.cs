/*
 * Fills the clear-bonus panel of the result screen: Awake clones one row prefab fourteen times
 * under the grid root, and ApplyData then writes every row and the totals. Row i always stands for
 * clear-bonus type i. It takes its icon frame and message keys from
 * BCR_TPS_ResultMain.ClearBonusContentsTable[i], its score from the passed list, and its texts
 * from the Ingame message sheet. ApplyData must run after Awake, since the row array exists only
 * from then on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミッションクリアボーナスパネル.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_ResultClearBonusPanel")]
public class BCR_TPS_ResultClearBonusPanel : MonoBehaviour
{

#region -------------------- inspector property

    /// <summary>
    /// クリアボーナス行ルート.
    /// </summary>
    public UIGrid                      m_clearBonusRowRoot;

    /// <summary>
    /// Prefab cloned once per row in Awake; it must carry a BCR_TPS_ResultClearBonusRow component,
    /// which GetComponent picks up.
    /// </summary>
    public BCR_TPS_ResultClearBonusRow m_clearBonusRowAsset;

    private BCR_TPS_ResultClearBonusRow[] m_clearBonusRowArray;

    /// <summary>
    /// クリアボーナス合計表示.
    /// </summary>
    public BCR_TPS_ResultPoints        m_clearBonusTotalPoints;

    /// <summary>
    /// エリア名表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_areaNoDisp;

    /// <summary>
    /// ミッションランク表示.
    /// </summary>
    public GameObject[]                m_missionLevels;

    /// <summary>
    /// ミッション内容表示.
    /// </summary>
    public UILabel                     m_missionTitle;

    /// <summary>
    /// 最大ヒットコンボ数.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_maxHitComboDisp;

#endregion -------------------- inspector property


#region -------------------- message

    /// <summary>
    /// 生存処理.
    /// </summary>
    void Awake()
    {
        // The row count fixes how many bonus types are shown; ApplyData indexes
        // ClearBonusContentsTable over the same range, so that table needs at least 14 entries.
        this.m_clearBonusRowArray = new BCR_TPS_ResultClearBonusRow[14];

        for (int i = 0; i < this.m_clearBonusRowArray.Length; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(this.m_clearBonusRowAsset.gameObject) as GameObject;
            // Reparenting and then resetting the local transform drops whatever transform the
            // prefab had, so each clone starts at the root's origin with unit rotation and scale.
            item.transform.parent          = this.m_clearBonusRowRoot.transform;
            item.transform.localPosition   = Vector3.zero;
            item.transform.localRotation   = Quaternion.identity;
            item.transform.localScale      = Vector3.one;
            item.name   = "Row" + i.ToString("d2");

            this.m_clearBonusRowArray[i] = item.GetComponent<BCR_TPS_ResultClearBonusRow>();
        }
    }

    /// <summary>
    /// 一回目の更新処理.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
    }

#endregion -------------------- message


#region -------------------- property


    /// <summary>
    /// データ適用.
    /// </summary>
    public void ApplyData(List<BCR_TPS_ResultMain.ClearBonus> a_clearBonusList, int a_maxComboCount)
    {
        int sumPoints = 0;

        for (int i = 0; i < this.m_clearBonusRowArray.Length; ++i)
        {
            // Casting the loop index to the enum ties row position to enum value; a type missing
            // from the list yields 0 points.
            int points = this.GetClearBonusPoints(a_clearBonusList, (BCR_TPS_ClearBonus)i);
            BCR_TPS_ResultMain.ClearBonusContents contents = BCR_TPS_ResultMain.ClearBonusContentsTable[i];

            this.m_clearBonusRowArray[i].ApplyData(contents.iconIndex, OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, contents.captionKey), OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, contents.descriptionKey), points);

            // Example: if only two types appear in the list, with 500 and 300, the total shown is
            // 800 and the other twelve rows show 0.
            sumPoints += points;
        }

        this.m_clearBonusTotalPoints.SetNumber(sumPoints);
        this.m_maxHitComboDisp.SetNumber(a_maxComboCount);
    }

    /// <summary>
    /// Linear search that returns the score of the first entry whose bonusType matches, so a
    /// duplicate type is counted once; no match, including an empty list, gives 0.
    /// </summary>
    private int GetClearBonusPoints(List<BCR_TPS_ResultMain.ClearBonus> a_clearBonusList, BCR_TPS_ClearBonus a_clearBonusType)
    {
        for (int i = 0; i < a_clearBonusList.Count; ++i)
        {
            if (a_clearBonusList[i].bonusType == a_clearBonusType) return a_clearBonusList[i].score;
        }

        return 0;
    }

#endregion -------------------- property

}
