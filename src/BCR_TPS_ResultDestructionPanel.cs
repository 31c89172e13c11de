/*
 * Fills the destruction section of the result screen: Awake clones fifteen destruction rows under
 * a grid root, Start writes fixed skull totals, and ApplyData writes per-object rows, the
 * destroyed-object count and the gold and silver skull marks and points. Each entry of the passed
 * table becomes one row, in the dictionary's enumeration order, with its key used as the message
 * key for the caption; rows left over are blanked. Skull marks are tinted rather than hidden, so
 * the active and inactive colors are what tell an earned skull from a missing one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 破壊パネル.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_ResultDestructionPanel")]
public class BCR_TPS_ResultDestructionPanel : MonoBehaviour
{
    [Serializable]
    public class Destruction
    {
        public UILabel              caption;
        public BCR_TPS_UIDigitArray countDisp;
        public BCR_TPS_ResultPoints pointsDisp;
    }

#region -------------------- inspector property

    /// <summary>
    /// 破壊数表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_destructionCountDisp;

    public GameObject                  m_skullCompleteDisp;

    public UIGrid                      m_destructionRoot;

    public BCR_TPS_ResultDestructionRow m_destructionRowAsset;

    /// <summary>
    /// Filled in Awake; ApplyData indexes it, so ApplyData must not run before Awake.
    /// </summary>
    private BCR_TPS_ResultDestructionRow[] m_destructionRowArray;

    /// <summary>
    /// 金髑髏マーク.
    /// </summary>
    public OBMEREX_MeshModifier            m_goldSkull;

    /// <summary>
    /// 銀髑髏マーク.
    /// </summary>
    public OBMEREX_MeshModifier[]          m_silverSkullArray;

    /// <summary>
    /// 金髑髏ポイント表示.
    /// </summary>
    public BCR_TPS_ResultPoints        m_goldSkullPoints;

    /// <summary>
    /// 金髑髏個数表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_goldSkullCount;

    /// <summary>
    /// 金髑髏総数.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_goldSkullTotal;

    /// <summary>
    /// 銀髑髏ポイント表示.
    /// </summary>
    public BCR_TPS_ResultPoints        m_silverSkullPoints;

    /// <summary>
    /// 銀髑髏個数表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_silverSkullCount;

    /// <summary>
    /// 銀髑髏総数表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_silverSkullTotal;

    /// <summary>
    /// 髑髏合計個数表示.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_skullCount;

    /// <summary>
    /// 髑髏総数.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_skullTotal;

    /// <summary>
    /// 髑髏パーフェクト成功表示.
    /// </summary>
    public GameObject                  m_skullPerfectDisp;

    /// <summary>
    /// 破壊オブジェクトによるポイント表示.
    /// </summary>
    public BCR_TPS_ResultPoints        m_destructionTotalPoints;

    /// <summary>
    /// 髑髏有効色.
    /// </summary>
    public Color                       m_skullActiveColor   = Color.white;

    /// <summary>
    /// 髑髏無効色.
    /// </summary>
    public Color                       m_skullDeactiveColor = Color.white;

#endregion -------------------- inspector property


#region -------------------- message

    /// <summary>
    /// 生存処理.
    /// </summary>
    void Awake()
    {
        // Fifteen is the most destruction entries that can be shown; ApplyData stops at this
        // length.
        this.m_destructionRowArray = new BCR_TPS_ResultDestructionRow[15];

        for (int i = 0; i < this.m_destructionRowArray.Length; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(this.m_destructionRowAsset.gameObject) as GameObject;
            item.transform.parent          = this.m_destructionRoot.transform;
            item.transform.localPosition   = Vector3.zero;
            item.transform.localRotation   = Quaternion.identity;
            item.transform.localScale      = Vector3.one;
            item.name   = "Row" + i.ToString("d2");

            this.m_destructionRowArray[i] = item.GetComponent<BCR_TPS_ResultDestructionRow>();
        }
    }

    /// <summary>
    /// 一回目の更新処理.
    /// </summary>
    void Start()
    {
        // Fixed totals, written once; the third equals the sum of the first two, just as ApplyData
        // shows the skull count as gold plus silver.
        this.m_goldSkullTotal.SetNumber(1);
        this.m_silverSkullTotal.SetNumber(5);
        this.m_skullTotal.SetNumber(6);
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
    }

#endregion -------------------- message


#region -------------------- property


    public void ApplyData(Dictionary<string, BCR_TPS_ResultMain.Props> a_propsDestructionTable, bool a_isSkullPerfect, BCR_TPS_ResultMain.Score a_goldSkull, BCR_TPS_ResultMain.Score a_silverSkull, int a_destructionTotalScore)
    {
        this.m_destructionTotalPoints.SetNumber(a_destructionTotalScore);

        int destructionRowIndex = 0;
        int destructionTotalCount = 0;

        foreach (KeyValuePair<string, BCR_TPS_ResultMain.Props> item in a_propsDestructionTable)
        {
            // Entries past the fifteenth are dropped, and their counts are then left out of the
            // total below; e.g. 17 entries show 15 rows and sum only those 15 counts.
            if (destructionRowIndex >= this.m_destructionRowArray.Length) break;

            BCR_TPS_ResultDestructionRow row = this.m_destructionRowArray[destructionRowIndex];
            string caption = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, item.Key);

            row.ApplyData(item.Value.category, caption, item.Value.count, item.Value.points);

            destructionTotalCount += item.Value.count;
            destructionRowIndex++;
        }

        // Continues from where the filled rows stopped, hiding each remaining row so values from
        // an earlier call do not linger; an empty table blanks all fifteen.
        for (; destructionRowIndex < this.m_destructionRowArray.Length; ++destructionRowIndex)
        {
            BCR_TPS_ResultDestructionRow row = this.m_destructionRowArray[destructionRowIndex];
            row.Blank();
        }

        this.m_destructionCountDisp.SetNumber((int)destructionTotalCount);


        this.m_skullPerfectDisp.SetActive(a_isSkullPerfect);

        // The gold mark is lit for any nonzero count and dimmed only at exactly zero.
        if (a_goldSkull.count == 0)
        {
            this.m_goldSkull.SetColor(this.m_skullDeactiveColor);
        }
        else
        {
            this.m_goldSkull.SetColor(this.m_skullActiveColor);
        }

        this.m_goldSkullPoints.SetNumber(a_goldSkull.points);
        this.m_goldSkullCount.SetNumber(a_goldSkull.count);

        // The silver marks light up from the first: with a count of 3 and five marks, marks 0 to 2
        // get the active color and 3 and 4 the inactive one. A count above the array length would
        // index past its end, so it must not exceed the number of marks.
        int silverSkullIndex = 0;
        for (; silverSkullIndex < a_silverSkull.count; ++silverSkullIndex)
        {
            this.m_silverSkullArray[silverSkullIndex].SetColor(this.m_skullActiveColor);
        }
        for (; silverSkullIndex < this.m_silverSkullArray.Length; ++silverSkullIndex)
        {
            this.m_silverSkullArray[silverSkullIndex].SetColor(this.m_skullDeactiveColor);
        }

        this.m_silverSkullPoints.SetNumber(a_silverSkull.points);
        this.m_silverSkullCount.SetNumber(a_silverSkull.count);

        this.m_skullCount.SetNumber(a_goldSkull.count + a_silverSkull.count);
    }

#endregion -------------------- property

} // BCR_TPS_ResultDestructionPanel
