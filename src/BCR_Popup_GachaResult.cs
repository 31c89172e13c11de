/*
 * Shows the result of a single gacha draw. It builds level-1 armour data from the given ID, turns
 * on the effect for its rank, requests its icon, fills the equipment panel and plays a sound. The
 * second button clears gacha data, closes all popups and loads the armour scene. The third button
 * runs the callback, or closes the popup if there is none. Update lets one mouse release per Setup
 * jump the new-armour animations to their end. The static fields keep the return scene across
 * instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UserArmour = BCR.Network.Task.UserArmour;

public class BCR_Popup_GachaResult : BCR_PopupController
{
    [System.Serializable]
    private class CardEffect
    {
        public GameObject rank3;
        public GameObject rank4;
        public GameObject rank5;
    }

    private const string NEW_ARMOUR_OBJECT = "BCF_NEWARMOURPlay_anim";
    private const string NEW_ARMOUR = "BCF_EFF_NEWARMOUR_anim";

    //シーン確認用
    private static BCR_SceneManager.SCENE_ID s_sceneId = BCR_SceneManager.SCENE_ID.NONE;
    /// <summary>
    /// Set from outside through SetGoTop; nothing in this class clears it, so it holds until set
    /// again.
    /// </summary>
    private static bool s_goTop = false;

    [SerializeField]
    private CardEffect              m_effect = null;

    //表示するメッセージ
    [SerializeField]
    private GameObject              m_bodyLabel = null;

    [SerializeField]
    private GameObject              m_NewIcon = null;//未使用

    [SerializeField]
    private BCR_UIRequestImage      m_Image = null;

    [SerializeField]
    private BCR_UIEquipmentInfo     m_eqInfo = null;

    [SerializeField]
    private GameObject              m_GachaResultAllPrefab = null;

    [SerializeField]
    private GameObject              m_rewardPrefab = null;

    //ガチャを回した時のアニメーション
    [SerializeField]
    private Animation               m_animeWindow = null;

    [SerializeField]
    private GameObject              m_newObject = null;

    [SerializeField]
    private Animation               m_newAnime = null;

    private Action                  m_callback;

    private int                     m_newID;

    private int                     m_newCnt;

    private bool                    m_isSkip = true;

    public static void SetGoTop(bool in_goTop)
    {
        s_goTop = in_goTop;
    }

    public void Setup(string in_body, int _armourID, Action _callback)
    {
        // Re-arms the skip so each Setup allows one skip in Update.
        m_isSkip = true;

        m_callback = _callback;

        SettingResult(in_body, _armourID);
    }

    /// <summary>
    /// 結果を表示
    /// </summary>
    private void SettingResult(string body, int _armourID)
    {
        // シーン格納
        if ( BCR_SceneManager.Instance.GetPreSceneId() != BCR_SceneManager.SCENE_ID.GACHA_STAGE )  s_sceneId = BCR_SceneManager.Instance.GetPreSceneId();

        // トップ画面に戻るを踏んだとき
        if (s_goTop) {
            // The previous scene is stored unless it is GACHA_STAGE, so coming back through the
            // stage keeps the earlier scene. A pending go-to-top request then overrides it with
            // TOP.
            s_sceneId = BCR_SceneManager.SCENE_ID.TOP;
        }

        // ボタンの文字列を用意する
        string armourText = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5005_Button2");
        string okText = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");

        // ボタン作成
        List<BCR_PopupButtonParam> buttonList = new List<BCR_PopupButtonParam>
        {
            null,
            new BCR_PopupButtonParam()
            {
                onClick = OnMoveArmour,
                text = armourText
            },
            new BCR_PopupButtonParam()
            {
                onClick = OnOpenGachaWindow,
                text = okText
            },
        };

        SetupButton(buttonList);

        // Only id and level 1 are set; rank and icon data are taken from the ID through
        // BCR_UserData_Armour.
        UserArmour param = new UserArmour()
        {
            id = _armourID,
            lv = 1,
        };

        BCR_UserData_Armour data = new BCR_UserData_Armour(param);

        // エフェクト設定
        SetEffect(data.GetRank());

        m_Image.Request(data.GetParam().icon_atlas, data.GetParam().icon);
        m_eqInfo.SetSelectPanelInfoArmour(data, BCR_UserData.Instance.Character().GetID());

        OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_get03");
    }

    private void OnOpenGachaWindow()
    {
        // When a callback exists, it replaces the close, so the caller decides whether and how the
        // popup closes.
        if (m_callback != null) {
            m_callback();
        }
        else {
            BCR_PopupManager.Instance.Close();
        }
    }

    private void OnMoveArmour()
    {
        // データ削除
        BCF_OutGame_Database.Instance.ClearGacha();

        BCR_PopupManager.Instance.CloseAll();

        BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.ARMOUR, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    private void OnCloseGachaWindow()
    {
        // データ削除
        BCF_OutGame_Database.Instance.ClearGacha();

        // Returns to the scene held in s_sceneId, fading and destroying the out-game cache.
        BCR_PopupManager.Instance.Close();

        BCR_SceneManager.Instance.LoadLevel(s_sceneId, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    private void AutoSellOk()
    {
        BCR_PopupManager.Instance.Close();
    }

    private void SetEffect(int _rank)
    {
        // Ranks 3 to 5 turn on their own object and leave the other two as they are; only other
        // ranks turn all three off.
        if (_rank == 3) {
            m_effect.rank3.SetActive(true);
        }
        else if (_rank == 4) {
            m_effect.rank4.SetActive(true);
        }
        else if (_rank == 5) {
            m_effect.rank5.SetActive(true);
        }
        else {
            m_effect.rank3.SetActive(false);
            m_effect.rank4.SetActive(false);
            m_effect.rank5.SetActive(false);
        }
    }

    void Update()
    {
        // After one skip, the flag stays false until the next Setup, so later clicks do nothing.
        if ( !m_isSkip ) return;

        if ( m_newAnime.IsPlaying( NEW_ARMOUR ) && Input.GetMouseButtonUp( 0 ) )
        {
            // Setting time to the clip length places both animations on their last frame. Example:
            // for a 2.5 s clip, time becomes 2.5.
            m_newAnime[NEW_ARMOUR].time = m_newAnime[NEW_ARMOUR].clip.length;
            m_animeWindow[NEW_ARMOUR_OBJECT].time = m_animeWindow[NEW_ARMOUR_OBJECT].clip.length;

            OBMEREX.Audio.OBMEREX_AudioManager.Stop( "sys_get03" );

            m_isSkip = false;
        }
    }
}
