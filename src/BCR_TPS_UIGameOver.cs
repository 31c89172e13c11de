/*
 * Runs the game-over screen: it plays the wipe and game-over animations, shows a tip and an
 * optional recommendation button, then reports the scene the player chose. Setup stores the
 * mission goal and default scene and attaches both button handlers. Play starts the presentation
 * and picks the recommended scene and text keys from how the player lost. The caller polls IsEnd
 * and then reads GetNextSceneId. Either button click sets End along with its own scene. While the
 * state is Idle, the object deactivates itself.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIGameOverMenu")]
public class BCR_TPS_UIGameOver : MonoBehaviour
{
	private class RecommendationInfo
	{
		public BCR_TPS_NextScene nextScene;

		public string tipsTextKey;

		public string buttonTextKey;

		public RecommendationInfo(BCR_TPS_NextScene a_nextScene, string a_tipsTextKey, string a_buttonTextKey)
		{
			nextScene = a_nextScene;
			tipsTextKey = a_tipsTextKey;
			buttonTextKey = a_buttonTextKey;
		}
	}

	private enum State
	{
		Idle,
		Playing,
		End
	}

	[SerializeField]
	private BCR_TPS_Animation m_wipeAnimation;

	[SerializeField]
	private OBMEREX_UVFrameAnimation m_wipeUVFrameAnimation;

	[SerializeField]
	private BCR_TPS_Animation m_gameOverAnimation;

	[SerializeField]
	private AnimationClip m_gameOverInAnimClip;

	[SerializeField]
	private AnimationClip m_gameOverLoopAnimClip;

	[SerializeField]
	private UISprite m_characterIcon;

	[SerializeField]
	private OBMEREX_UILabel m_missionGoalLabel;

	[SerializeField]
	private OBMEREX_UILabel m_tipsLabel;

	[SerializeField]
	private BCR_UIButton m_recommendationButton;

	[SerializeField]
	private BCR_UIButton m_exitButton;

	/// <summary>
	/// This is the fallback table for losses that match no specific rule. Each entry pairs a scene
	/// with a tip key from the Tutorial sheet and a button key from the UI sheet. The two
	/// BattleSelect entries share a button label but have different tips.
	/// </summary>
	private static readonly RecommendationInfo[] RandomRecommendationInfoList = new RecommendationInfo[6]
	{
		new RecommendationInfo(BCR_TPS_NextScene.Armour, "Tips_gameover_ar", "UI_Common_BackArmour"),
		new RecommendationInfo(BCR_TPS_NextScene.Gacha, "Tips_gameover_ar_get", "UI_Common_Backgacha"),
		new RecommendationInfo(BCR_TPS_NextScene.LoadoutShop, "Tips_gameover_lo_get", "UI_Common_Backloshop"),
		new RecommendationInfo(BCR_TPS_NextScene.Loadout, "Tips_gameover_lo_aff", "UI_Common_BackLoadout"),
		new RecommendationInfo(BCR_TPS_NextScene.BattleSelect, "Tips_gameover_down", "UI_Common_Backbattle"),
		new RecommendationInfo(BCR_TPS_NextScene.BattleSelect, "Tips_gameover_head", "UI_Common_Backbattle")
	};

	private State m_state;

	private BCR_TPS_MissionGoal m_missionGoal;

	private BCR_TPS_NextScene m_nextSceneId;

	private bool m_recommendation;

	private BCR_TPS_NextScene m_defaultNextSceneId;

	private BCR_TPS_NextScene m_recommendationNextSceneId;

	public void Setup(BCR_TPS_MissionGoal a_missionGoal, string a_missionGoalText, BCR_TPS_NextScene a_defaultNextSceneId, bool a_recommendation, BCR_List_Character a_character)
	{
		m_missionGoal = a_missionGoal;
		m_missionGoalLabel.text = a_missionGoalText;
		m_defaultNextSceneId = a_defaultNextSceneId;
		m_recommendation = a_recommendation;
		m_characterIcon.spriteName = a_character.icon;
		// Handlers are appended on each Setup call.
		m_recommendationButton.onClick.Add(new EventDelegate(OnRecommendationButtonClick));
		m_exitButton.onClick.Add(new EventDelegate(OnExitButtonClick));
	}

	private void OnRecommendationButtonClick()
	{
		m_state = State.End;
		m_nextSceneId = m_recommendationNextSceneId;
	}

	private void OnExitButtonClick()
	{
		m_state = State.End;
		m_nextSceneId = m_defaultNextSceneId;
	}

	public void Play(bool a_playerDead, BCR_TPS_DamageFactor a_playerDeadFactor)
	{
		// Resetting to None means GetNextSceneId returns None until a button is clicked.
		m_nextSceneId = BCR_TPS_NextScene.None;
		base.gameObject.SetActive(true);
		m_wipeAnimation.Play();
		m_wipeUVFrameAnimation.Play();
		m_gameOverAnimation.Play(m_gameOverInAnimClip.name);
		// The loop clip is queued to start after the intro clip.
		m_gameOverAnimation.PlayQueued(m_gameOverLoopAnimClip.name);
		BCR_TPS_Audio.Instance.Play("bd_gameover");
		m_recommendationButton.gameObject.SetActive(m_recommendation);
		m_recommendationNextSceneId = m_defaultNextSceneId;
		string a = string.Empty;
		string b = string.Empty;
		// The checks run in priority order. A grenade death wins even if the dead flag is false.
		// Any other loss while the player is alive recommends Loadout. A death in a Survival
		// mission recommends Armour. Everything else picks a random table entry.
		if (a_playerDeadFactor == BCR_TPS_DamageFactor.Grenade)
		{
			m_recommendationNextSceneId = BCR_TPS_NextScene.BattleSelect;
			a = "Tips_gameover_gr";
			b = "UI_Common_Backbattle";
		}
		else if (!a_playerDead)
		{
			m_recommendationNextSceneId = BCR_TPS_NextScene.Loadout;
			a = "Tips_gameover_lo";
			b = "UI_Common_BackLoadout";
		}
		else if (a_playerDead && m_missionGoal == BCR_TPS_MissionGoal.Survival)
		{
			m_recommendationNextSceneId = BCR_TPS_NextScene.Armour;
			a = "Tips_gameover_ar";
			b = "UI_Common_BackArmour";
		}
		else
		{
			// The integer overload of Random.Range excludes its upper bound, so the index falls in
			// 0–5.
			int num = Random.Range(0, RandomRecommendationInfoList.Length);
			m_recommendationNextSceneId = RandomRecommendationInfoList[num].nextScene;
			a = RandomRecommendationInfoList[num].tipsTextKey;
			b = RandomRecommendationInfoList[num].buttonTextKey;
		}
		// The tip is always shown, but the button text is looked up only when the recommendation
		// button is enabled.
		m_tipsLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Tutorial, a);
		if (m_recommendation)
		{
			string a2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, b);
			m_recommendationButton.Setup(a2);
		}
		// Playing is set last. Until Play runs, the state is Idle and Update keeps the object
		// hidden.
		m_state = State.Playing;
	}

	public bool IsEnd()
	{
		return m_state == State.End;
	}

	public BCR_TPS_NextScene GetNextSceneId()
	{
		return m_nextSceneId;
	}

	private void Awake()
	{
		// The wipe's frame animation advances on real delta time.
		m_wipeUVFrameAnimation.OverrideDeltaTimeFunc(BCR_TPS_Time.GetRealDeltaTime);
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Only Idle hides the screen; End leaves it visible for the caller to handle.
		if (m_state == State.Idle && base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
	}
}
