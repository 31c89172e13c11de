/*
 * Acts as the single out-game hub that UI scenes call to reach the 3D character view, the 3D
 * (carousel) menu, loaded assets and reusable GameObjects. The character controller and the 3D
 * menu controller register themselves through NotifyCharacter and NotifyThreeDMenu. Nearly every
 * public method forwards to them and does nothing when one is missing. CharacterSceneChange
 * chooses per scene whether the character is built, placed, shown, hidden or destroyed. The 3D
 * menu's center, move and build-complete events drive the character rebuilds and menu alpha
 * changes. Asset loads are cached by id with callback fan-out, and a GameObject pool serves
 * Instantiate by component type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BCR.Network.Task;

/// <summary>
/// = = = = = = = = = = = = = = = = = = = = 
/// アウトゲームマネジャー
///   = = = = = = = = = = = = = = = = = = = 
/// </summary>
public class BCR_OutGameManager : OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>
{
    public static class TICKET { public const int SINGLE = 2; public const int MULTI = 3; }    // チケット種別 (OpenWindow3013)
    public const int UpdateIntervalCount = 10;    // 更新OPを分散させるため、何カウント毎に1回更新するかを設定します
    
    /// <summary>
    /// Parent transform that Pool re-parents parked objects under; it is assigned in the inspector
    /// and is null otherwise.
    /// </summary>
    [SerializeField]
    private Transform m_poolTransform = null;
    
    private BCR_OutGame_CharacterController m_characterController = null;        // キャラクターコントローラー
    private Color m_characterColor;                                              // プレイヤーに指定した色    
    private BCR_UIThreeDMenuController m_threeDMenuController = null;            // 立体メニューコントローラー
    /// <summary>
    /// Id of the Character-type menu item last seen at the 3D menu center, set in OnCenterMenu. It
    /// stays -1 until that happens and keys both the menu alpha choice and the database equipment
    /// lookup in BuildCharacter.
    /// </summary>
    private int m_centerCharacterId = -1;                                        // 立体メニューの中心に配置されたキャラクターのID
    /// <summary>
    /// Load requests keyed by asset id. An entry is added only when the asset manager returned a
    /// non-null request, so every stored entry has a request object for UnloadAssets to release.
    /// </summary>
    private Dictionary<string, AssetRequest> m_requestAssets = new Dictionary<string, AssetRequest>();  // アセットのロードリクエスト

    /// <summary>
    /// Objects parked by Pool, in insertion order; Instantiate takes the first one carrying the
    /// wanted component. The list may hold null entries, which are skipped but not removed.
    /// </summary>
    private List<GameObject> m_pools = new List<GameObject>();                    // オブジェクトプール
    
    /// <summary>
    /// キャラクターコントローラーを取得します
    /// </summary>
    public BCR_OutGame_CharacterController GetCharacterController()
    {
        return m_characterController;
    }

    /// <summary>
    /// 中心に配置されたキャラクターを取得します
    /// </summary>
    public BCR_OutGame_Character GetCharacter()
    {
        // Returns null rather than failing when no controller has registered yet.
        if(m_characterController == null)
        {
            return null;
        }
        
        return m_characterController.GetCharacter();
    }

    /// <summary>
    /// キャラクターコントローラーを通知しました
    /// </summary>
    public void NotifyCharacter( BCR_OutGame_CharacterController _controller )
    {
        // Passing null here only drops the reference; the handler set earlier on a previous
        // controller is not detached.
        m_characterController = _controller;
        
        if( m_characterController != null )
        {
            // Plain assignment replaces any handler the controller already had, so this manager is
            // the only listener for build completion.
            m_characterController.onCompleteCreate = OnCompleteBuildCharacter;
        }
    }
    
    /// <summary>
    /// 立体メニューコントローラーを通知しました
    /// </summary>
    public void NotifyThreeDMenu( BCR_UIThreeDMenuController _controller )
    {
        m_threeDMenuController = _controller;
    }
    
    /// <summary>
    /// 全てのキャラクターが生成されているかをチェックします
    /// </summary>
    public bool IsBuildedCharacters()
    {
        if(m_characterController == null)
        {
            return false;
        }
        
        return m_characterController.IsBuildedCharacters();
    }
    
    /// <summary>
    /// 生成されているかをチェックします
    /// </summary>
    public bool IsBuilded( int _characterId )
    {
        if(m_characterController == null)
        {
            return false;
        }
        
        return m_characterController.IsBuilded( _characterId );
    }
    
    /// <summary>
    /// 生成中かをチェックします
    /// </summary>
    public bool IsBuild( int _characterId )
    {
        if(m_characterController == null)
        {
            return false;
        }
        
        return m_characterController.IsBuild( _characterId );
    }
    
    /// <summary>
    /// 立体メニューを取得します
    /// </summary>
    public BCR_UIThreeDMenuController GetThreeDMenu()
    {
        return m_threeDMenuController;
    }
    
    /// <summary>
    /// ユーザー(プレイヤー)が指定した色を取得します
    /// </summary>
    public Color GetCharacterColor()
    {
        return m_characterColor;
    }
    
    /// <summary>
    /// ユーザー(プレイヤー)が指定したキャラクターの色を設定します
    /// </summary>
    public void SetCharacterColor( int _charaId )
    {
        BCR_UserData_Character character = null;
        // A positive id loads that character's record from a fresh UserCharacter task. Zero or a
        // negative id passes null, which the overload below turns into character 1 (for example,
        // _charaId = 0 gives the color of character 1).
        if( _charaId > 0 )
        {
            character = new BCR_UserData_Character( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance);
            UserCharacter task = new UserCharacter();
            task.id = _charaId;
            character.Receive( task );
        }
        
        SetCharacterColor( character );
    }
    
    /// <summary>
    /// ユーザー(プレイヤー)が指定したキャラクターの色を設定します
    /// </summary>
    public void SetCharacterColor( BCR_UserData_Character _character )
    {
        // A missing record, or one whose id is 0, falls back to character 1. In the id-0 case the
        // caller's own object is filled in place by Receive.
        if( _character == null )
        {
            _character = new BCR_UserData_Character( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance );
            UserCharacter task = new UserCharacter();
            task.id = 1;
            _character.Receive( task );
        }
        else if( _character.GetID() == 0 )
        {
            UserCharacter task = new UserCharacter();
            task.id = 1;
            _character.Receive( task );
        }
        
        // Cached for GetCharacterColor; the background then gets the whole character record, not
        // just this color.
        m_characterColor = _character.GetColor();
        
        // 背景に反映    
        BCR_OutGameBackground background = OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetBackground();
        if( background != null )
        {
            background.SetCharacterColor( _character );
        }
    }
    
    /// <summary>
    /// アウトゲームマネージャーの初期化を行います。
    /// タイミングGameObjectの生成直後が好ましい
    /// </summary>
    protected override void Initialize()
    {        
        // Set before base.Initialize so GetCharacterColor returns white until a SetCharacterColor
        // call.
        m_characterColor = Color.white;
        base.Initialize();
        
        // データベース初期化
        BCF_OutGame_Database.Initialize();
    }

    /// <summary>
    /// デバッグ用
    /// </summary>
    protected override void OnDebugGUI()
    {
        base.OnDebugGUI();
    }
    
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
	}
	
	/// <summary>
	/// オブジェクトプールを破棄します
	/// </summary>
	public void DestroyPool(){
        // Releases the character controller's pool, then the 3D menu's pool, then this manager's
        // own GameObject pool.
        DestroyPoolCharacter();
        DestroyPoolThreeDMenu();
        DestroyPoolOutGame();
    }
    
	/// <summary>
	/// アウトゲーム用の環境光を設定します
	/// </summary>
	public void SetOutGameAmbientLight()
	{
        RenderSettings.ambientLight = Color.white;
	}
	
	/// <summary>
	/// キャラクターを破壊します
	/// </summary>
	public void DestoryCharacter()
	{
        if( m_characterController != null)
        {
            m_characterController.DestoryCharacter();
        }
	}

	/// <summary>
	/// キャラクターを非表示にします
	/// </summary>
	public void DeactiveCharacter()
	{
        if( m_characterController != null)
        {
            m_characterController.DeactiveCharacter();
        }
	}
    
	/// <summary>
	/// キャラクターテクスチャのTweenAlphaを再生します
	/// </summary>
	public void PlayTweenAlphaCharaTex()
	{
        if( m_characterController != null)
        {
            m_characterController.PlayTweenAlphaCharaTex();
        }
    }

	/// <summary>
	/// キャラクターテクスチャのTweenAlphaを逆再生します
	/// </summary>
	public void PlayTweenAlphaReverseCharaTex()
	{
        if( m_characterController != null)
        {
            m_characterController.PlayTweenAlphaReverseCharaTex();
        }
    }

    /// <summary>
	/// キャラクターテクスチャのTweenAlphaが再生中かを取得します
	/// </summary>
	public bool IsPlayingTweenAlphaCharaTex()
	{
        if( m_characterController != null)
        {
            return m_characterController.IsPlayTweenAlphaCharaTex();
        }
        
        return false;
    }

	/// <summary>
	/// キャラクターの座標を設定したり生成したりします
	/// キャラクター生成はまだ行われていない場合生成を行い、座標管理を行います
	/// </summary>
	/// <param name='_type'>調整する座標タイプ</param>
	/// <param name='_build'>キャラクターを生成するかどうか</param>
	/// <param name='_isImmediately'>座標設定を即座に行うかどうか</param>
	public bool SetupCharacter( BCR_OutGame_CharacterController.TransformType _type, bool _build, bool _active, bool _isImmediately = false)
	{
        if( _build )
        {
            //アウトゲーム用の照明に再設定する
            SetOutGameAmbientLight();

            // A user with no character id (zero or below) falls back to the first entry of the
            // parameter character list, which must then be non-empty.
            int userCharacterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
            if( userCharacterId <= 0 )
            {
                userCharacterId = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacterList()[0].id;
            }
            // A null database makes BuildCharacter use the user's currently equipped armour
            // instead of the character-change selection.
            BuildCharacter( userCharacterId, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId(), null );
        }
        
        // Returns false when a controller was found and positioned, and returns true only when no
        // controller is registered; a build request alone does not change this.
        if( m_characterController != null)
        {
            m_characterController.SetTransform( _type, _isImmediately );
            
            if( _active ){
                m_characterController.ActiveCharacter();
            }
            else{
                m_characterController.DeactiveCharacter();
            }
            
            return false;
        }
        return true;
	}

    /// <summary>
    /// キャラクターを生成します
    /// </summary>
	private void BuildCharacter( int _characterId, int _userId, BCF_OutGame_Database.CharacterChange _db  )
    {
        // Without a registered controller nothing is built at all.
        if( m_characterController != null)
        {
            if( _db == null )
            {
                BCR_UserData_Character characters = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.instance.Character();
                BCR_UserData_ArmourList armours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour();
                List<BCR_UserData_Armour> lArmours = characters.GetEquipArmours();
                
                // Each of the three armour slots defaults to 1 when fewer armours are equipped.
                // For example, two equipped armours fill tmp0 and tmp1 from the armour list, and
                // tmp2 stays 1.
                int tmp0 = 1;
                int tmp1 = 1;
                int tmp2 = 1;
                
                if( lArmours.Count >= 1 )
                {
                    tmp0 = armours.GetArmour( characters.GetEquipArmours()[0].GetDBID() ).GetID();            
                }
                if( lArmours.Count >= 2 )
                {
                    tmp1 = armours.GetArmour( characters.GetEquipArmours()[1].GetDBID() ).GetID();            
                }
                if( lArmours.Count >= 3 )
                {
                    tmp2 = armours.GetArmour( characters.GetEquipArmours()[2].GetDBID() ).GetID();
                }
                m_characterController.Build( _characterId , tmp0, tmp1, tmp2, _userId );
            
            }
            else
            {
                // Equipment comes from the character-change database keyed by m_centerCharacterId.
                // Both callers pass that same id as _characterId.
                int tmp0 = _db.GetHead( m_centerCharacterId );
                int tmp1 = _db.GetBody( m_centerCharacterId );
                int tmp2 = _db.GetAccessory( m_centerCharacterId );
                m_characterController.Build( _characterId , tmp0, tmp1, tmp2, _userId );
                
            }
        }
    }
	
	/// <summary>
	/// 3DメニューのSeneChangeです
	/// </summary>
	/// <param name='_sceneId'>シーンのID</param>
	public void ThreeDMenuSceneChange( BCR_SceneManager.SCENE_ID _sceneId )
	{
        if( m_threeDMenuController != null )
        {
            // The 3D menu is shown only in the character-change scene and hidden in every other
            // one.
            if( _sceneId == BCR_SceneManager.SCENE_ID.CHARACTERCHANGE ){
                m_threeDMenuController.SetActiveMenu( true );
            }
            else
            {
                m_threeDMenuController.SetActiveMenu( false );
            }
        }
	}

	/// <summary>
	/// キャラクターのシーンチェンジです
	/// </summary>
	/// <param name='_sceneId'>シーンのID</param>
	/// <param name='_isImmediately'>座標設定を即座に行うかどうか</param>
	public void CharacterSceneChange( BCR_SceneManager.SCENE_ID _sceneId, bool _isImmediately = false )
	{
        {
            switch( _sceneId )
            {
                case BCR_SceneManager.SCENE_ID.ARMOUR:
                case BCR_SceneManager.SCENE_ID.LOADOUT:
                case BCR_SceneManager.SCENE_ID.CHARACTERCHANGE:
                case BCR_SceneManager.SCENE_ID.MARSHALING:
                    // Equipment scenes build the user's character, show it and move it toward the
                    // Center layout, animated rather than snapped, then start the idle (Usual)
                    // animation.
                    SetupCharacter( BCR_OutGame_CharacterController.TransformType.Center, true, true, false );
                    if( m_characterController != null ){
                        m_characterController.PlayAnimation( BCR_Character_AnimationId.Usual );
                    }
                    break;
                    //ゲーム中の処理
                case BCR_SceneManager.SCENE_ID.INGAME_TPS:	// ← メインゲーム
                case BCR_SceneManager.SCENE_ID.INGAME_GVG:	// ← メインゲーム
                case BCR_SceneManager.SCENE_ID.TITLE:		// ← タイトル画面
                case BCR_SceneManager.SCENE_ID.MATCHING:	// ← マッチング画面
                case BCR_SceneManager.SCENE_ID.DEBUG_MULTI_BATTLE:	// ← マルチバトルデバッグ画面
                    // In-game, title, matching and debug battle scenes have no out-game character,
                    // so the controller itself is destroyed.
                    DestroyCharacterContoller();
                    break;
                    
                case BCR_SceneManager.SCENE_ID.CUSTOMIZE:
                    // Customize builds and shows the character but uses TransformType.None for its
                    // position.
                    SetupCharacter(BCR_OutGame_CharacterController.TransformType.None, true, true, false);
                    if( m_characterController != null ){
                        m_characterController.PlayAnimation(BCR_Character_AnimationId.Usual);
                    }
                    break;
                    
                case BCR_SceneManager.SCENE_ID.TOP2:
                case BCR_SceneManager.SCENE_ID.TOP_TALK:
                    // These top screens only show and position with None; they never build, so an
                    // already built character is needed for anything to appear.
                    SetupCharacter(BCR_OutGame_CharacterController.TransformType.None, false, true, false);
                    break;
                    
                case BCR_SceneManager.SCENE_ID.BATTLE:
                    
                    // The character is hidden first and then snapped to the Left layout
                    // (immediate) with the idle animation, so it is ready but not visible in this
                    // scene.
                    DeactiveCharacter();
                    
                    if( m_characterController != null ){
                        m_characterController.SetTransform( BCR_OutGame_CharacterController.TransformType.Left, true );
                        m_characterController.PlayAnimation( BCR_Character_AnimationId.Usual );
                    }
                    break;

                default:
                    // Every scene not listed above just hides the character and keeps it alive.
                    DeactiveCharacter();
                    break;
            }
        }
	}
	
	/// <summary>
	/// キャラクターの移動の遅延を指定します
	/// </summary>
	/// <param name="_delay">Delay.</param>
	public void SetCharacterMoveDelay( float _delay)
	{
        if( m_characterController != null ){
            m_characterController.SetDelay(_delay);
        }
	}
	
	/// <summary>
	/// キャラクターの移動させます
	/// </summary>
	/// <param name="_type">Type.</param>
	public void SetCharacterTransform( BCR_OutGame_CharacterController.TransformType _type)
	{
        if( m_characterController != null ){
            m_characterController.SetTransform( _type, false );
        }
	}
	
	/// <summary>
	/// キャラクタープールを削除します
	/// </summary>
	private void DestroyPoolCharacter()
	{
        if( m_characterController != null)
        {
            m_characterController.DestoryPool();
        }
	}

	/// <summary>
	/// キャラクターコントローラーを破棄します
	/// </summary>
	public void DestroyCharacterContoller()
	{
        if( m_characterController != null)
        {
            m_characterController.Destroy();
        }
	}
	
	/// <summary>
	/// キャラクター生成が完了した時に呼ばれる
	/// </summary>
	/// <param name='_character'>生成されたキャラクター</param>
	private void OnCompleteBuildCharacter( BCR_OutGame_Character _character, bool _builded ){
        // After any character finishes building, the menu alphas are re-evaluated and that
        // character's progress bar fade is played backward.
        SetAlphaThreeDMenu();
        PlayProgressBarTweenAplha( _character.GetCharacterID(), false );
	}
	
	/// <summary>
	/// 3Dメニューを初期化します
	/// </summary>
	/// <param name='_menuData'>立体メニューで表示するデータ</param>
	/// <param name='_centerIndex'>立体メニューの中央にいる人のインデックス</param>
	/// <param name='_selectCharacter'>立体メニューで選択されているのがキャラクターなら true。既定値は false</param>
	/// <param name='_onOenter'>立体メニューが中央に来た時の処理</param>
	public void InitializeThreeDMenu( List<BCR_UIThreeDMenuData> _menuData, int _centerIndex, bool _selectCharacter = false, BCR_UIThreeDMenuController.OnCenterMenu _onOenter = null )
	{
        BCR_UIThreeDMenuController controller = GetThreeDMenu();
        if( controller != null )
        {
            // The delegates are reset before being added to, so calling this method again does not
            // stack duplicate handlers. The caller's _onOenter is added first and runs before this
            // manager's OnCenterMenu.
            controller.SetActiveMenu(true);
            
            // 一旦メニュー中央の開始関数をクリアする
            controller.onCenterMenu = null;
            
            // 渡されたメニュー中央開始処理を設定する
            controller.onCenterMenu += _onOenter;
            // マスター機能のメニュー中央開始処理を設定する
            controller.onCenterMenu += OnCenterMenu;
            // 3Dメニュー終了処理を設定する
            controller.onEndAnim = null;
            controller.onEndAnim += OnEndAnim;
            
            controller.onBeginMoveMenu = OnBeginMoveMenu;

            // 3Dメニューを初期化
            controller.Initialize( m_characterController.GetCharacterTransformRoot(), _menuData, _centerIndex );
            
            // キャラクターが中央に来ている場合はメニューのアルファを切る
            if( _selectCharacter )
            {
                // Applied after Initialize so the menu items exist, and before Enable.
                SetAlphaThreeDMenu();
            }
            
            controller.Enable();
        }
	}
	
	/// <summary>
	/// 立体メニューを全てプールに入れます
	/// </summary>
	public void PoolThreeDMenu(){
        BCR_UIThreeDMenuController controller = GetThreeDMenu();
        if( controller != null ){
            controller.AllPool();
        }	
	}

	/// <summary>
	/// Enables the three D menu.
	/// </summary>
	public void EnableThreeDMenu()
	{
        BCR_UIThreeDMenuController controller = GetThreeDMenu();
        if( controller != null ){
            controller.Enable();
        }
	}
	
	/// <summary>
	/// Disables the three D menu.
	/// </summary>
	public void DisableThreeDMenu()
	{
        BCR_UIThreeDMenuController controller = GetThreeDMenu();
        if( controller != null ){
            controller.Disable();
        }
	}
	
	/// <summary>
	/// 立体メニューを破棄します
	/// </summary>
	private void DestroyPoolThreeDMenu()
	{
        BCR_UIThreeDMenuController controller = GetThreeDMenu();
        if( controller != null ){
            controller.DestoryPool();
        }
	}
    
    /// <summary>
    /// プログレスバーを設定します
    /// </summary>
	public void SetProgressBar( int _id, float _value ){
        if( m_threeDMenuController != null )
        {
            m_threeDMenuController.SetProgressBar( _id, _value );
        }
	}
    
    /// <summary>
    /// プログレスバーのアクティブを設定します
    /// </summary>
	public void SetActiveProgressBar( int _id, bool _active ){
        if( m_threeDMenuController != null )
        {
            m_threeDMenuController.SetActiveProgressBar( _id, _active );
        }
	}

    /// <summary>
    /// プログレスバーのTweenAplhaを再生します
    /// </summary>
	public void PlayProgressBarTweenAplha( int _id, bool _forward ){
        if( m_threeDMenuController != null )
        {
            m_threeDMenuController.PlayProgressBarTweenAplha( _id, _forward );
        }
	}
    
    /// <summary>
    /// 立体メニュー上のアルファ値を変更します
    /// </summary>
	public void SetAlphaThreeDMenu( int _id, float _alpha ){
        if( m_threeDMenuController != null ){
            BCR_UIThreeDMenu menu = m_threeDMenuController.GetMenu( _id );
            // An id with no matching menu item is ignored.
            if( menu != null ){
                menu.SetAlpha(_alpha);
            }
        }
	}
    
    /// <summary>
    /// 立体メニュー上のアルファ値を変更します
    /// </summary>
	public void SetAlphaThreeDMenu(){
        // Requires m_characterController to be set whenever the menu controller is, since it is
        // used without a check below.
        if( m_threeDMenuController == null ){
            return;
        }
        foreach( BCR_OutGame_Character character in m_characterController.GetCharacters() )
        {
            // Only the built character at the center gets alpha 0, so its menu card is hidden
            // behind the 3D model. Every other character gets 1. For example, with center id 5
            // already built, menu 5 fades to 0 and the rest stay 1; if 5 is still building, all
            // stay at 1.
            if( character.GetCharacterID() == m_centerCharacterId && character.IsBuilded() ){
                m_threeDMenuController.SetAlphaMenu( character.GetCharacterID(), 0.0f );
            }else{
                m_threeDMenuController.SetAlphaMenu( character.GetCharacterID(), 1.0f );
            }
        }
	}
	
	/// <summary>
	/// 立体メニューの中央にメニューが来た時に呼ばれる
	/// </summary>
	private void OnCenterMenu( BCR_UIThreeDMenu menu, int menuIndex, int dataIndex )
	{
        {
            // Only Character-type menu items change the center id; other item types leave it and
            // the 3D view untouched.
            if( menu.GetUIType() == BCR_UIThreeDMenu.Type.Character ){
                m_centerCharacterId = menu.GetID();
                
                // While the user is dragging, nothing is rebuilt; only automatic movement that
                // settles on an item triggers a rebuild.
                if( m_threeDMenuController.IsMenuDrag() ){


                }else if( m_threeDMenuController.IsMenuAuto() ){
                    // When the centered character is already built, it is rebuilt with the
                    // character-change database's equipment, the alphas are refreshed and the
                    // character texture fades in.
                    if( m_characterController.IsBuilded(m_centerCharacterId))
                    {
                        BCF_OutGame_Database.CharacterChange cc = BCF_OutGame_Database.Instance.GetCharacterChange();
                        BuildCharacter( m_centerCharacterId, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId(), cc );
                        SetAlphaThreeDMenu();
                        m_characterController.PlayTweenAlphaCharaTex();
						
                    }else{
                        //キャラクター生成完了前
                        Invoke( "InvokeOnCenterMenu", 0.16f );
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// 立体メニューの中央にメニューが来た時に呼ばれる予約(Invoke)
	/// </summary>
	private void InvokeOnCenterMenu()
	{
        BCF_OutGame_Database.CharacterChange cc = BCF_OutGame_Database.Instance.GetCharacterChange();
        BuildCharacter( m_centerCharacterId, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId(), cc );
        SetAlphaThreeDMenu();
	}

	/// <summary>
	/// 立体メニューが終了した時に呼ばれます
	/// </summary>
	private void OnEndAnim( BCR_UIThreeDMenu _menu )
	{

	}
	
	/// <summary>
	/// 立体メニューが動き出した時に呼ばれる
	/// </summary>
	private void OnBeginMoveMenu(  )
	{
        // Moving the menu fades out the character texture and stops its voice, passing 0.5 as the
        // stop time, before a new item reaches the center.
        PlayTweenAlphaReverseCharaTex();
        
        if( m_characterController != null ){
            m_characterController.StopVoice(0.5f);
        }
	}


    //
    // Asset
	/// <summary>
	/// アセットをロードします
	/// </summary>
	public void LoadAsset( string _assetId, Type _type, OnEndLoadAsset callback )
	{
        if( IsRequestAsset( _assetId ) ){
            // An id already in the table is never loaded twice: a finished load answers the caller
            // at once with the stored asset, a failed load answers at once with an error, and
            // otherwise the callback is queued to run when LoadEnd fires for that id.
            if( m_requestAssets[_assetId].state == AssetState.End ){
                callback( m_requestAssets[_assetId].asset, false );
            }else if( m_requestAssets[_assetId].state == AssetState.Error ){
                callback( null, true );
            }else{
                m_requestAssets[_assetId].callbacks += callback;
            }
            
        }else{
            // LoadEnd is handed to the asset manager, and it finds this entry again by asset id
            // when the load finishes.
            AssetRequest request = new AssetRequest();
            request.state = AssetState.Request;
            request.asset = null;
            request.request = OBMEREX_AssetManager.Instance.LoadAsset( _assetId, _type, LoadEnd );
            request.callbacks += callback;
            
            // A request that could not start is reported as an error at once and is not stored, so
            // a later call with the same id tries the load again.
            if( request.request != null ){
                m_requestAssets.Add( _assetId, request );
            }else{
                request.callbacks( null, true );
            }
        }
	}
    
	/// <summary>
	/// アンロードします
	/// </summary>
    public void UnloadAssets(){
        // Every stored request is released and the table is emptied. Callbacks still waiting are
        // dropped, and a LoadEnd that arrives afterwards finds no entry and does nothing.
        foreach( KeyValuePair<string, AssetRequest> kvp in m_requestAssets ){
            kvp.Value.request.UnloadRequest();
        }
        m_requestAssets.Clear();
    }

	/// <summary>
	/// アセットのロードが終了しました
	/// </summary>
    private void LoadEnd( OBMEREX_AssetRequest _request )
    {
        // Ids not in the table are ignored. A request that is neither done nor in error changes
        // nothing, and its state stays Request.
        if( m_requestAssets.Any( c => { return c.Key == _request.GetAssetId(); } ) ){
            AssetRequest request = m_requestAssets[_request.GetAssetId()];
        
            if( request.request.IsDone() ){
                request.asset = request.request.GetAsset();
                request.state = AssetState.End;
                request.callbacks( request.asset, false  );
                
            }else if( request.request.IsError() ){
                // The waiting callbacks receive the error before the state flips to Error. From
                // then on, new calls for this id are answered with an error immediately.
                request.callbacks( null, true  );
                request.state = AssetState.Error;
            }
        }
    }
	
	/// <summary>
	/// リクエスト済みかどうか
	/// </summary>
    private bool IsRequestAsset( string _assetId ){
        // Gives the same answer as m_requestAssets.ContainsKey(_assetId), found by scanning every
        // entry.
        if( m_requestAssets.Any( c => { return c.Key == _assetId; } ) ){
            return true;
        }
        
        return false;
    }
    
	/// <summary>
	/// リクエストしたアセットを取得します
	/// </summary>
	public List<AssetRequest> GetRequestAssets()
	{
        // The returned list is a new snapshot, but its AssetRequest objects are the same instances
        // the table holds.
        return m_requestAssets.Select( c => { return c.Value; } ).ToList();
	}
	


    //
    // ObjectPool
	/// <summary>
	/// プールに入れます
	/// </summary>
	/// <param name='_obj'>プールに入れるオブジェクト</param>
	public void Pool( GameObject _obj )
	{
        if( _obj == null ){
            return;
        }
        
        // The object is only re-parented; its active state and components are left as they are.
        _obj.transform.SetParent( m_poolTransform );

        // There is no duplicate check, so pooling the same object twice lists it twice.
        m_pools.Add( _obj );
	}
	
	/// <summary>
	/// プール付きInstantiate　※Typeはキャストできるクラスしか対応しません
	/// </summary>
	public T Instantiate<T>( GameObject _prefab ) where T : Component
	{
        // The first pooled object that has a T component is removed from the list and returned as
        // it is, still under the pool transform. _prefab is ignored on a hit, so any pooled object
        // with a T component can be returned.
        for( int i = 0; i < m_pools.Count; i++ ){
            GameObject obj = m_pools[i];
            if( obj != null ){
                T com = obj.GetComponent<T>();
                
                if( com != null ){
                    m_pools.RemoveAt( i );
                
                    return com;
                }
            }
        }
		
		// With no match, a fresh clone of _prefab is made. It is not recorded in m_pools until
		// someone passes it to Pool.
		GameObject o = Instantiate( _prefab ) as GameObject;
		return o.GetComponent<T>();
	}

	/// <summary>
	/// プール付きInstantiate　※Typeはキャストできるクラスしか対応しません
	/// </summary>
	public GameObject Instantiate( GameObject _prefab, System.Type _type ) 
	{
        // Same search as the generic overload, but the component type is given at run time and the
        // GameObject itself is returned.
        for( int i = 0; i < m_pools.Count; i++ ){
            GameObject obj = m_pools[i];
            if( obj != null ){
                Component com = obj.GetComponent( _type );
                
                if( com != null ){
                    m_pools.RemoveAt( i );
                
                    return obj;
                }
            }
        }
		
        GameObject o = Instantiate( _prefab ) as GameObject;
		return o;
	}
    
    
	/// <summary>
	/// プール破棄します
	/// </summary>
	private void DestroyPoolOutGame()
	{
        // Each non-null pooled object is destroyed before the list is emptied, so no parked object
        // outlives this call.
        for( int i = 0; i < m_pools.Count; i++ ){
            if( m_pools[i] != null )
            {
			    Destroy( m_pools[i] );
			    m_pools[i] = null;
            }
        }
        
        m_pools.Clear();
	}
    
	/// <summary>
	/// アセットリクエスト
	/// </summary>
    public class AssetRequest
    {
        /// <summary>
        /// Entry for one asset id. asset is filled only when the load finishes, and callbacks is a
        /// multicast delegate that every waiting caller is added to.
        /// </summary>
        public AssetState state = AssetState.Request;
        public OBMEREX_AssetRequest request;
        public UnityEngine.Object asset;
        public OnEndLoadAsset callbacks;
    }
    
    /// <summary>
    /// アセット
    /// </summary>
    public enum AssetState
    {
        /// <summary>
        /// Request means still loading, End means the asset is stored in the entry, and Error means
        /// the load failed.
        /// </summary>
        Request = 0,
        End = 1,
        Error = 2,
    }
    
	/// <summary>
	/// Eventアセット
	/// </summary>
    public delegate void OnEndLoadAsset( UnityEngine.Object _asset, bool _error );
}
