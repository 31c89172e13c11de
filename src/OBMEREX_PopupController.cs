using UnityEngine;
using System;

/// <summary>
/// OBMEREX ポップアップ生成用 コントローラクラス。
/// 生成したいポップアップにこのクラスをAttachして下さい。
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UnityEngine.Animation))]
public class OBMEREX_PopupController : MonoBehaviour
{
	/// <summary>
	/// OBMEREX ポップアップアニメーション用 クラス
	/// </summary>
    [Serializable]
    public class PopupAnim
    {
		/// <summary>
		/// アニメーションクリップ
		/// </summary>
        public AnimationClip anim;

		/// <summary>
		/// 逆再生を行うかどうか
		/// </summary>
        public bool reverse;
    }
	
	/// <summary>
	/// OBMEREX ポップアップのボタン情報用 クラス
	/// </summary>
    [Serializable]
    public class PopupButton
    {
		/// <summary>
		/// プレハブの生成タイプ
		/// </summary>
        public enum PrefabType
        {
			// リソースとして登録されているプレハブを Instantiate で生成
            Prefab,

			// シーンに登録されているプレハブをそのまま使用。
			// 主にハードコード・Debug用
            PrefabInstance,
        }

		/// <summary>
		/// ボタンの生成方法
		/// </summary>
        public PrefabType type;

		/// <summary>
		/// ボタンのリソースを参照
		/// </summary>
        public GameObject button;
		
		/// <summary>
		/// ボタンの親
		/// </summary>
        public Transform root;
		
		/// <summary>
		/// 生成されたボタンのインスタンス用変数（Hide）
		/// </summary>
        [HideInInspector]
        public UIButton buttonInstance;
	
	}

    /// <summary>
    /// OBMEREX ポップアップルーチン
    /// </summary>
    [SerializeField]
    [Header("OBMEREX")]
    protected int m_id = -1;

	/// <summary>
	/// ポップアップのボタン情報
	/// </summary>
	[SerializeField]
    protected OBMEREX_PopupController.PopupButton[] m_buttons;

    /// <summary>
    /// 開くアニメーション用の情報
    /// </summary>
	[SerializeField]
    protected PopupAnim m_openAnim;

    /// <summary>
    /// 閉じるアニメーション用の情報
    /// </summary>
	[SerializeField]
    protected PopupAnim m_closeAnim;

    /// <summary>
    /// コントローラに設定されているボタンの数
    /// </summary>
    /// <value>The count button.</value>
    public int CountButton
    {
        // Returns 0 when no buttons are assigned, so callers can guard indexing without a null
        // check of their own.
        get { return (m_buttons == null) ? 0 : m_buttons.Length; }
    }

	/// <summary>
	/// インデックスにより指定されたボタンを取得する
	/// </summary>
	/// <param name="index">Index.</param>
    public OBMEREX_PopupController.PopupButton this[int index]
    {
        // No clamping here, unlike AddCallBack: an index outside 0..CountButton-1 throws.
        get { return m_buttons[index]; }
    }
	
	/// <summary>
	/// ポップアップ生成用のIDを返す。
	/// このIDを用いて複数生成と削除を行う。
	/// </summary>
	/// <returns>The identifier.</returns>
    public int GetId()
    {
        return m_id;
    }

	/// <summary>
	/// コントローラ用のコライダーを返す
	/// </summary>
    protected BoxCollider m_collider;
    /// <summary>
    /// Looks up the collider on the first call and reuses it after that.
    /// </summary>
    public BoxCollider GetCollider()
    {
        if (m_collider == null)
        {
            m_collider = GetComponent<BoxCollider>();
        }
        return m_collider;
    }

	/// <summary>
	/// 中間位置から指定フレーズ分に再生する。
	/// </summary>
	/// <param name="_openPosition">Open position.</param>
    public virtual Animation PlayOpenAnimation(Vector3 _openPosition)
    {
        // The current depth is kept so the tween ends at world (0, 0, z) with the popup's own z.
        float buf_z = transform.position.z;
        transform.position = _openPosition;

        // The tween runs for the clip's length so the move and the clip end together;
        // IsPlayAnimation waits on both.
        m_centerAnim = TweenPosition.Begin(gameObject, m_openAnim.anim.length, new Vector3(0, 0, buf_z), true);
        UnityEngine.Animation ani = GetComponent<UnityEngine.Animation>();
        ani.clip = m_openAnim.anim;
        ani.Play(ani.clip.name, m_openAnim.reverse);

        return ani;
    }
	
