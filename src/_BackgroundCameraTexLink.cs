/*
 * Every frame, in edit mode too, copies the link transform's local position and rotation onto my,
 * unless linkOff is set or either transform is missing.
 */
using UnityEngine;


//--------------------------------------------------------------
// 背景用のテクスチャカメラのトランスフォームをタゲの物とリンクさせる.
//--------------------------------------------------------------
[ExecuteInEditMode]
public class _BackgroundCameraTexLink : MonoBehaviour 
{
	public Transform		my ;		// 自分自身のトランスフォーム.
	public Transform		link ;		// リンク先のトランスフォーム.

	public bool				linkOff ;	// リンクオフフラグ.


	//------------------------------------
	void	Update()
	{
		if( linkOff ){		// リンク解除中.
			return ;
		}


		if( my == null || link == null ){
			return ;
		}

		// Only local values are copied, so the two transforms line up in world space only when
		// their parents do.
		my.localPosition = link.localPosition ;
		my.localRotation = link.localRotation ;
	}
}
