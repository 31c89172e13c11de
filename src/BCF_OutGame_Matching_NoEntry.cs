/*
 * Animates one waiting slot on the matching screen. A slot marked m_Self only fades in. Other
 * slots slide a guide label in and out and switch it between the all-players and friend guide
 * texts, until PlayMatchingUser marks the slot matched. m_matched blocks further label switches
 * once a match arrives, and Update appends animated dots to the label on a timer.
 */
using UnityEngine;
using System.Collections;

public class BCF_OutGame_Matching_NoEntry : MonoBehaviour
{
	//自分が表示するものか.
	public bool m_Self;
	//多言語.
	public BCR_UILabelLang m_lang;
	//間の変化.
	public TweenAlpha m_twWidth;
	//自分が表示されるまでの.
	public TweenAlpha m_twAlpha;
	//入力する文字.
	public OBMEREX_UILabel m_label;
	//文字用タイム.
	float	m_TextTimeDelta;
	//文字用のカウント.
	int		m_TextTimeCnt;

	//マッチングしたか.
	bool	m_matched;

	public float	m_TextTimer	= 1.0f;
	public int		m_TextCnt	= 3;


	public void PlayStart( bool all_match,bool set_label )
	{
		//自分のものならアルファから.
		if( m_Self == true )
		{
			PlayAlpha();
			return;
		}

		//横からの時間.
		PlayLabel( set_label);

		//他の人と完全にマッチしているか.
		if( m_matched == false &&
		    all_match == true )
		{
			// Guide text is set only for unmatched slots: the all-match guide when all_match is
			// true, and the friend guide otherwise.
			SetLabelAllMatch();
		}
		else if( m_matched == false &&
		         all_match == false )
		{
			SetLabelFriend();
		}
		
	}

	/// <summary>
	/// 全一致検索しています.
	/// </summary>
	public void PlayFriendToAll()
	{
		if( m_Self == true )
		{
			return;
		}
		
		//もしマッチングしていたら返す.
		if( m_matched == true )
		{
			return;
		}
		StartCoroutine(Coroutine_PlayAllMatching());
	}





	public void PlayMatchingUser()
	{
		PlayAlpha();
		PlayLabel( false);

		//マッチした.
		m_matched = true;

		StopCoroutine(Coroutine_PlayAllMatching());
	}

	public void PlayMatchingUserReverse()
	{
		m_matched = false;
		PlayLabel( true);
		PlayAlphaReverse();

		StopCoroutine(Coroutine_PlayFriendMatching());
	}

	//横幅変化.
	void	PlayLabel( bool foward )
	{
		if( foward == true )
		{
			m_twWidth.PlayForward();
		}
		else
		{
			m_twWidth.PlayReverse();
		}
		m_twWidth.enabled = true;
	}

	void PlayAlpha()
	{
		m_twAlpha.PlayForward();
		m_twAlpha.enabled = true;
	}

	void PlayAlphaReverse()
	{
		m_twAlpha.PlayReverse();
		m_twAlpha.enabled = true;
	}


	IEnumerator Coroutine_PlayAllMatching()
	{
		PlayLabel(false);
		
		// The tween disables itself when it finishes, so the loop waits for the label to slide
		// out. The text is then swapped only if no match arrived in the meantime.
		while( m_twWidth.enabled == true )
		{
			yield return null;
		}
		
		if( m_matched == false )
		{
			SetLabelAllMatch();
		}
	}


	IEnumerator Coroutine_PlayFriendMatching()
	{
		PlayLabel(false);
		
		while( m_twWidth.enabled == true )
		{
			yield return null;
		}
		
		if( m_matched == false )
		{
			SetLabelFriend();
		}
	}

	void SetLabelAllMatch()
	{
		m_lang.key = "UI_Matching_Guide_All";
		m_lang.SetLangText();
		
		
		//アニメーション再生.
		PlayLabel( true );
	}

	void SetLabelFriend()
	{
		m_lang.key = "UI_Matching_Guide_Friend";
		m_lang.SetLangText();
		
		
		//アニメーション再生.
		PlayLabel( true );
	}




	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		//更新.
		UpdateLabelTextAnimation();
	}


	/// <summary>
	/// Labelテキストのアニメーション.
	/// </summary>
	void UpdateLabelTextAnimation()
	{
		//カウントを足す.
		m_TextTimeDelta += Time.deltaTime;
		
		if( m_TextTimeDelta < m_TextTimer )
		{
			return;
		}
		//リセット
		m_TextTimeDelta = 0.0f;
		m_TextTimeCnt++;
		
		// With m_TextTimer 1 and m_TextCnt 3, one dot is added each second for three seconds. On
		// the fourth tick the counter resets and every "..." is removed, which restarts the cycle.
		if( m_TextTimeCnt > m_TextCnt )
		{
			m_TextTimeCnt = 0;
			//トリム処理.
			m_label.text = m_label.text.Replace( "...",string.Empty );
		}
		else
		{
			m_label.text += ".";
		}
	}
}
