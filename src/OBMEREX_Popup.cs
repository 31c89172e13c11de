using UnityEngine;


/// <summary>
/// OBMEREX ポップアップ 登録用インスタンス
/// </summary>
public class OBMEREX_Popup
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_prefab">Prefab.</param>
    public OBMEREX_Popup(GameObject _prefab)
    {
        prefab = _prefab;
        // Defaults to true, so a later Normal-mode popup replaces this one as soon as it is open
        // instead of waiting for it to close.
        forceClose = true;
    }

    /// <summary>
    /// 生成責務を持つプレハブ
    /// </summary>
    public GameObject prefab { get; private set; }
	
	/// <summary>
	/// コントローラ
	/// </summary>
	/// <value>The controller.</value>
    public OBMEREX_PopupController controller { get; set; }

	/// <summary>
	/// コントローラを取得する
	/// </summary>
    public T GetController<T>() where T : Component
    {
        // Null when the controller is not a T.
        return controller as T;
    }

	/// <summary>
	/// アニメーションが終了した際に呼ばれるデリゲート
	/// </summary>
    public delegate void OnAnimFinished(OBMEREX_Popup _popup, bool _close);
    public OnAnimFinished animFinished { get; set; }

	/// <summary>
	/// 連続生成されるPopUpに対して強制的に閉じさせる プロパティー
	/// </summary>
	/// <value><c>true</c> if force close; otherwise, <c>false</c>.</value>
    public bool forceClose { get; set; }

    /// <summary>
    /// 各Popupに設定されているコンポーネントを取得する
    /// </summary>
    public T GetComponent<T>() where T : Component
    {
        // Needs the controller, which is set only once the manager has created the popup and is
        // cleared again by Clear.
        return controller.GetComponent<T>();
    }

    /// <summary>
    /// Called after the controller is destroyed. With prefab now null, opening this instance again
    /// fails in CreatePopup.
    /// </summary>
    public void Clear()
    {
        prefab = null;
        animFinished = null;
        controller = null;
    }
}
