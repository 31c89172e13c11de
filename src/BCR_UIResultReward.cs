/*
 * Runs the reward list on a result screen in three phases: regular rewards, star rewards and
 * multiplayer ranking rewards. Setup instantiates one item per Data into a grid and keeps the star
 * and ranking items inactive. It then animates the regular items with staggered delays while a
 * tweened scroll bar follows along. Update moves each phase to its complete state once all of that
 * phase's items and the tween have finished. Afterwards the caller runs PlayAchiveReward and
 * PlayRankingReward, or their Skip variants, and polls the matching IsComplete methods.
 * Score-animation callbacks from the items are forwarded to the delegates given to Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BCR;
using BCR.Network.Task;

public class BCR_UIResultReward : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The division picks the phase: Star items wait for PlayAchiveReward, MBRanking items wait for
    /// PlayRankingReward, and every other division is shown by Setup.
    /// </summary>
    public enum Division
    {
        Clear,                          // クリア報酬
        SelectClear,                    // クリア報酬
        Star,                           // スター報酬
        MBRanking,                      // ランキング報酬
        EventPoint,                     // イベントポイント
        GoldEnemy,                      // ゴールドエネミー
        Ability,                        // 能力値上昇
        MBFirstClear,                   // マルチ初回クリア
        MBFirstReward,                  // マルチ初回報酬
        MBPoint,                        // マルチポイント
        CostPenalty,                    // マルチ コスト使い果たしペナルティ 
    }

    /// <summary>
    /// For Star items, bottomValue is the key their order is sorted by.
    /// </summary>
    public struct Data
    {
		public Reward reward;
        public Division rewardDivision;
        public string rewardComment;
		public string bottomComment;		// 下部コメント
		public int bottomValue;
    }
    
    /// <summary>
    /// Ready has the value 0, so a new component reports IsReady until Setup changes the state.
    /// </summary>
    public enum State
    {
        Ready = 0,
        Anim,
        Complete,
        
        SetupAnimAchive,
        AnimAchive,
        CompleteAchive,
        SkipAchive,
        
        SetupRanking,
        AnimRanking,
        CompleteRanking,
        SkipRanking,
    }

    /// <summary>
    /// At or below this item count the scroll bar is not tweened. With 5 items the tween waits 3
    /// intervals and runs for 2 intervals.
    /// </summary>
    const int NoAnimRewardCount = 3;    // これ以下ならアニメーションしない報酬の数

    [UnityEngine.SerializeField]
    UIScrollView m_rewardScrollView;
    [UnityEngine.SerializeField]
    UIScrollBar m_rewardScrollBar;
    [UnityEngine.SerializeField]
    UIGrid m_grid;
    [UnityEngine.SerializeField]
    UnityEngine.BoxCollider m_rewardCollider;
    /// <summary>
    /// Seconds between the starts of successive item animations; it also scales the scroll-bar
    /// tween timing.
    /// </summary>
    [UnityEngine.SerializeField]
    float m_scorllInverval = 0.2f;

    [UnityEngine.SerializeField]
    UnityEngine.GameObject m_rewardPrefab;
    
    State m_state;
	List<Data> m_rewards;
    List<BCR_UIResultRewardItem> m_rewardItems;
    List<BCR_UIResultRewardItem> m_rankingRewardItems;
    List<BCR_UIResultRewardItem> m_achiveRewardItems;
    BCR_UITweenScrollBar m_tweenScrollBar;
    /// <summary>
    /// Number of regular items created so far. It gives each regular row its index (row times
    /// cellHeight), and star rows are placed after it.
    /// </summary>
    int m_rewardIndex;
    List<BCR_UIAchivementGoal> m_goals;
    System.Action<float> m_onBeginResultRewardAnimScore;
    System.Action m_onEndResultRewardAnimScore;

	public bool IsReady()
	{
		return m_state == State.Ready;
	}

	public bool IsPlayingAnimataion()
	{
		return m_state == State.Anim;
	}
		
	public bool IsComplete()
	{
		return m_state == State.Complete;
	}

	void Awake()
	{
		m_rewardScrollView.enabled = false;
	}

	/// <summary>
	/// Only the animating states are polled here; every other state change comes from the public
	/// methods and Invoke callbacks.
	/// </summary>
	void Update ()
	{
		switch( m_state )
		{
            case State.Ready:
            break;

            case State.Anim:
                // A phase completes only when every item in it reports complete and the scroll-bar
                // tween is no longer enabled.
                if( m_rewardItems.All( (c) => c.IsComplete() )
                &&  !m_tweenScrollBar.enabled )
                {
                    m_state = State.Complete;
                }
            break;

            case State.Complete:
            break;
            
            case State.AnimAchive:
                if( m_achiveRewardItems.All( (c) => c.IsComplete() )
                &&  !m_tweenScrollBar.enabled )
                {
                    // Once the star items finish, the scroll bar snaps to the end if there are
                    // more than NoAnimRewardCount rewards, otherwise to the start.
                    ResetPosition( m_rewards.Count );
                    m_state = State.CompleteAchive;
                }
            break;
            
            case State.CompleteAchive:
            break;

            case State.AnimRanking:
                if( m_rankingRewardItems.All( (c) => c.IsComplete() )
                &&  !m_tweenScrollBar.enabled )
                {
                    m_state = State.CompleteRanking;
                }
            break;
            
            case State.CompleteRanking:
            break;
		}
	}
	
	public void SetCollider( bool _enabled )
	{
		m_rewardScrollView.enabled = _enabled;
		m_rewardCollider.enabled = _enabled;
		
		// Guarded because the item list is null until Setup runs.
		if( m_rewardItems.IsNullOrEmpty() == false )
		{
			foreach( var reward in m_rewardItems )
			{
				reward.SetCollider( _enabled );
			}
		}
	}

	/// <summary>
	/// Recreates the item lists on every call, except after the star phase has finished, when the
	/// call changes nothing.
	/// </summary>
	public void Setup( List<Data> _rewards, bool _multi, System.Action<float> _onBeginResultRewardAnimScore, System.Action _onEndResultRewardAnimScore )
	{
        // Achiveのアニメーション途中だったらやらない
        if( m_state == State.CompleteAchive )
        {
            return;
        }

        m_rewardItems = new List<BCR_UIResultRewardItem>();
        m_achiveRewardItems = new List<BCR_UIResultRewardItem>();
        m_rankingRewardItems = new List<BCR_UIResultRewardItem>();

        m_rewardScrollView.enabled = true;

        m_onBeginResultRewardAnimScore = _onBeginResultRewardAnimScore;
        m_onEndResultRewardAnimScore = _onEndResultRewardAnimScore;

        // With no rewards the new lists stay empty, so the later star and ranking calls find
        // nothing and go straight to their complete states.
        if( _rewards.IsNullOrEmpty() )
        {
            m_state = State.Complete;
            return;
        }

        CreateRewardItems( _rewards );

        PlayRewardItems( m_rewardItems );
        
        m_state = State.Anim;
	}

    /// <summary>
    /// Each item is named and placed by the current m_rewardIndex. Star and ranking items do not
    /// advance it, so after regular, star, regular the star and the second regular item both start
    /// at row 1. The star item is moved again later.
    /// </summary>
    void CreateRewardItems( List<Data> _rewards )
    {
        m_rewards = _rewards;
        
        foreach ( var reward in m_rewards )
        {
            BCR_UIResultRewardItem item =
                CreateReward(
                    reward,
                    "Reward" + m_rewardIndex.ToString("00"),
                    -(m_rewardIndex * m_grid.cellHeight) );

            if( reward.rewardDivision == Division.Star )
            {
                m_achiveRewardItems.Add( item );
                item.gameObject.SetActive( false );
                item.name = "Reward_Star";
            }
            else if( reward.rewardDivision == Division.MBRanking )
            {
                m_rankingRewardItems.Add( item );
                item.gameObject.SetActive( false );
                item.name = "Reward_MBRaking";
            }
            else
            {
                m_rewardItems.Add( item );
                m_rewardIndex++;
            }
        }
        
        // 達成目標間の距離は一定じゃないので、ソートして距離を計算する
        m_achiveRewardItems.Sort( ( BCR_UIResultRewardItem x, BCR_UIResultRewardItem y ) =>
        {
            return x.GetRewardData().bottomValue - y.GetRewardData().bottomValue;
        });

    }

    void PlayRewardItems( List<BCR_UIResultRewardItem> _items )
    {
        for( int i = 0; i < _items.Count; i++ )
        {
            // With an interval of 0.2 s, the items start after 0, 0.2 and 0.4 seconds.
            float delay = m_scorllInverval * i;
            _items[i].PlayAnimation( delay, false );
        }
        
        PlayScrollBarAnim( _items.Count );
    }

    void PlayScrollBarAnim( int _itemCount )
    {
        if( m_tweenScrollBar == null )
        {
            m_tweenScrollBar = m_rewardScrollBar.GetComponent< BCR_UITweenScrollBar >();
        }
        
        // 表示するやつ分開始時間ずらしてアニメーション時間を調整する
        if( _itemCount > NoAnimRewardCount )
        {
            // For 6 items at 0.2 s the tween starts after 0.6 s and runs for 0.6 s, so it begins
            // moving once the rows past the third start animating.
            m_tweenScrollBar.delay = m_scorllInverval * NoAnimRewardCount;
            m_tweenScrollBar.duration = (_itemCount - NoAnimRewardCount) * m_scorllInverval;
            m_tweenScrollBar.PlayForward();
        }
    }

    /// <summary>
    /// Finishes the regular phase at once. m_rewardIndex, the regular item count, decides whether
    /// the bar jumps to the tween's end value or back to 0.
    /// </summary>
    public void Skip()
    {
        m_rewardScrollView.enabled = false;

        for( int i = 0; i < m_rewardItems.Count; i++ )
        {
            m_rewardItems[ i ].Skip();
        }
        
        m_tweenScrollBar.enabled = false;
        
        if( m_rewardIndex > NoAnimRewardCount )
        {
            m_tweenScrollBar.value = m_tweenScrollBar.to;
        }
        else
        {
            m_tweenScrollBar.value = 0f;
        }
        
        m_state = State.Complete;
    }
    
    /// <summary>
    /// Snaps the scroll bar to 0 for short lists or to 1 for longer ones; UpdatePosition moves the
    /// scroll view to match.
    /// </summary>
    public void ResetPosition( int _count )
    {
        // 先頭に戻す
        if( _count <= NoAnimRewardCount )
        {
            m_rewardScrollBar.value = 0f;
        }
        else
        {
            m_rewardScrollBar.value = 1f;
        }
        
        m_rewardScrollView.UpdatePosition();
    }
    
    /// <summary>
    /// Returns true only if ranking items exist and their animation was started. Otherwise it marks
    /// the ranking phase complete, so later calls also return false.
    /// </summary>
    public bool PlayRankingReward()
    {
        if( m_state == State.CompleteRanking )
        {
            return false;
        }

        if( m_rankingRewardItems.IsNullOrEmpty() == false )
        {
            // Hides the regular and star items so the ranking rows can take over the grid from row
            // 0.
            InitializeRankingReward();

            // ランキングリワードをちゃんと表示する
            for( int i = 0; i < m_rankingRewardItems.Count; i++ )
            {
                BCR_UIResultRewardItem item = m_rankingRewardItems[i];
                item.gameObject.SetActive( true );
                item.name = "RewardRanking" + i.ToString("00");
                float posY = -(i * m_grid.cellHeight);
                item.transform.localPosition = new UnityEngine.Vector3( 0, posY, 0 );

                float delay = m_scorllInverval * i;
                item.PlayAnimation( delay, false );
            }

            // 表示するやつ分開始時間ずらしてアニメーション時間を調整する
            m_tweenScrollBar.ResetToBeginning();
            PlayScrollBarAnim( m_rankingRewardItems.Count );

            m_state = State.AnimRanking;
            return true;
        }
        
        m_state = State.CompleteRanking;
        return false;
    }
    
    /// <summary>
    /// Same checks as PlayRankingReward, but without starting anything.
    /// </summary>
    public bool CanRankingReward()
    {
        if( m_state == State.CompleteRanking )
        {
            return false;
        }
        
        if( m_rankingRewardItems.IsNullOrEmpty() )
        {
            return false;
        }
        
        return true;
    }

    public bool IsCompleteRankingReward()
    {
        return ( m_state == State.CompleteRanking );
    }

    /// <summary>
    /// Shows every ranking item in its final row and finished state, then positions the bar and
    /// stops the tween.
    /// </summary>
    public void SkipRankingReward()
    {
        if( m_rankingRewardItems.IsNullOrEmpty() == false )
        {
            for( int i = 0; i < m_rankingRewardItems.Count; i++ )
            {
                BCR_UIResultRewardItem item = m_rankingRewardItems[i];
                item.gameObject.SetActive( true );
                
                float posY = -(i * m_grid.cellHeight);
                item.transform.localPosition = new UnityEngine.Vector3( 0, posY, 0 );

                item.Skip();
            }
        }
        
        ResetPosition( m_rankingRewardItems.Count );
        m_tweenScrollBar.enabled = false;
        
        m_state = State.CompleteRanking;
    }

    public void InitializeRankingReward()
    {
        // 非表示にして非アクティブに
        foreach( var item in m_rewardItems )
        {
            item.gameObject.SetActive( false );
        }
        foreach( var item in m_achiveRewardItems )
        {
            item.gameObject.SetActive( false );
        }
    }
    
    /// <summary>
    /// Places the star rows straight after the regular ones; with 4 regular items the first star
    /// item becomes Reward04 at row 4. The actual animation starts 0.26 s later, and the state is
    /// SetupAnimAchive during that wait.
    /// </summary>
    public bool PlayAchiveReward( List<BCR_UIAchivementGoal> _goals )
    {
        if( m_state == State.CompleteAchive )
        {
            return false;
        }
        
        if( m_achiveRewardItems.IsNullOrEmpty() == false )
        {
            m_goals = _goals;
        
            int index = m_rewardIndex;
            
            foreach( var item in m_achiveRewardItems )
            {
                item.gameObject.SetActive( true );
                item.name = "Reward" + index.ToString("00");
                
                float posY = -(index * m_grid.cellHeight);
                item.transform.localPosition = new UnityEngine.Vector3( 0, posY, 0 );
                
                index++;
            }

            // Invoke looks the method up by name, so renaming InvokePlayAchiveReward would quietly
            // stop the star animation from starting.
            Invoke( "InvokePlayAchiveReward", 0.26f );
            m_state = State.SetupAnimAchive;
            return true;
        }
        
        m_state = State.CompleteAchive;
        m_goals = null;
        
        return false;
    }

    void InvokePlayAchiveReward()
    {
        // If SkipAchiveReward ran during the delay, the state is no longer SetupAnimAchive and
        // this pending call does nothing.
        if( m_state != State.SetupAnimAchive )
        {
            return;
        }
        
        // Without goals the star items are shown but not animated, and the phase ends at once.
        if( m_goals.IsNullOrEmpty() )
        {
            m_state = State.CompleteAchive;
            return;
        }

        for( int i = 0; i < m_achiveRewardItems.Count; i++ )
        {
            float delay = m_scorllInverval * i;

            // Each goal's get animation starts at i times the interval, and its item starts 0.1 s
            // later.
            StartCoroutine( CoroutinePlayRewardGoal( m_goals[i], delay ) );
            delay += 0.1f;

            m_achiveRewardItems[i].PlayAnimation( delay, false );
        }
        
        // Tweens only if the bar is not already at the end and the list is longer than
        // NoAnimRewardCount; otherwise it snaps instead.
        if( m_rewardScrollBar.value < 1f
        &&  m_rewards.Count > NoAnimRewardCount )
        {
            // スクロール位置調整してスクロールバーを動かす
            m_tweenScrollBar = m_rewardScrollBar.GetComponent< BCR_UITweenScrollBar >();

            float itemTweenDuration = GetItemTweenDuration();
            
            // Estimates what is left of the previous tween. With duration 0.6, item tween 0.3 and
            // delay 0.6 the result is -0.3, so the fallback of star count times the interval is
            // used with no delay.
            float toDuration = m_tweenScrollBar.duration - itemTweenDuration;
            float moveScrollBarDuration = toDuration - m_tweenScrollBar.delay;
            
            if( moveScrollBarDuration < 0f )
            {
                moveScrollBarDuration = m_achiveRewardItems.Count * m_scorllInverval;
                m_tweenScrollBar.delay = 0f;
            }
            
            // Tweens from the bar's current position to the end.
            m_tweenScrollBar.from = m_rewardScrollBar.value;
            m_tweenScrollBar.to = 1f;
            m_tweenScrollBar.duration = moveScrollBarDuration;
            m_tweenScrollBar.ResetToBeginning();
            m_tweenScrollBar.PlayForward();
        }
        else
        {
            // スクロールバーをリセット
            SetupAchiveRewardScrollBar( m_achiveRewardItems.Count );
        }

        m_state = State.AnimAchive;
    }
    
    System.Collections.IEnumerator CoroutinePlayRewardGoal( BCR_UIAchivementGoal _goal, float _delay )
    {
        if( _delay > 0f )
        {
            yield return new UnityEngine.WaitForSeconds( _delay );
        }
        
        _goal.PlayGetAnim();
    }

    /// <summary>
    /// _add is the number of rows joining the regular ones; 2 regular plus 2 star rows makes 4,
    /// which is above 3, so the bar snaps to the end.
    /// </summary>
    void SetupAchiveRewardScrollBar( int _add )
    {
        if( m_rewardIndex + _add > NoAnimRewardCount )
        {
            m_rewardScrollBar.value = 1f;
            m_rewardScrollView.UpdatePosition();
        }
    }
    
    /// <summary>
    /// Reads the item tween time from the prefab, not from a live item, and returns 0 if the prefab
    /// has no item component.
    /// </summary>
    float GetItemTweenDuration()
    {
        float itemTweenDuration = 0f;
        BCR_UIResultRewardItem item = m_rewardPrefab.GetComponent< BCR_UIResultRewardItem >();
        
        if( item != null )
        {
            itemTweenDuration = item.GetTweenDuration();
        }
        
        return itemTweenDuration;
    }
	
	public bool IsCompleteAchiveReward()
	{
		return ( m_state == State.CompleteAchive );
	}

    /// <summary>
    /// Puts the star items in their final rows and finished state; the phase is marked complete
    /// 0.08 s later through Invoke, also looked up by name.
    /// </summary>
    public void SkipAchiveReward()
    {
        if( m_achiveRewardItems.IsNullOrEmpty() == false )
        {
            int index = m_rewardIndex;

            foreach( var item in m_achiveRewardItems )
            {
                item.gameObject.SetActive( true );

                float posY = -(index * m_grid.cellHeight );
                item.transform.localPosition = new UnityEngine.Vector3( 0, posY, 0 );
                index++;

                item.Skip();
            }
        }

        m_state = State.SkipAchive;

        Invoke( "InvokeSkipAchiveReward", 0.08f );
    }

    /// <summary>
    /// Requires m_tweenScrollBar to be fetched already, which happens the first time
    /// PlayScrollBarAnim runs in Setup.
    /// </summary>
    void InvokeSkipAchiveReward()
    {
        SetupAchiveRewardScrollBar( m_achiveRewardItems.Count() );

        m_tweenScrollBar.enabled = false;
        
        m_state = State.CompleteAchive;
    }

    /// <summary>
    /// Parents the item to the grid with unit scale and the given y, routes its score callbacks
    /// through this component and starts with its collider off.
    /// </summary>
    BCR_UIResultRewardItem CreateReward( Data _reward, string _name, float _posY )
    {
        UnityEngine.GameObject obj = UnityEngine.Object.Instantiate( m_rewardPrefab ) as UnityEngine.GameObject;
        obj.name = _name;
        
        UnityEngine.Transform trans = obj.transform;
        trans.parent = m_grid.transform;
        trans.localPosition = new UnityEngine.Vector3( 0, _posY, 0 );
        trans.localScale = UnityEngine.Vector3.one;
        
        BCR_UIResultRewardItem component = obj.GetComponent< BCR_UIResultRewardItem >();
        component.Setup( _reward, OnBeginResultRewardAnimScore, OnEndResultRewardAnimScore );
        component.SetCollider( false );
        
        return component;
    }

    /// <summary>
    /// The caller may pass null delegates to Setup, so each call is checked.
    /// </summary>
    void OnBeginResultRewardAnimScore( float _duration )
    {
        if( m_onBeginResultRewardAnimScore != null )
        {
            m_onBeginResultRewardAnimScore( _duration );
        }
    }

    void OnEndResultRewardAnimScore()
    {
        if( m_onEndResultRewardAnimScore != null )
        {
            m_onEndResultRewardAnimScore();
        }
    }

    /// <summary>
    /// bottomValue stays 0 with this overload, so star items created through it sort before any
    /// positive value.
    /// </summary>
    public static Data CreateData( Reward _reward, Division _div, string _rewardComment )
    {
        Data data = new Data();
        data.reward = _reward;
        data.rewardDivision = _div;
        data.bottomComment = string.Empty;
        data.rewardComment = _rewardComment;
        return data;
    }
    
    public static Data CreateData( Reward _reward, Division _div, string _rewardComment, int _bottomValue, string _bottomComment )
    {
        Data data = new Data();
        data.reward = _reward;
        data.rewardDivision = _div;
        data.bottomValue = _bottomValue;
        data.bottomComment = _bottomComment;
        data.rewardComment = _rewardComment;
        return data;
    }
}
