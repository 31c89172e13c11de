/*
 * Fills a small result popup: it sets the title, builds one text from the received rewards, and
 * shows it in either a single-label layout or a scrollable multi-line layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCR_Popup_PresentBoxResponse : MonoBehaviour
{
    [SerializeField]
    private BCR_Popup_WindowS           m_windowS           = null;

    // Title.
    [Serializable]
    public class Single
    {
        public Transform        root                = null;
        public UILabel          nameLabel           = null;
    }
    // Title and Comment.
    [Serializable]
    public class Multi
    {
        public Transform        root                = null;
        public UILabel          label               = null;
        public UIScrollView     scrollView          = null;
    }
    
    [SerializeField]
    private Single              m_single            = null;
    
    [SerializeField]
    private Multi               m_multi             = null;
    
    public void Setup( string _title, List<BCR.Network.Task.Reward> _reciveReward )
    {
        m_windowS.SetupTitle( _title );

        int components  = 0;    // 総コンポーネント数.
        // The helper returns the text and reports the total component count through the out
        // parameter.
        string resultTxt = BCR_UIReward.GetStringRewardResult( _reciveReward, out components );

        // Exactly one component uses the single layout; zero or several use the multi layout, and
        // the other root is hidden.
        if( components == 1 ) {
            m_single.root.gameObject.SetActive( true );
            m_multi.root.gameObject.SetActive( false );

            m_single.nameLabel.text = resultTxt;
        } else {
            m_single.root.gameObject.SetActive( false );
            m_multi.root.gameObject.SetActive( true );

            m_multi.label.text = resultTxt;
        }
    }
}
