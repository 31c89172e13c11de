/*
 * Shows the result of a multi-draw gacha. It reads the armours in the last gacha reward from the
 * out-game database and keeps only those whose DB ID was not among the armours held before the
 * draw. It spawns one armour button per new armour under m_parent and records each in the local
 * save. The only OK button sets the play-gacha flag, closes the popup and runs the callback stored
 * in Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UserArmour = BCR.Network.Task.UserArmour;

public class BCR_Popup_GachaAllResult : BCR_PopupController
{
    [SerializeField]
    private Transform m_parent = null;

    [SerializeField]
    private GameObject  m_armourButton = null;

    private Action m_callback;

    public void Setup(Action _callback)
    {
        m_callback = _callback;

        string okText = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");

        // The two nulls fill the first two button slots, so OK is passed as the third entry.
        List<BCR_PopupButtonParam> buttonList = new List<BCR_PopupButtonParam>
        {
            null,null,
            new BCR_PopupButtonParam()
            {
                onClick = this.OnOpenGachaWindow,
                text    = okText,
            }
        };

        // ボタン作成
        SetupButton(buttonList);

        // リザルトから防具リスト作成
        List<UserArmour> armourList = BCF_OutGame_Database.Instance.GetGacha().GetParam().reward_result.armours;

        // Each reward entry is wrapped in BCR_UserData_Armour so it can be compared by DB ID with
        // the pre-draw list.
        List<BCR_UserData_Armour> nowArmour = new List<BCR_UserData_Armour>();
        for (int i = 0; i < armourList.Count; i++){
            BCR_UserData_Armour data = new BCR_UserData_Armour(armourList[i]);
            nowArmour.Add(data);
        }

        // ガチャを回す前の防具取得
        List<BCR_UserData_Armour> prevArmours = BCF_OutGame_Database.Instance.GetGacha().GetRunPrevArmours();

        // 事前取得から新規のみ取得
        List<BCR_UserData_Armour> gachaNewArmours = new List<BCR_UserData_Armour>();
        for (int i = 0; i < nowArmour.Count; i++) {
            // A linear search of the earlier list for each reward: with earlier DB IDs {10, 11}
            // and reward DB IDs {11, 12}, only 12 is kept.
            bool exists = prevArmours.Exists(c => c.GetDBID() == nowArmour[i].GetDBID());
            if (exists == false) {
                gachaNewArmours.Add(nowArmour[i]);
            }
        }

        // The index given to SetupEquip counts only new armours, so it runs from 0 to the new
        // count minus one.
        for (int i = 0; i < gachaNewArmours.Count; i++){
            // 生成
            GameObject equipment = (GameObject)Instantiate(m_armourButton);
            // The clone takes the parent's layer in every child before it is attached.
            OBMEREX_Utility_Function.SetLayerInChildren(equipment, m_parent.gameObject.layer);

            // 親となるオブジェクトの情報を記録
            equipment.transform.parent = m_parent;
            // Assigning transform.parent keeps the world transform, so the local position and
            // scale are reset afterwards to sit at the parent's origin at unit scale.
            equipment.transform.localPosition = Vector3.zero;
            equipment.transform.localScale = Vector3.one;

            // 値を設定
            equipment.GetComponent<BCR_UIPanelArmourButton>().SetupEquip(i, gachaNewArmours[i], true);

            // Records the armour's ID from GetID, not the DB ID used for the new-armour check.
            BCR_LocalSaveManager.Instance.AddArmourGacha(gachaNewArmours[i].GetID());
        }
    }

    private void OnOpenGachaWindow()
    {
        BCF_OutGame_Database.Instance.GetGacha().SetPlayGachaFlg(true);
        BCR_PopupManager.Instance.Close();

        if (m_callback != null) m_callback();
    }

    /// <summary>
    /// Polls once per frame until the popup manager reports no close animation. Then it turns the
    /// status bar back on and loads the gacha scene with a cached out-game scene.
    /// </summary>
    private IEnumerator WaitClosePopup()
    {
        // ポップアップ閉じるまで待つ
        while (BCR_PopupManager.Instance.IsCloseAnimation())
        {
            Debug.Log("閉じるの待機");
            yield return new WaitForEndOfFrame();
        }

        BCF_OutGame_StatusBar.Enable();

        // 完全に閉じきった状態でガチャ画面へ飛ぶ
        BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    /// <summary>
    /// Clears the stored gacha data before closing and fading to TOP2, so the next screen does not
    /// see this result.
    /// </summary>
    private void OnCloseGachaWindow()
    {
        // データ削除
        BCF_OutGame_Database.Instance.ClearGacha();

        BCR_PopupManager.Instance.Close();

        BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }
}
