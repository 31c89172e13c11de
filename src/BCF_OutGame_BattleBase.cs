/*
 * Declares the lifecycle each battle mode implements (Begin with the owning battle, load check,
 * per-frame Update, End, Back, tutorial flag) and shares one helper pair that shows or hides its
 * scene objects.
 */
using System.Collections.Generic;
using UnityEngine;
#region class BCF_OutGame_BattleBase

[System.Serializable]
// 通常戦闘と直接戦闘を行うクラスの基底
public abstract class BCF_OutGame_BattleBase 
{
	[SerializeField]
	List<GameObject> m_root;
	protected BCF_OutGame_Battle m_battle;

	public abstract void		Begin( BCF_OutGame_Battle _battle );
	public abstract bool		IsLoadComplete();
	public abstract void		Update();
	public abstract void		End();
	public abstract BCF_OutGame_Battle.BattleSceneType	GetSceneType();
	public abstract bool		Back();
	public abstract void 		Tutorial( bool _isTutorial );



	public void		Active()
	{
		foreach( GameObject go in m_root ) {
			go.SetActive( true );
		}
	}
	public void		Deactive()
	{
		foreach( GameObject go in m_root ) {
			go.SetActive( false );
		}
	}
}
#endregion
