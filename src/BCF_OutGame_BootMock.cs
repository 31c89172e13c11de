/*
 * Mock boot scene: after the base start-up it moves straight to TOP2 with a fade, destroys this
 * scene, and reports itself initialized at once.
 */
using UnityEngine;
using OBMEREX;
using BCE.Character;
using OBMEREX.Audio;

/// <summary>
/// [OutGame] ブート(モック用)
/// </summary>
public class BCF_OutGame_BootMock : BCR_OutGame_Base
{
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.TOP2 , BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}
	
	public override bool IsInitialized()
	{
		// ここらでAll終わってどのシーンへのロードが可能であるかを保証
		return true;
	}
}
