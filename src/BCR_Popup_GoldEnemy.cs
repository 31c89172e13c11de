/*
 * Fills a large window for a gold enemy. It sets the goal labels and a slider from kill progress
 * against the goals, and derives a level from the goals reached. It also shows the continue
 * credit, the gold cost from shop entry 1 and a banner image chosen by battle ID. Only goal arrays
 * of length 2 or 4 fill labels and the slider. The banner button opens a URL message keyed by
 * battle ID, falling back to a general key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BCR_Popup_GoldEnemy : MonoBehaviour
{
    [SerializeField]
    private BCR_Popup_WindowL     m_windowL = null;

    [SerializeField]
    private BCR_UIRequestImage    m_image = null;

    [SerializeField]
    private List<OBMEREX_UILabel>     m_goldEnemyGoal = null;

	[SerializeField]
    private List<GameObject>      m_goldEnemyGoalObj = null;

    [SerializeField]
    private OBMEREX_UILabel           m_level = null;

    [SerializeField]
    private OBMEREX_UILabel           m_continueCredit = null;

    [SerializeField]
    private UISlider              m_goldEnemyKill = null;

    private int                   m_battleId;

    private int                   m_goldEnemyLevel;

    public int GetLevel()
    {
        return m_goldEnemyLevel;
    }

    public void Setup(string _title, string body2, string body6, int[] _goldEnemyGoal, int _goldEnemyKill, int _continueCredit, int _battleId)
    {
        m_windowL.SetupTitle(_title);
        m_battleId = _battleId;

        float value = 0;

        // The list is the goals with a 0 in front, so list[i] and list[i+1] bound segment i and
        // the first segment starts at zero. Example: goals {10, 30} give {0, 10, 30}.
        var list = new List<int>(new int[1]);
        list.AddRange(_goldEnemyGoal);

        // Any length other than 2 or 4 leaves the labels unchanged and the slider at 0.
        switch ( _goldEnemyGoal.Length )
        {
        // Two goals use label slots 1 and 3 and hide objects 0 and 2.
        case 2: 
            m_goldEnemyGoalObj[0].SetActive(false);
            m_goldEnemyGoal[1].text = _goldEnemyGoal[0].ToString();

            m_goldEnemyGoalObj[2].SetActive(false);
            m_goldEnemyGoal[3].text = _goldEnemyGoal[1].ToString();

            // Example with goals {10, 30} and 20 kills: the first segment gives min(1, 20/10) ×
            // 0.5 = 0.5. The second gives (10/20) × 0.5 = 0.25, so the slider value is 0.75.
            CalcKillRate(ref value, list[0], list[1], _goldEnemyKill, 1f / _goldEnemyGoal.Length);
            CalcKillRate(ref value, list[1], list[2], _goldEnemyKill, 1f / _goldEnemyGoal.Length);
        break;
        case 4: 
            for (int i=0; i < _goldEnemyGoal.Length; ++i)
            {
                m_goldEnemyGoal[i].text = list[i+1].ToString();

                CalcKillRate(ref value, list[i], list[i+1], _goldEnemyKill, 1f / _goldEnemyGoal.Length);
            }
        break;
        }
        
        m_goldEnemyKill.value = value;

        // 今がLV何になるのか調べるのに使用
        foreach (int goal in _goldEnemyGoal)
        {
            // Level counts the non-zero goals met. Goals {10, 30} with 30 kills give level 2,
            // which reaches the length and shows MAX.
            if (goal == 0) continue;    //LVがまだつけられない場合continue

            if (_goldEnemyKill >= goal) m_goldEnemyLevel++;
        }

        if (m_goldEnemyLevel >= _goldEnemyGoal.Length)
        {
            m_level.text = body6.Replace("[VALUE]", "MAX");
        }
        else if ( m_goldEnemyLevel == 0 )
        {
            // No goal met uses a separate message instead of body6.
            m_level.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3002_Body7");
        }
        else
        {
            m_level.text = body6.Replace("[VALUE]", m_goldEnemyLevel.ToString());
        }
        
        m_continueCredit.text = body2.Replace("[VALUE]", _continueCredit.ToString());

        BCR_UIWindowGoButton icon = m_windowL.GetButton<BCR_UIWindowGoButton>(2);

        // The cost is the gold of the shop entry whose id is 1.
        int cost = BCR_ParamManager.Instance.GetShop().Find(c => c.id == 1).gold;
        icon.SetupIconLabel(cost.ToStringBCR(), BCR_UIIcon.Type.Gold);

        if (m_image != null ) {
            string assetId = m_image.GetAssetId();

            if ( string.IsNullOrEmpty( assetId ) ) {
                // The battle ID is padded to four digits, so 7 becomes "0007".
                assetId = "BCR_UIImg_GoldEnemy" + m_battleId.ToString("0000");
            }

            m_image.RequestTexture(assetId);
        }
    }

    private bool CalcKillRate( ref float value, int a, int b, int count, float rate )
    {
        // No progress is added unless count exceeds a, so a segment the kills have not entered
        // adds nothing.
        if(count - a < 1)return false;
        // The fraction is capped at 1, so a finished segment adds its full rate. If b equals a,
        // the float division gives infinity, which Math.Min turns into 1.
        value += Math.Min( 1f, (float)(count - a) / (b - a) ) * rate;

        return true;
    }

    public void OnButtonBanner()
    {
        // The per-battle key is tried first; an empty result falls back to the general key.
        string url = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3002_URL" + m_battleId.ToString("0000"));

        if (string.IsNullOrEmpty(url)) {
            url = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3002_URL");
        }

        BCR_PopupManager.Instance.OpenWindow5007(url, null);
    }
}
