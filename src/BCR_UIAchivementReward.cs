/*
 * Plays a two-step reveal of one reward, tracked by a small state machine. Play, accepted only in
 * Ready, shows the before object, picks its alpha tweens by tween group and starts group 0
 * together with the position tween. Update polls until both of those tweens have switched off. The
 * after step then starts group 1, shows the shine and after objects and fills the labels from the
 * reward's type. It finishes within the same call, so callers see Complete right away and no
 * second Play is accepted.
 */
using System;
using System.Linq;
using UnityEngine;

public class BCR_UIAchivementReward : MonoBehaviour
{
    [SerializeField]
    private GameObject m_beforeObj; // ビフォーアニメーション用オブジェクト
    [SerializeField]
    private TweenPosition m_beforeTweenPosition; // 目標を達成したユーザーアイコンが中央に移動.
    [SerializeField]
    private GameObject m_shineObj; // アフターアニメーション用オブジェクト.
    [SerializeField]
    private GameObject m_afterObj; // アフターアニメーション用オブジェクト.
    [SerializeField]
    private OBMEREX_UILabel m_iconLabel; // ラベル.
    [SerializeField]
    private BCR_UIIcon m_icon; // アイコン.
    [SerializeField]
    private OBMEREX_UILabel m_itemLabel; // ラベル.

    // ビフォーのアニメーション用のTweenAlpha.
    private TweenAlpha m_beforeTweenAlpha0;
    /// <summary>
    /// Group 0 fades during the before step and group 1 starts with the after step; the start
    /// methods allow either to be null when no tween of that group exists.
    /// </summary>
    private TweenAlpha m_beforeTweenAlpha1;

    /// <summary>
    /// 状態.
    /// </summary>
    public enum State : int
    {
        Ready, // 準備.
        PlayBefore, //  ビフォーアニメーション再生中.
        PlayAfter, // アフターアニメーション再生中.
        Complete, // 完了.
    }

    private State m_state; // 状態.
    /// <summary>
    /// Stored by Play and read by the after step; null leaves the labels untouched.
    /// </summary>
    private BCR.Network.Task.Reward m_reward; // 報酬.

    // Update is called once per frame
    void Update()
    {
        switch (m_state)
        {
            case State.PlayBefore:
                UpdatePlayBefore();
                break;
        }
    }

    /// <summary>
    /// 準備出来てるか?.
    /// </summary>
    public bool IsReady()
    {
        return m_state == State.Ready;
    }

    /// <summary>
    /// 完了出来てるか?.
    /// </summary>
    public bool IsComplete()
    {
        return m_state == State.Complete;
    }

    /// <summary>
    /// 再生.
    /// </summary>
    public void Play(BCR.Network.Task.Reward _reward)
    {
        // Only an instance in Ready plays; once started, the state never returns to Ready.
        if (!IsReady()) return;

        m_reward = _reward;

        m_beforeObj.SetActive(true);

        // 常に両方ある前提.
        TweenAlpha[] tweenAlphas = m_beforeObj.GetComponents<TweenAlpha>();
        // Tweens are told apart by tweenGroup, not by their order on the object.
        m_beforeTweenAlpha0 = tweenAlphas.FirstOrDefault(c => c.tweenGroup == 0);
        m_beforeTweenAlpha1 = tweenAlphas.FirstOrDefault(c => c.tweenGroup == 1);

        // ビフォーアニメーション開始.
        BeginPlayBefore();
    }

    private void BeginPlayBefore()
    {
        // ビフォーアニメーション開始.
        m_state = State.PlayBefore;

        if (m_beforeTweenAlpha0 != null)
        {
            m_beforeTweenAlpha0.PlayForward();
        }

        m_beforeTweenPosition.PlayForward();
    }

    /// <summary>
    /// Relies on the tweens disabling themselves when they finish; both the position and the group
    /// 0 tween must be off before the after step begins.
    /// </summary>
    private void UpdatePlayBefore()
    {
        // ビフォーアニメーション終了.
        if (!m_beforeTweenPosition.enabled
            && !m_beforeTweenAlpha0.enabled)
        {
            EndPlayBefore();
        }
    }

    private void EndPlayBefore()
    {
        BeginPlayAfter();
    }

    private void BeginPlayAfter()
    {
        // アフターアニメーション開始.
        m_state = State.PlayAfter;

        if (m_beforeTweenAlpha1 != null)
        {
            m_beforeTweenAlpha1.PlayForward();
        }

        m_shineObj.SetActive(true);
        m_afterObj.SetActive(true);

        // A null reward still shows the shine and after objects but skips the labels.
        if (m_reward == null)
        {
            EndPlayAfter();
            return;
        }

        // タイプに分けて報酬を知らせる.
        if (m_reward.type == 1)
        {
            // Types 1 and 2 show the amount next to a cash or gold icon and hide the item label.
            m_iconLabel.gameObject.SetActive(true);
            m_itemLabel.gameObject.SetActive(false);

            m_iconLabel.text = m_reward.value.ToString();
            m_icon.Setup(BCR_UIIcon.Type.Cash);
        }
        else if (m_reward.type == 2)
        {
            m_iconLabel.gameObject.SetActive(true);
            m_itemLabel.gameObject.SetActive(false);

            m_iconLabel.text = m_reward.value.ToString();
            m_icon.Setup(BCR_UIIcon.Type.Gold);
        }
        else if (m_reward.type == 3) // 称号
        {
            // Types 3 to 6 hide the amount and show a name looked up in the matching parameter
            // table and message sheet.
            m_iconLabel.gameObject.SetActive(false);
            m_itemLabel.gameObject.SetActive(true);

            var param = BCR_ParamManager.Instance.GetTitle(m_reward.value);
            // If the lookup finds nothing, the item label keeps its previous text.
            if (param != null)
            {
                m_itemLabel.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Title,param.name_key);
            }
        }
        else if (m_reward.type == 4) // アーマー
        {
            m_iconLabel.gameObject.SetActive(false);
            m_itemLabel.gameObject.SetActive(true);

            var param = BCR_ParamManager.Instance.GetArmour(m_reward.value);
            if (param != null)
            {
                m_itemLabel.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Armour, param.key_name);
            }
        }
        else if (m_reward.type == 5) // ローアウト
        {
            m_iconLabel.gameObject.SetActive(false);
            m_itemLabel.gameObject.SetActive(true);

            var param = BCR_ParamManager.Instance.GetLoadout(m_reward.value);
            if (param != null)
            {
                m_itemLabel.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, param.name_key);
            }
        }
        else if (m_reward.type == 6)
        {
            m_iconLabel.gameObject.SetActive(false);
            m_itemLabel.gameObject.SetActive(true);

            var param = BCR_ParamManager.Instance.GetItem(m_reward.value);
            if (param != null)
            {
                m_itemLabel.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, param.key_name);
            }
        }

        // Any other type changes neither label; the after animations are not waited for, and the
        // state goes to Complete at once.
        EndPlayAfter();
    }

    private void EndPlayAfter()
    {
        m_state = State.Complete;
    }
}
