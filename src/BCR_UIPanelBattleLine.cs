/*
 * Toggles a battle line between selected and unselected by showing or hiding the marker object and
 * switching the button's automatic animation between forward and reverse.
 */
using UnityEngine;

/// <summary>
/// 戦闘画面の攻略ライン。
/// </summary>
public class BCR_UIPanelBattleLine : MonoBehaviour {

    #region エディタ用変数

    // 選択中の目印オブジェクト。
    [SerializeField]
    private GameObject m_target;
    [SerializeField]
    private OBMEREX_UILabel m_label;
    [SerializeField]
    private BCR_UIButton m_button;
    #endregion

    /// <summary>
    /// 決定・表示状態にする。
    /// </summary>
    public void SelectEnable() {
        m_target.SetActive(true);
        m_button.SetAutoAnimationReverseMode(false);
    }

    /// <summary>
    /// 決定・表示状態を解除する。
    /// </summary>
    public void SelectDisable() {
        // Undoes both steps of SelectEnable.
        m_target.SetActive(false);
        m_button.SetAutoAnimationReverseMode(true);
    }

    public BCR_UIButton GetButton(){
        return m_button;
    }
}