	/// <summary>
	/// 指定フレーズ分から中間位置に再生する。
	/// </summary>
	/// <param name="_openPosition">Open position.</param>
    public virtual Animation PlayCloseAnimation(Vector3 _openPosition)
    {
        // Closing runs the open path backwards: it starts at the centre at the current z and
        // tweens out to _openPosition.
        transform.position = new Vector3(0, 0, transform.position.z);
        m_centerAnim = TweenPosition.Begin(gameObject, m_closeAnim.anim.length, _openPosition, true);
        UnityEngine.Animation ani = GetComponent<UnityEngine.Animation>();
        ani.clip = m_closeAnim.anim;
        ani.Play(ani.clip.name, m_closeAnim.reverse);

        // Close Callback
        if (onCloseWindow != null)
        {
            // onCloseWindow fires when the close animation starts, not when it ends.
            onCloseWindow();
        }

        return ani;
    }
	
	/// <summary>
	/// アニメーション再生中かどうかの判定を返す
	/// </summary>
	/// <returns><c>true</c>, if animation was played, <c>false</c> otherwise.</returns>
    public virtual bool IsPlayAnimation()
    {
        UnityEngine.Animation ani = GetComponent<UnityEngine.Animation>();
        if (m_centerAnim == null)
        {
            // Before the first open or close there is no tween, so only the clip is checked.
            return ani.isPlaying;
        }
        // The popup counts as busy while the position tween is still enabled or the clip is still
        // playing.
        return m_centerAnim.enabled || ani.isPlaying;
    }

	/// <summary>
	/// 指定ボタンに割り振られたインデックスにデリゲートを振り分ける
	/// </summary>
	/// <param name="_callback">Callback.</param>
	/// <param name="_index">Index.</param>
    public virtual void AddCallBack(Action _callback, int _index)
    {
        if (_callback == null)
        {
            return;
        }

        if (CountButton <= 0)
        {
            return;
        }

        // An out-of-range index goes to the nearest button instead of being ignored; for example,
        // index 5 with 3 buttons goes to button 2.
        int index = Mathf.Clamp(_index, 0, m_buttons.Length - 1);
		EventDelegate.Callback deligate = new EventDelegate.Callback(_callback);
		EventDelegate callback = new EventDelegate(deligate);
        // PrefabInstance buttons are looked up here when needed. Prefab buttons get an instance
        // only after the manager instantiates them, and until then the callback is dropped.
        if (m_buttons[index].buttonInstance == null &&
		    m_buttons[index].type == PopupButton.PrefabType.PrefabInstance)
        {
            m_buttons[index].buttonInstance = m_buttons[index].button.GetComponent<UIButton>();
        }

        UIButton btn = m_buttons[index].buttonInstance;
        if (btn != null)
        {
            // Each call appends a new delegate, so adding the same callback twice runs it twice
            // per click.
            btn.onClick.Add(callback);
        }
    }
	
	/// <summary>
	/// ボタンの名前を使用し、指定ボタンにデリゲートを割り振る
	/// </summary>
	/// <param name="_callback">Callback.</param>
	/// <param name="_buttonName">Button name.</param>
    public virtual void AddCallBack(Action _callback, string _buttonName)
    {
        if (_callback == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(_buttonName))
        {
            return;
        }

        if (CountButton <= 0)
        {
            return;
        }

        // The name compared is that of the referenced button object. For Prefab buttons this is
        // the prefab's name, not the name of the instantiated copy.
        var tmp = System.Linq.Enumerable.FirstOrDefault<OBMEREX_PopupController.PopupButton>(m_buttons, (OBMEREX_PopupController.PopupButton c) => { return c.button.gameObject.name == _buttonName; });
        UIButton button = (tmp == null) ? null : tmp.buttonInstance;

        // There is no lookup here as in the index overload, so a button not yet instantiated drops
        // the callback.
        if (button == null)
        {
            return;
        }

		EventDelegate.Callback deligate = new EventDelegate.Callback(_callback);
		EventDelegate callback = new EventDelegate(deligate);
        button.onClick.Add(callback);
    }

    public virtual void Destroy()
    {
        GameObject.Destroy(gameObject);
    }

    protected TweenPosition m_centerAnim;

    // Use this for initialization
    void Start()
    {
        var ani = GetComponent<UnityEngine.Animation>();
        if (ani != null)
        {
            // Stops the clip from playing by itself on enable; it should only run when the manager
            // calls PlayOpenAnimation.
            ani.playAutomatically = false;
        }
		else
		{
			Debug.LogWarning("no animation");
		}
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
    }
	
	/// <summary>
	/// Closeイベント 
	/// </summary>
    public delegate void OnClose();
    public OnClose onCloseWindow;


    /// <summary>
    /// Returns the component of type T on this object. This can be another controller, or null.
    /// </summary>
    public T GetController<T>() where T : OBMEREX_PopupController
    {
        return GetComponent<T>();
    }

	/// <summary>
	/// ブロッキングするかどうかのフラグ
	/// </summary>
	/// <param name="_enabled">If set to <c>true</c> enabled.</param>
    public void SetEnableCollider(bool _enabled)
    {
        // Covers this object's own collider and those on active children; colliders on inactive
        // children are not changed.
        BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider collider in colliders)
        {
            collider.enabled = _enabled;
        }
    }
}
