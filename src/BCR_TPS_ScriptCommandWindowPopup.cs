/*
 * Script command that shows a popup window built from a BCR_TPS_UIPopupWindowContents component
 * and waits until it closes. OnStart resolves the title and button text through the message
 * manager from the component's sheet and key pairs, instantiates a copy of the component's game
 * object and passes all three to the manager's PopupWindow; OnUpdate returns the manager's
 * IsCloseWindow on each update, and IsAsyncCommand returns false.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：ウィンドウのポップアップ
/// </summary>
public class BCR_TPS_ScriptCommandWindowPopup : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        Max
    }
    enum ArgsObject {
        /// <summary>
        /// Contents is object slot 0, the only parameter.
        /// </summary>
        Contents,
        Max
    }
    enum ArgsString {
        Max
    }
    // Properties.
    public BCR_TPS_UIPopupWindowContents contents {
        set { m_parameter.argsObject[(int)ArgsObject.Contents] = value; }
        get { return m_parameter.argsObject[(int)ArgsObject.Contents] as BCR_TPS_UIPopupWindowContents; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandWindowPopup(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        BCR_TPS_UIPopupWindowContents contents = this.contents;
        // Without contents an error is logged and no window is opened.
        if (contents == null) {
            Debug.LogError("not found BCR_TPS_UIPopupWindowContents Component.");
            return;
        }

        // Title and button text are looked up by sheet and key through the message manager.
        string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(contents.m_titleSheet, contents.m_titleKey);
        string button = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(contents.m_buttonSheet, contents.m_buttonKey);
        // A copy is instantiated, so the window gets its own object and the one referenced by the
        // parameter is not handed over.
        GameObject go = Object.Instantiate(contents.gameObject) as GameObject;

        BCR_TPS_Manager.Instance.PopupWindow(title, button, null, go);
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // Ends only once the manager reports the window closed, polled on every update.
        return BCR_TPS_Manager.Instance.IsCloseWindow();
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
