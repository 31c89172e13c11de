/*
 * A debug GUI whose "talk" button moves the singleton talk manager to its next page, or logs "end"
 * once the manager reports the last page.
 */
using UnityEngine;




public class BCR_TestScene_Talk : MonoBehaviour {
	
	public BCR_TestScene_Talk() {
	}



	public void OnGUI()
	{   
		if(GUILayout.Button("Initialize")) {
		}
		   
		if(GUILayout.Button("talk")) {
			bool IsEndPage;
			IsEndPage = OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.IsEndPage();
			if (IsEndPage == true) {
				Debug.Log("end");
			} else {
				OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.NextPage();
			}
		}	
	}

}
