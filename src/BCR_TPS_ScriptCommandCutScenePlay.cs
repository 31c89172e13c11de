/*
 * Script command that plays a cut scene by id, wrapped in a screen fade. OnStart prepares cut
 * scene mode and starts a fade out; OnUpdate then walks the Step enum: once the fade ends it
 * starts cut scene mode and plays the cut, once the cut ends it leaves the mode, restarts the
 * stage BGM and fades in, and once that fade ends it reaches End. IsAsyncCommand returns false,
 * and the command reports completion only at Step.End.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：カットシーン
/// </summary>
public class BCR_TPS_ScriptCommandCutScenePlay : BCR_TPS_ScriptCommand
{
    /// <summary>
    ///  ステップ
    /// </summary>
    private enum Step {
        /// <summary>
        /// Steps advance strictly in declaration order, and only OnStart moves Init to FadeOut.
        /// </summary>
        Init,
        FadeOut,
        CutScene,
        FadeIn,
        End,
    }
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// CutSceneId is int slot 0 and is handed to LDCutPlay once the fade out has finished.
        /// </summary>
        CutSceneId,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        Max
    }
    // valiables.
    Step m_step;
    // Properties.
    public int cutSceneId {
        set { m_parameter.argsInt[(int)ArgsInt.CutSceneId] = value; }
        get { return m_parameter.argsInt[(int)ArgsInt.CutSceneId]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandCutScenePlay(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
        m_step = Step.Init;
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        // マネージャが存在しない
        BCR_TPS_Manager tpsManager = BCR_TPS_Manager.Instance;
        // Without a manager or cut scene manager OnStart returns before any fade, and the matching
        // checks in OnUpdate then end the command.
        if (tpsManager == null){
            return;
        }
        BCR_CutScene_Manager cutman = tpsManager.GetCutScene();
        if (cutman == null) {
            return;
        }

        // Cut scene mode is only prepared here; it is started later, once the screen is fully
        // faded.
        tpsManager.PrepareCutSceneMode();

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();

        m_step = Step.FadeOut;
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // マネージャが存在しない
        BCR_TPS_Manager tpsManager = BCR_TPS_Manager.Instance;
        if (tpsManager == null){
            return true; 
        }
        BCR_CutScene_Manager cutman = tpsManager.GetCutScene();
        if (cutman == null) {
            return true;
        }

        switch (m_step) {
        case Step.FadeOut:
            // Fade completion is polled each update, so the cut never begins while the screen is
            // still visible.
            if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
                m_step = Step.CutScene;
                tpsManager.StartCutSceneMode(true);
                cutman.LDCutPlay(cutSceneId);
            }
            break;
        case Step.CutScene:
            if (cutman.LDIsEndCut()) {
                m_step = Step.FadeIn;
                tpsManager.EndCutSceneMode();
                // The BGM name is read again from the manager and replayed after the cut, before
                // the fade in begins.
                BCR_TPS_Audio.Instance.PlayBGM(BCR_TPS_Manager.Instance.GetBGMName());
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();
            }
            break;
        case Step.FadeIn:
            if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade()) {
                m_step = Step.End;
            }
            break;
        }

        // Each step returns false until its condition holds; at best FadeOut, CutScene and FadeIn
        // each advance on one update, so End is reached after three OnUpdate calls.
        return m_step == Step.End;
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        return false; // 同期
    }
    /// <summary>
    ///  パラメーター数：整数
    /// </summary>
    protected override int GetIntParamNum()
    {
        return (int)ArgsInt.Max;
    }
    /// <summary>
    ///  パラメーター数：実数
    /// </summary>
    protected override int GetFloatParamNum()
    {
        return (int)ArgsFloat.Max;
    }
    /// <summary>
    ///  パラメーター数：文字列
    /// </summary>
    protected override int GetStringParamNum()
    {
        return (int)ArgsString.Max;
    }
    /// <summary>
    ///  パラメーター数：オブジェクト
    /// </summary>
    protected override int GetObjectParamNum()
    {
        return (int)ArgsObject.Max;
    }
}
