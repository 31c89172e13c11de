/*
 * Tracks animation clips added to Animation components during a cutscene so they can be removed
 * when it ends. AddRemoveAnimList records entries. Delete removes each clip still present on its
 * Animation, while Clear only empties the list, so Delete must run before Clear.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[RequireComponent( typeof( CinemaDirector.Cutscene ) )]
public class BCR_CutScene_Data : MonoBehaviour {

	/// <summary>
	/// カットシーン終了時に取り外すアニメーションクリップの情報.
	/// </summary>
	[System.Serializable]
	public class RemoveAnim {
		public Animation       m_anim;     //iTweenを使用したアニメーションがなる対象.
		public AnimationClip   m_animClip; //用意したiTweenを使用したアニメーションクリップ.

		//コンストラクタ.
		public RemoveAnim ( Animation anim, AnimationClip anim_clip ) {
			m_anim = anim;
			m_animClip = anim_clip;
		}
	}
	private List<RemoveAnim>  m_removeAnimList = new List<RemoveAnim> ();
	//============================
	public void Clear () {
		ClearRemoveAnimList ();
	}

	public void Delete () {
		DeleteRemoveAnimList ();
	}

	//iTweenを使用したアニメーションの追加.
	public void AddRemoveAnimList ( RemoveAnim data ) {
		if ( m_removeAnimList != null && data != null ) {
			m_removeAnimList.Add( data );
		}
	}

	private void ClearRemoveAnimList () {
		if ( m_removeAnimList != null ) {
			m_removeAnimList.Clear();
		}
	}

	private void DeleteRemoveAnimList () {
		if ( m_removeAnimList != null ) {
			for ( int i = 0; i < m_removeAnimList.Count; i ++ ) {
				RemoveAnim data = m_removeAnimList[ i ];
				if ( data == null ) {
					continue;
				}
				if ( data.m_anim == null || data.m_animClip == null ) {
					continue;
				}
				// The clip is looked up by name first, so a clip that is already gone is not
				// removed again.
				if ( data.m_anim.GetClip( data.m_animClip.name ) != null ) {
					data.m_anim.RemoveClip( data.m_animClip );
				}
			}
		}
	}
	//============================
}
