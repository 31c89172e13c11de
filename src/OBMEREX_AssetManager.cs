/*
 * Loads Unity asset bundles, assets and scenes asynchronously, advancing all work from the
 * per-frame Update. Setup downloads a management info file from a base URL, and once it is parsed
 * every later request is resolved by name through it. Each load call reuses the request already
 * held in a name-keyed table or creates one and appends it to a FIFO queue. Update steps each
 * queue from its head (bundles, then assets, then scenes) and moves on only when the head
 * completes, so one failure halts everything until Retry. Asset and scene requests hold a
 * reference on their bundle, and a bundle holds one on the bundle it requires; complete bundles
 * and assets with no references are unloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Runs the state machine Init, Setup, Active; the load and lookup methods read m_managementInfo,
/// which is assigned only when Setup finishes, so they must be called only after IsReady returns
/// true.
/// </summary>
public class OBMEREX_AssetManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>
{
	/// <summary>
	/// Fetched as this name plus ".bytes" under the base URL by StartStateSetup.
	/// </summary>
	public const string ManagementInfoFileName = "AssetManagement";       //管理ファイル名
	/// <summary>
	/// Appended to each bundle name by CreateBundleURL.
	/// </summary>
	public const string BundleExtension = ".bundle";                      //bundle拡張子
	
	public delegate void AssetRequestCallback( OBMEREX_AssetRequest a_request );
	public delegate void SceneRequestCallback( OBMEREX_SceneRequest a_request );
	
	/// <summary>
	/// Init is the value until Setup is called, and OnUpdateCommon does nothing in it.
	/// </summary>
	enum State
	{
		Init,
		Setup,
		Active,
	}
	
	OBMEREX_AssetManager.State m_state;														//動作ステータス
	
	string m_baseURL = string.Empty;                   //ベースURL
	bool m_loadFromNetwork;                            //ネットワーク経由でロードするか
	/// <summary>
	/// Zero or negative leaves Caching.maximumAvailableDiskSpace untouched.
	/// </summary>
	int m_cacheCapcaity;                               //キャッシュ容量(最大値MB,0はbundleの指定に従う)
	
	List<string> m_errorList = new List<string>();     //エラーリスト
	/// <summary>
	/// While set, OnUpdateCommon returns at once, so every queue stalls until Retry or
	/// CleanupError.
	/// </summary>
	bool m_isError;                                    //エラー発生中
	
	/// <summary>
	/// Non-null only while in Setup; it is disposed and cleared as soon as its bytes are parsed.
	/// </summary>
	WWW m_managementInfoRequest;                       //管理情報ファイル
	OBMEREX_AssetManagementInfo m_managementInfo;          //管理情報
	/// <summary>
	/// The tables hold every live request by name so repeated loads share one request; the queues
	/// hold, in request order, those still loading.
	/// </summary>
	Dictionary<string, BundleRequest> m_bundleTable;   //バンドルテーブル
	Queue<BundleRequest> m_bundleLoadQueue;            //バンドル読み込みキュー
	Dictionary<string, AssetRequest> m_assetTable;     //アセットテーブル
	Queue<AssetRequest> m_assetLoadQueue;              //アセット読み込みキュー
	Dictionary<string, SceneRequest> m_sceneTable;     //シーンテーブル
	Queue<SceneRequest> m_sceneLoadQueue;              //シーン読み込みキュー
	/// <summary>
	/// Scratch list shared by the update methods to collect keys, because a Dictionary can't be
	/// modified while it is being enumerated.
	/// </summary>
	List<string> m_unloadNameList;                     //解放する要素名リスト
	
	/// <summary>
	/// Gates only DebugLog; Debug.LogError calls and the URL log in StartStateSetup always print.
	/// </summary>
	static bool mDebugLog = true; 
	
	public static void SetDebugLog(bool flag)
	{
		mDebugLog = flag;
	}
	
	private static void DebugLog(string str)
	{
		if (mDebugLog)
		{
			Debug.Log(str);
		}
	}		
	
	/// <summary>
	/// セットアップ(キャッシュ容量はbundleの指定したものが使用される)
	/// </summary>
	/// <param name="a_baseURL">ベースに使用するURL</param>
	public void Setup( string a_baseURL )
	{
		// A capacity of 0 means the cache size is not changed.
		Setup( a_baseURL, 0 );
	}
	
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="a_baseURL">ベースに使用するURL</param>
	/// <param name="a_cacheCapacity">キャッシュ容量(最大値MB、0はbundleの指定に従う)</param>
	public void Setup( string a_baseURL, int a_cacheCapacity )
	{
		m_baseURL = a_baseURL;
		m_loadFromNetwork = m_baseURL.IndexOf( "file://" ) < 0;
		m_cacheCapcaity = a_cacheCapacity;
		
		// Calling Setup again discards every existing request and downloads the management info
		// afresh.
		StartStateSetup();
	}
	
	/// <summary>
	/// セットアップ済み
	/// </summary>
	public bool IsReady()
	{
		return m_state == State.Active;
	}
	
	/// <summary>
	/// エラー監視中
	/// </summary>
	public bool IsError()
	{
		return m_isError;
	}
	
	/// <summary>
	/// エラーリストを取得
	/// </summary>
	public List<string> GetError()
	{
		// Returns the field itself, so changes the caller makes show up here and later errors keep
		// being appended to it.
		return m_errorList;
	}
	
	/// <summary>
	/// エラーを設定
	/// </summary>
	/// <param name="error">設定するエラー文字列</param>
	void SetError( string error )
	{
		m_isError = true;
		// Errors accumulate; each frame in which a queue head reports an error appends another
		// entry.
		m_errorList.Add( error );
	}
	
	/// <summary>
	/// エラー情報をクリア
	/// </summary>
	public void CleanupError()
	{
		// Does not reset the failed request, so a queue head still in Error raises the same error
		// again on the next update.
		m_isError = false;
		m_errorList.Clear();
	}
	
	/// <summary>
	/// リトライ
	/// </summary>
	public void Retry()
	{
		if( !m_isError )
		return;

		m_isError = false;	
		// In Init nothing has been started, so nothing is retried.
		switch( m_state )
		{
			case State.Setup:
				StartStateSetup();
				break;
			// Only the heads can be in Error, because each queue stops advancing at its first
			// failed request.
			case State.Active:
				//シーンロードキューの先頭がエラー中だったらリトライ
				if( 0 < m_sceneLoadQueue.Count )
				{
					SceneRequest request = m_sceneLoadQueue.Peek();
					if( request.IsError() )
					request.Retry();
				}
				
				//アセットロードキューの先頭がエラー中だったらリトライ
				if( 0 < m_assetLoadQueue.Count )
				{
					AssetRequest request = m_assetLoadQueue.Peek();
					if( request.IsError() )
					request.Retry();
				}
				
				//バンドルロードキューの先頭がエラー中だったらリトライ
				if( 0 < m_bundleLoadQueue.Count )
				{
					BundleRequest request = m_bundleLoadQueue.Peek();
					
					if( request.IsError() )
					request.Retry();
				}
				break;
		}
	}
	
	#region アセット、シーン読み込み
	
	#region アセット読み込み
	public OBMEREX_AssetRequest LoadAsset( string a_assetId, System.Type a_assetType )
	{
		return LoadAsset( a_assetId, a_assetType, null );
	}
	
	/// <summary>
	/// Returns null for an id missing from the management info or whose bundle can't be resolved. A
	/// new request takes a bundle reference through _LoadBundle; every call, new or reused, adds
	/// one asset reference that the caller should release with UnloadRequest.
	/// </summary>
	public OBMEREX_AssetRequest LoadAsset( string a_assetId, System.Type a_assetType, AssetRequestCallback a_callback )
	{
		
		OBMEREX_AssetManagementInfo.AssetInfo assetInfo;
		
		//アセット名からアセット情報を取得
		if( !m_managementInfo.assetTable.TryGetValue( a_assetId, out assetInfo ) )
		{
			Debug.LogError( "Invalid asset id = " + a_assetId );
			return null;
		}
		
		AssetRequest request = null;
		if( !m_assetTable.TryGetValue( a_assetId, out request ) )
		{
			BundleRequest bundleRequest = null;
				// If it is a normal asset, obtain a bundle.
				bundleRequest = _LoadBundle( assetInfo.bundleName, false );
				if( bundleRequest == null )
					return null;
			
			request = new AssetRequest( a_assetId, a_assetType, assetInfo, bundleRequest );
			DebugLog("Load Asset = " + a_assetId);
			
			m_assetTable.Add( a_assetId, request );
			
			m_assetLoadQueue.Enqueue( request );
		}
		
		// If the request is already complete, the callback runs immediately inside AddCallback.
		request.AddCallback( a_callback );
		request.AddReference();
		
		return request;
	}
	#endregion
	
	#region アセット情報参照
	/// <summary>
	/// Returns null once the request has been unloaded and removed by UpdateAssetRequest.
	/// </summary>
	public OBMEREX_AssetRequest GetAssetRequest( string a_assetId )
	{
		AssetRequest request = null;
		if( m_assetTable.TryGetValue( a_assetId, out request ) )
		return request;
		
		return null;
	}
	#endregion
	
	#region シーン読み込み

	public OBMEREX_SceneRequest LoadScene( string a_sceneName)
	{
		return LoadScene( a_sceneName, null );
	}
	
	public OBMEREX_SceneRequest LoadScene( string a_sceneName, SceneRequestCallback a_callback )
	{
		return _LoadScene( a_sceneName, false, a_callback);
	}
	
	public OBMEREX_SceneRequest LoadSceneAdditive( string a_sceneName )
	{
		return LoadSceneAdditive( a_sceneName, null );
	}
	
	public OBMEREX_SceneRequest LoadSceneAdditive( string a_sceneName, SceneRequestCallback a_callback )
	{
		return _LoadScene( a_sceneName, true, a_callback );
	}

	/// <summary>
	/// A scene name not in the management info is still accepted: bundleRequest stays null and the
	/// scene is loaded by name alone. If a request for the name is still pending, it is returned as
	/// is, and a_isAdditive and a_callback are ignored.
	/// </summary>
	OBMEREX_SceneRequest _LoadScene( string a_sceneName, bool a_isAdditive, SceneRequestCallback a_callback )
	{
		SceneRequest request = null;
		if( !m_sceneTable.TryGetValue( a_sceneName, out request) )
		{
			BundleRequest bundleRequest = null;
			
			OBMEREX_AssetManagementInfo.SceneInfo info;
			if( m_managementInfo.sceneTable.TryGetValue( a_sceneName, out info ) )
			{
				bundleRequest = _LoadBundle( info.bundleName, false );
			}
			
			request = new SceneRequest( a_sceneName, info, a_isAdditive, bundleRequest, a_callback );
			DebugLog ("LoadScene = " + a_sceneName );
			
			// UpdateSceneRequest removes the entry once the scene completes, so a later call with
			// the same name creates a new request.
			m_sceneTable.Add( a_sceneName, request);
			
			m_sceneLoadQueue.Enqueue( request );
		}
		
		return request;
	}
	#endregion
	
	#region アセット名やシーン名からバンドル名を取得
	
	/// <summary>
	/// Returns null when the name is not in the management info.
	/// </summary>
	public string GetBundleNameByAssetName( string a_assetName )
	{
		OBMEREX_AssetManagementInfo.AssetInfo info;
		if( m_managementInfo.assetTable.TryGetValue(a_assetName, out info) )
		{
			return info.bundleName;
		}
		return null;
	}
	
	public string GetBundleNameBySceneName( string a_sceneName )
	{
		OBMEREX_AssetManagementInfo.SceneInfo info;
		if( m_managementInfo.sceneTable.TryGetValue( a_sceneName, out info) )
		{
			return info.bundleName;
		}
		return null;
	}
	#endregion
	
	#endregion
	
	#region バンドル読み込み
	/*
		バンドルリクエストの読み込みを要求する
		複数回要求しても基本的には要求は統合される
		要求したバンドルが必要とするバンドルも同時に要求される
	*/
	public OBMEREX_AssetBundleRequest LoadBundle( string a_bundleName, bool a_ignoreRequiredBundle )
	{
		return _LoadBundle( a_bundleName, a_ignoreRequiredBundle );
	}
	
	/// <summary>
	/// Walks the required-bundle chain recursively, so a dependency is enqueued before the bundle
	/// that needs it and loads first. Each call adds one reference. Example: A requires B. The
	/// first call for A creates B with reference 1, enqueued first, then A with reference 1; a
	/// second call for A reuses it and raises A to 2, while B stays at 1.
	/// </summary>
	BundleRequest _LoadBundle( string a_bundleName, bool a_ignoreRequiredBundle )
	{
		OBMEREX_AssetManagementInfo.BundleInfo bundleInfo;
		if( !m_managementInfo.bundleTable.TryGetValue( a_bundleName, out bundleInfo ) )
		{
			Debug.LogError( "Invalid bundle name = " + a_bundleName );
			return null;
		}
		
			BundleRequest bundleRequest = null;
			if( !m_bundleTable.TryGetValue( a_bundleName, out bundleRequest ) )
			{
				BundleRequest requiredBundle = null;
				// With a_ignoreRequiredBundle true the dependency is neither loaded nor
				// referenced.
				if( !a_ignoreRequiredBundle && !string.IsNullOrEmpty( bundleInfo.requiredBundleName) )
				{
					requiredBundle = _LoadBundle( bundleInfo.requiredBundleName, false);
					if( requiredBundle == null )
					return null;
				}
				
				string url = CreateBundleURL( a_bundleName );
				//リクエストを生成
				bundleRequest = new BundleRequest(a_bundleName, url, bundleInfo, requiredBundle);
				
				//キュー、テーブルに作ったものを積んでおく
				m_bundleTable.Add(a_bundleName, bundleRequest);
				m_bundleLoadQueue.Enqueue(bundleRequest);
			}

			bundleRequest.AddReference();
		
		return bundleRequest;
	}
	
	/// <summary>
	/// Counts bundles whose version is not in the cache; checking also marks the cached ones as
	/// used.
	/// </summary>
	public int CountInstallBundle( string a_tag )
	{
		int updateBundleCount = 0;
		EnumUpdateBundle( a_tag, delegate(string a_bundleName)
		{
			updateBundleCount++;
		});
		return updateBundleCount;
	}
	
	public void InstallBundle( string a_tag )
	{
		EnumUpdateBundle( a_tag, delegate(string a_bundleName)
		{
			// The reference is dropped right away, so once the download completes the request
			// counts as unused and UpdateBundleRequest unloads it, leaving only the cached copy.
			BundleRequest request = _LoadBundle( a_bundleName, true );
			request.UnloadRequest();
		});
	}
	
	#region 情報取得系
	public int GetLoadingBundleCount()
	{
		return m_bundleLoadQueue.Count;
	}
	
	public OBMEREX_AssetBundleRequest GetCurrentLoadingBundle()
	{
		// The head of the queue is the bundle currently being advanced.
		return (0 < m_bundleLoadQueue.Count) ? m_bundleLoadQueue.Peek() : null;
	}

	public float GetCurrentLoadingBundleProgress()
	{
		if( 0 < m_bundleLoadQueue.Count )
		{
			return m_bundleLoadQueue.Peek().GetProgress();
		}
		return 0.0f;
	}
	
	public string GetCurrentLoadingBundleName()
	{
		if( 0 < m_bundleLoadQueue.Count )
		{
			return m_bundleLoadQueue.Peek().GetBundleName();
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Counts queued bundles that were not version-cached when their request was created and have
	/// not finished yet.
	/// </summary>
	public int GetDownloadingBundleCount()
	{
		int count = 0;
		foreach( BundleRequest bundleRequest in m_bundleLoadQueue )
		{
			if( bundleRequest.IsDownloading() )
				count++;
		}
		return count;
	}
	#endregion
	#endregion
	
	#region アセット読込系情報取得
	public int GetLoadingAssetCount()
	{
		return m_assetLoadQueue.Count;
	}
	
	public bool IsAssetLoading()
	{
		return GetLoadingAssetCount() > 0;
	}
	
	public float GetCurrentLoadingAssetProgress()
	{
		if( 0 < m_assetLoadQueue.Count )
		{
			return m_assetLoadQueue.Peek().GetProgress();
		}
		return 0.0f;
	}
	
	#endregion

	#region アセット、シーン、バンドルリクエスト破棄
	
	/// <summary>
	/// Queues are cleared before requests are unloaded, and scenes and assets go before bundles, so
	/// the bundle references they release are dropped before the bundles themselves are unloaded.
	/// The null checks cover calls made before StartStateSetup has created the collections.
	/// </summary>
	public void CleanupRequest()
	{
		if( m_sceneLoadQueue != null )
			m_sceneLoadQueue.Clear();
		
		if( m_sceneTable != null )
			m_sceneTable.Values.ForEach( (c) => c.Unload() );
		
		if( m_sceneTable != null )
			m_sceneTable.Clear();
		
		if( m_assetLoadQueue != null )
			m_assetLoadQueue.Clear();
		
		if( m_assetTable != null )
			m_assetTable.Values.ForEach( (c) => c.Unload() );
		if( m_assetTable != null )
			m_assetTable.Clear();
		
		if( m_bundleLoadQueue != null )
			m_bundleLoadQueue.Clear();
		
		if( m_bundleTable != null )
			m_bundleTable.Values.ForEach( (c) => c.Unload() );
		
		if( m_bundleTable != null )
			m_bundleTable.Clear();
		
		if( m_unloadNameList != null )
			m_unloadNameList.Clear();
	}
	#endregion
	
	#region バンドル更新判定
	
	delegate void EnumUpdateBundleCallback( string a_bundleName );
	
	/// <summary>
	/// アセット関連で更新が必要なバンドル処理を実行する
	/// </summary>
	/// <param name="a_tag">指定タグで絞込み</param>
	/// <param name="a_callback">更新対象に対する処理</param>
	void EnumUpdateBundle( string a_tag, EnumUpdateBundleCallback a_callback )
	{
		// An empty or null tag selects every bundle in the table.
		foreach( var kvp in m_managementInfo.bundleTable )
		{
			string bundleName = kvp.Key;
			string tag = kvp.Value.tag;
			int version = kvp.Value.version;
			
			//指定タグが無ければ無視
			if( !string.IsNullOrEmpty( a_tag ) && tag != a_tag )
			continue;
			
			//バンドルURLを生成
			string url = CreateBundleURL( bundleName );
			
			//キャッシュにあるかどうか
			if( IsBundleVersionCached( url, version) )
				//あったら無視
				continue;
			
			a_callback( bundleName );
		}
	}
	
	/// <summary>
	/// バンドルのキャッシュがすでにあるかどうか
	/// </summary>
	bool IsBundleVersionCached( string a_url, int a_version )
	{
		if( Caching.IsVersionCached( a_url, a_version) )
		{
			// Marks the cached entry as recently used so the cache keeps it.
			Caching.MarkAsUsed( a_url, a_version);
			return true;
		}
		return false;
	}
	#endregion
	
	#region アップデート
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// The shared state machine runs first, then the subclass hook.
		OnUpdateCommon();
		OnUpdate();
	}	

	
	/// <summary>
	/// Hook for subclasses; it runs every frame, even while an error is pending.
	/// </summary>
	protected virtual void OnUpdate()
	{
	
	}
	
	void OnUpdateCommon()
	{
		if( m_isError )
			return;
	
		switch( m_state )
		{
			case State.Setup:
				UpdateStateSetup();
				break;
			case State.Active:
				UpdateStateActive();
				break;
			
		}
	}
	#endregion
	
	#region セットアップ処理
	
	/// <summary>
	/// Collections are created on first use and emptied after that; existing requests are unloaded
	/// in the order scenes, assets, bundles. The prior management request, if any, is disposed
	/// before a new one starts. Retry in the Setup state re-enters here.
	/// </summary>
	void StartStateSetup()
	{
		if( m_sceneLoadQueue == null )
			m_sceneLoadQueue = new Queue<SceneRequest>();
		m_sceneLoadQueue.Clear();
		
		if( m_sceneTable == null )
			m_sceneTable = new Dictionary<string, SceneRequest>();
		foreach( SceneRequest request in m_sceneTable.Values )
		{
			request.Unload();
		}
		m_sceneTable.Clear();
		
		
		if( m_assetLoadQueue == null )
			m_assetLoadQueue = new Queue<AssetRequest>();
		m_assetLoadQueue.Clear();
		
		if( m_assetTable == null )
			m_assetTable = new Dictionary<string, AssetRequest>();
		foreach( AssetRequest request in m_assetTable.Values )
		{
			request.Unload();
		}
		m_assetTable.Clear();
		
		
		if( m_bundleLoadQueue == null )
			m_bundleLoadQueue = new Queue<BundleRequest>();
		m_bundleLoadQueue.Clear();
		
		if( m_bundleTable == null )
			m_bundleTable = new Dictionary<string, BundleRequest>();

		foreach( BundleRequest request in m_bundleTable.Values )
		{
			request.Unload();
		}
		m_bundleTable.Clear();
		
			
		if( m_unloadNameList == null )
			m_unloadNameList = new List<string>();
		m_unloadNameList.Clear();
		
		if( m_managementInfoRequest != null )
			m_managementInfoRequest.Dispose();
		
		
		string url = CreateURL( ManagementInfoFileName + ".bytes");
		UnityEngine.Debug.Log( "url=" + url);
		m_managementInfoRequest = new WWW( url );
		
		m_state = State.Setup;
	}
	
	void UpdateStateSetup()
	{
		// The error is checked before isDone, so a failed download stops here and waits for Retry.
		if( !string.IsNullOrEmpty( m_managementInfoRequest.error ) )
		{
			SetError( m_managementInfoRequest.error );
			return;
		}
		
		if( !m_managementInfoRequest.isDone )
			return;
		
		// Cache settings are applied only after Caching.ready becomes true.
		if( !Caching.ready )
			return;
		
		if( 0 < m_cacheCapcaity )
		{
			// The cast to long happens before the multiplication: 200 MB gives 209715200 bytes,
			// and 4096 MB gives 4294967296, which would overflow an int.
			Caching.maximumAvailableDiskSpace = (long)m_cacheCapcaity * 1024 * 1024;
		}
		
		m_managementInfo = new OBMEREX_AssetManagementInfo();
		// The WWW is disposed right after its bytes are parsed, and the reference is cleared so
		// StartStateSetup won't dispose it again.
		m_managementInfo.Read( m_managementInfoRequest.bytes); 
		m_managementInfoRequest.Dispose();
		m_managementInfoRequest = null;
		
		StartStateActive();
	}
	#endregion
	
	#region アクティブ状態処理
	void StartStateActive()
	{
		m_state = State.Active;
	}
	
	void UpdateStateActive()
	{
		// Bundles are updated first so an asset or scene request sees a bundle completed in the
		// same frame.
		UpdateBundleRequest();
		UpdateAssetRequest();
		
		UpdateSceneRequest();
	}
	#endregion
	
	#region バンドル更新
	void UpdateBundleRequest()
	{
		
		// Several requests can finish in one frame; the loop stops at the first one that is still
		// loading or has failed.
		while( 0 < m_bundleLoadQueue.Count )
		{
			
			BundleRequest request = m_bundleLoadQueue.Peek();
			request.Update();
			
			if( request.IsError() )
			{
				SetError( request.GetError() );
				
				break;
			}
			
			if( !request.IsDone() )
				break;
			
			m_bundleLoadQueue.Dequeue();
		}
				
		// Drops complete bundles with no references. Keys are collected first because the table
		// can't change during enumeration.
		m_unloadNameList.Clear();
		foreach( KeyValuePair<string, BundleRequest> kvp in m_bundleTable )
		{
			BundleRequest request = kvp.Value;
			if( request.IsUnused() )
			{
				request.Unload();
				m_unloadNameList.Add( kvp.Key );
			}
		}
		
		foreach( string name in m_unloadNameList )
		{
			m_bundleTable.Remove( name );
		}
	}
	#endregion
	
	#region アセット更新
	void UpdateAssetRequest()
	{
		// Like the bundle loop, this advances from the head and stops at the first request that is
		// unfinished or failed.
		while( 0 < m_assetLoadQueue.Count )
		{
			AssetRequest request = m_assetLoadQueue.Peek();
			request.Update();
			
			if( request.IsError() )
			{
				SetError( request.GetError() );
				break;
			}
			
			if( !request.IsDone() )
				break;
			
			m_assetLoadQueue.Dequeue();
		}
		
		m_unloadNameList.Clear();
		foreach( KeyValuePair<string, AssetRequest> kvp in m_assetTable )
		{
			AssetRequest request = kvp.Value;
			if( request.IsUnused() )
			{
				request.Unload();
				m_unloadNameList.Add( kvp.Key );
			}
		}
		
		if( 0 < m_unloadNameList.Count )
		{
			foreach( string name in m_unloadNameList )
			{
				m_assetTable.Remove( name );
			}
			// Runs only when some asset was dropped, to free the objects whose last reference was
			// m_asset.
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
	
	#region シーン更新
	void UpdateSceneRequest()
	{
		// Scenes have no reference count; each is removed from the table as soon as it completes.
		m_unloadNameList.Clear();
		while( 0 < m_sceneLoadQueue.Count )
		{
			SceneRequest request = m_sceneLoadQueue.Peek();
			request.Update();

			if( request.IsError() )
			{
				SetError( request.GetError() );
				break;
			}
			
			if( !request.IsDone() )
				break;
			
			m_sceneLoadQueue.Dequeue();
			m_unloadNameList.Add( request.GetSceneName() );
		}
		
		if( 0 < m_unloadNameList.Count )
		{
			foreach( string name in m_unloadNameList )
			{
				m_sceneTable.Remove( name );
			}
		}
	}
	#endregion

	#region ユーティリティ
	string CreateURL( string a_url )
	{
		// Plain concatenation, so the base URL must end with its own separator.
		StringBuilder url = new StringBuilder();
		url.Append( m_baseURL );
		url.Append( a_url );
		
		// For network loads a "?" and a 14-digit local timestamp (yyyyMMddHHmmss) are appended, so
		// the URL changes from one second to the next.
		if( m_loadFromNetwork )
		{
			url.Append("?");
			url.Append( System.DateTime.Now.ToString("yyyyMMddHHmmss") );
		}
		
		return url.ToString();
	}
	
	string CreateBundleURL( string a_bundleName)
	{
		string bundleURL = CreateURL( a_bundleName + BundleExtension );
		return bundleURL;
	}
	#endregion
	
	#region バンドルリクエスト
	/// <summary>
	/// One bundle load: Prepare, Loading, then Complete or Error. Unload returns it to Init.
	/// </summary>
	class BundleRequest : OBMEREX_AssetBundleRequest
	{
		enum State
		{
			Init,
			Prepare,
			Loading,
			Complete,
			Error,
		}
		
		State m_state;
		
		string m_bundleName;
		string m_url;
		OBMEREX_AssetManagementInfo.BundleInfo m_info;
		
		bool m_downloading;
		
		/// <summary>
		/// One count per _LoadBundle call plus one held on behalf of each dependent; UnloadRequest
		/// releases one.
		/// </summary>
		int m_reference;
		
		WWW m_www;
		AssetBundle m_assetBundle;
		BundleRequest m_requiredBundle;
		
		string m_error;
		
		/// <param name="a_bundleName">バンドル名</param>
		/// <param name="a_url">URL</param>
		/// <param name="a_bundleInfo">情報</param>
		/// <param name="a_requiredBundle">依存バンドルリクエスト</param>
		public BundleRequest( string a_bundleName, string a_url, OBMEREX_AssetManagementInfo.BundleInfo a_bundleInfo, BundleRequest a_requiredBundle )
		{
			m_bundleName = a_bundleName;
			m_url = a_url;
			m_info = a_bundleInfo;
			
			//キャッシュにあるかどうか
			m_downloading = !Caching.IsVersionCached( m_url, m_info.version);
			m_reference = 0;
			
			m_requiredBundle = a_requiredBundle;
			
			StartStatePrepare();
		}
		
		public void AddReference()
		{
			m_reference++;
		}
		
		public void Retry()
		{
			if( m_state != State.Error )
				return;
			
			// The next Update starts a new WWW through UpdateStatePrepare.
			m_state = State.Prepare;
		}
		
		public void UnloadRequest()
		{
			// Clamped at zero so extra releases never make the count negative.
			m_reference = Mathf.Max(m_reference - 1, 0 );
		}
		
		public void Unload()
		{
			if( m_assetBundle != null )
			{
				// Passing false unloads the bundle's compressed data but keeps assets already
				// loaded from it.
				m_assetBundle.Unload( false );
				
				m_assetBundle = null;
				
				DebugLog("AssetBundle.Unload(" + m_bundleName + ")");	
			}
			
			if( m_www != null )
			{
				m_www.Dispose();
				m_www = null;
			}
			if( m_requiredBundle != null )
			{
				// Releases the reference taken on the dependency when this request was created in
				// _LoadBundle.
				m_requiredBundle.UnloadRequest();
			}
			m_state = State.Init;
		}
		
		#region 情報取得系
		public bool IsDone()
		{
			return m_state == State.Complete;
		}
		
		public bool IsUnused()
		{
			// Requires Complete, so a request with zero references is kept while it is still
			// loading.
			return ( m_reference == 0 && m_state == State.Complete);
		}
			
		
		public bool IsDownloading()
		{
			return m_downloading;
		}
		
		
		public bool IsError()
		{
			return m_state == State.Error;
		}
		public string GetError()
		{
			return m_error;
		}
		
		public float GetProgress()
		{
			float progress = 0.0f;
			switch( m_state )
			{
				case State.Loading:
					if( m_www != null )
					{
						// Capped at 0.99 until complete and averaged with the dependency: WWW at
						// 0.5 gives 0.495, and with a dependency at 1.0 it gives (0.495 + 1.0) / 2
						// = 0.7475.
						progress = 0.99f * m_www.progress;
						if( m_requiredBundle != null)
						{
							progress = (progress + m_requiredBundle.GetProgress() )/2.0f;
						}
					}
					break;
				case State.Complete:
					progress = 1.0f;
					break;
			}
			return progress;
		}
		#endregion		
		
		public AssetBundleRequest LoadAssetAsync( string a_assetName, System.Type a_type )
		{
			// Valid only after Complete, when m_assetBundle has been set; returns null if the
			// bundle has no asset with that name.
			if( m_assetBundle.Contains( a_assetName ) )
			{
				return m_assetBundle.LoadAsync( a_assetName, a_type );
			}
			Debug.LogError("Not found asset name = " + a_assetName + " : " + m_bundleName );
			return null;
		}
		
		public void Update()
		{
			// The two separate ifs let Prepare move to Loading and check the new WWW within the
			// same call.
			if( m_state == State.Prepare )
			{
				UpdateStatePrepare();
			}
			if( m_state == State.Loading )
			{
				UpdateStateLoading();
			}

		}

		void StartStatePrepare()
		{
			m_state = State.Prepare;
		}

		void UpdateStatePrepare()
		{
			StartStateLoading();
		}


		void StartStateLoading()
		{
			m_state = State.Loading;
			
			string url = m_url;
			// Uses the cached copy when one with this version exists; otherwise it downloads the
			// bundle and caches it.
			m_www = WWW.LoadFromCacheOrDownload( url, m_info.version );
			DebugLog ("WWW.LoadFromCacheOrDownload(" + url + ", " + m_info.version + ")");
		}

		void UpdateStateLoading()
		{
			
			// On failure the WWW is disposed and cleared so that Retry starts a fresh one.
			if( !string.IsNullOrEmpty(m_www.error) )
			{
				Debug.LogError( m_www.error );
				m_error = "BundleRequest[" + m_bundleName + "]" + m_www.error;
				m_www.Dispose();
				m_www = null;
				
				m_state = State.Error;
			}
			else if( m_www.isDone )
			{
				m_assetBundle = m_www.assetBundle;
		
				m_downloading = false;
				StartStateComplete();
			}
		}

		void StartStateComplete()
		{
			m_state = State.Complete;
		}
		
		#region ユーティリティ
		/// <summary>
		/// バンドル名を取得
		/// </summary>
		public string GetBundleName()
		{
			return m_bundleName;
		}
		
		public override string ToString()
		{
			return m_bundleName + "(" + m_reference + ") = " + m_state;	
		}
		#endregion  
	}
	
	#endregion
	
	#region アセットリクエスト
	
	/// <summary>
	/// One asset load: it waits for its bundle, loads the asset asynchronously, then Complete or
	/// Error. Unload returns it to Init.
	/// </summary>
	class AssetRequest : OBMEREX_AssetRequest
	{
		enum State
		{
			Init,
			BundleLoading,
			AssetLoading,
			Complete,
			Error
		}
		State m_state;
		
		string m_assetId;
		System.Type m_assetType;
		OBMEREX_AssetManagementInfo.AssetInfo m_info;
		BundleRequest m_bundleRequest;
		
		AssetBundleRequest m_assetRequest;
		UnityEngine.Object m_asset;
		
		int m_reference;
		
		/// <summary>
		/// Multicast delegate holding every callback added before completion; it is cleared after
		/// it fires.
		/// </summary>
		AssetRequestCallback m_callbacks;
		
		string m_error;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="a_assetId">アセット名</param>
		/// <param name="a_assetType">アセットタイプ</param>
		/// <param name="a_assetInfo">アセット情報</param>
		/// <param name="a_bundleRequest">バンドルリクエスト</param>
		public AssetRequest( string a_assetId, System.Type a_assetType, OBMEREX_AssetManagementInfo.AssetInfo a_assetInfo, BundleRequest a_bundleRequest )
		{
			m_assetId = a_assetId;
			m_assetType = a_assetType;
			m_info = a_assetInfo;
			m_bundleRequest = a_bundleRequest;
			
			m_reference = 0;
			
			StartStateBundleLoading();
		}
		
		#region アセット操作
		
		/// <summary>
		/// アセットコールバックを追加
		/// </summary>
		public void AddCallback( AssetRequestCallback a_callback )
		{
			if( a_callback == null )
				return;
			
			//完了済であればコールバックを呼ぶ
			if( m_state == State.Complete )
			{
				// The callback is still appended to m_callbacks after this immediate call.
				a_callback( this );
			}
			
			//コールバックを設定
			if( m_callbacks == null )
				m_callbacks = a_callback;
			else
				m_callbacks += a_callback;
		}
		
		/// <summary>
		/// アセットコールバックを削除
		/// </summary>
		public void RemoveCallback( AssetRequestCallback a_callback )
		{
			if( a_callback == null )
				return;
			if( m_callbacks == null)
				return;
			
			m_callbacks -= a_callback;
		}
		
		/// <summary>
		/// 参照カウント追加
		/// </summary>
		public void AddReference()
		{
			m_reference++;
		}
		
		/// <summary>
		/// リトライ
		/// </summary>
		public void Retry()
		{
			if( m_state != State.Error )
				return;
			
			//バンドルリクエストがあったらリトライ
			if( m_bundleRequest != null )
				m_bundleRequest.Retry();
			
			//バンドルロード状態の開始
			StartStateBundleLoading();
		}
		
		/// <summary>
		/// リクエストの解放
		/// 参照カウントが低くなる
		/// </summary>
		public void UnloadRequest()
		{
			m_reference = Mathf.Max( m_reference -1, 0);
		}
		
		/// <summary>
		/// アセットリクエストの強制解放
		/// ※注意:この操作はアセット破棄だけ行い、リクエストは解除されないため状態的に矛盾が発生する
		/// </summary>
		public void Unload()
		{
			// Releases the bundle reference only while it is still held, which is until the asset
			// finishes loading.
			if( m_bundleRequest != null )
				m_bundleRequest.UnloadRequest();
			
			m_assetRequest = null;
			m_asset = null;
			
			m_state = State.Init;
			
			DebugLog("Asset Unload = " + m_assetId);
			
		}
		
		#endregion
		
		#region 情報取得系
		/// <summary>
		/// 完了状態かどうか
		/// </summary>
		public bool IsDone()
		{
			return m_state == State.Complete;
		}
		
		/// <summary>
		/// リクエストが参照されていないかどうか
		/// </summary>
		public bool IsUnused()
		{
			return ( m_reference == 0 && m_state == State.Complete);
		}

		/// <summary>
		/// エラーが発生しているか
		/// </summary>
		public bool IsError()
		{
			return m_state == State.Error;
		}
		
		/// <summary>
		/// エラー文字列を取得
		/// </summary>
		public string GetError()
		{
			return m_error;
		}
		
		/// <summary>
		/// ロード進捗率を取得
		/// </summary>
		public float GetProgress()
		{
			float progress = 0.0f;
			switch( m_state )
			{
				case State.BundleLoading:
					// The bundle phase covers the first half and the asset phase the next 49%: a
					// bundle at 0.6 gives 0.3, and an asset at 0.5 gives 0.5 + 0.245 = 0.745.
					progress = ( 0.5f * m_bundleRequest.GetProgress());
					break;
				case State.AssetLoading:
					progress = ( 0.5f + 0.49f * m_assetRequest.progress);
					break;
				case State.Complete:
					progress = 1.0f;
					break;
			}
			return progress;
		}
		
		/// <summary>
		/// アセットを取得
		/// </summary>
		public UnityEngine.Object GetAsset()
		{
			return m_asset;
		}
		
		/// <summary>
		/// アセット名を取得
		/// </summary>
		public string GetAssetId()
		{
			return m_assetId;
		}
		#endregion
		
		
		
		/// <summary>
		/// アセット取得リクエスト更新
		/// </summary>
		public void Update()
		{
			if( m_state == State.BundleLoading )
			{
				UpdateStateBundleLoading();
			}
			if( m_state == State.AssetLoading )
			{
				UpdateStateAssetLoading();
			}
		}
		
		#region ロード状態（バンドル
		void StartStateBundleLoading()
		{
			m_state = State.BundleLoading;
		}
		
		void UpdateStateBundleLoading()
		{
			//バンドルリクエストのエラーはそのまま転送
			if( m_bundleRequest.IsError())
			{
				// The bundle's own message is not copied here; UpdateBundleRequest has already
				// added it to the manager's error list.
				m_error = "AssetRequest[" + m_assetId + "]Error BundleRequest"; 
				m_state = State.Error;
			}
			
			//バンドルロードが完了したらアセットロードに移行
			if( m_bundleRequest.IsDone() )
			{
				StartStateAssetLoading();
			}
		}
		#endregion
		#region ロード状態（アセット
		void StartStateAssetLoading()
		{
			// Reached only after the bundle is Complete, so its AssetBundle is set.
			m_assetRequest = m_bundleRequest.LoadAssetAsync(m_assetId, m_assetType);
			DebugLog("AssetBundle.LoadAssetAsync(" + m_assetId + ", " + m_assetType + ") = " + m_assetRequest );
			

			if( m_assetRequest != null)
			{
				m_state = State.AssetLoading;
			}
			else
			{
				m_error = "AssetRequest[" + m_assetId + "]Error LoadAssetAsync";

				m_state = State.Error;
			}
		}
		
		void UpdateStateAssetLoading()
		{
			if( m_assetRequest.isDone )
			{
				m_asset = m_assetRequest.asset;
				
				// Once the asset is held, the bundle reference is released so the bundle can be
				// unloaded when no one else holds it.
				m_bundleRequest.UnloadRequest();
				m_bundleRequest = null;
				
				StartStateComplete();
			}
		}
		#endregion
		
		#region 完了状態
		void StartStateComplete()
		{
			m_state = State.Complete;
			if( m_callbacks != null )
			{
				// An exception is logged and doesn't stop completion; a throwing callback does
				// stop the rest of the multicast list. Clearing afterward makes each callback fire
				// once.
				try
				{
					m_callbacks( this );
				}
				catch( System.Exception exception )
				{
					Debug.LogError(exception.ToString());
				}
				m_callbacks = null;
			}
		}
		#endregion
		
		#region ユーティリティ
		public override string ToString()
		{
			return m_assetId + "(" + m_reference + ") = " + m_state;	
		}
		#endregion
	}
	
	#endregion
	
	#region シーンリクエスト

	/// <summary>
	/// One scene load: it waits for the bundle if there is one, then loads the scene by name.
	/// Unlike assets and bundles it has no reference count.
	/// </summary>
	class SceneRequest : OBMEREX_SceneRequest
	{
		enum State
		{
			Init,
			BundleLoading,
			SceneLoading,
			Complete,
			Error
		}
		State m_state;
		
		string m_sceneName;
		OBMEREX_AssetManagementInfo.SceneInfo m_info;
		bool m_isAddtive;
		BundleRequest m_bundleRequest;
		
		AsyncOperation m_loadRequest;
		
		SceneRequestCallback m_callback;
		
		string m_error;
		
		public SceneRequest( string a_sceneName, OBMEREX_AssetManagementInfo.SceneInfo a_sceneInfo, bool a_isAddtive, BundleRequest a_bundleRequest, SceneRequestCallback a_callback )
		{
			m_sceneName = a_sceneName;
			m_info = a_sceneInfo;
	
			m_isAddtive = a_isAddtive;
			
			m_bundleRequest = a_bundleRequest;
	
			m_loadRequest = null;
			
			m_error = null;
			
			m_callback = a_callback;
			
			StartStateBundleLoading();
		}
		
		#region リクエスト操作
		/// <summary>
		/// リクエストを再起動
		/// </summary>
		public void Retry()
		{
			if( m_state != State.Error )
				return;
			
			if( m_bundleRequest != null )
				m_bundleRequest.Retry();
			StartStateBundleLoading();
		}
		
		/// <summary>
		/// シーンリクエストの強制解放
		/// </summary>
		public void Unload()
		{
			if( m_bundleRequest != null )
			{
				m_bundleRequest.UnloadRequest();
				m_bundleRequest = null;
			}
			m_state = State.Init;
			
		}

		#endregion
		
		#region 情報取得系
		/// <summary>
		/// リクエスト完了判定
		/// </summary>
		public bool IsDone()
		{
			return m_state == State.Complete;
		}

		public bool IsError()
		{
			return m_state == State.Error;
		}
		
		public string GetError()
		{
			return m_error;
		}
		
		/// <summary>
		/// ロード進捗率を取得
		/// </summary>
		public float GetProgress()
		{
			float progress = 0.0f;
			switch( m_state )
			{
				case State.BundleLoading:
					//シーンのバンドルを50%の重み、残りをシーンの重みで計算している
					progress = ( 0.5f * m_bundleRequest.GetProgress());
					break;
				case State.SceneLoading:
					// The scene phase maps 0–1 onto 0.5–0.99: 0.5 gives 0.745.
					progress = ( 0.5f + 0.49f * m_loadRequest.progress);
					break;
				case State.Complete:
					progress = 1.0f;
					break;
			}
			return progress;
		}
		
		/// <summary>
		/// シーン名を取得
		/// </summary>
		public string GetSceneName()
		{
			return m_sceneName;
		}
		#endregion
		
		#region 内部処理系
		/// <summary>
		/// シーンリクエスト更新処理
		/// </summary>
		public void Update()
		{
			
			if( m_state == State.BundleLoading)
			{
				UpdateStateBundleLoading();
			}
			
			if( m_state == State.SceneLoading)
			{
				UpdateStateSceneLoading();
			}
		}
		
		#region ロード状態（バンドル
		/// <summary>
		/// バンドルロード状態開始
		/// </summary>
		void StartStateBundleLoading()
		{
			// With no bundle (a name not in the management info) the scene load starts
			// immediately.
			if( m_bundleRequest != null )
				m_state = State.BundleLoading;
			else
				StartStateSceneLoading();
		}
		
		void UpdateStateBundleLoading()
		{
			if( m_bundleRequest.IsError() )
			{
				m_state = State.Error;
				m_error = "SceneRequest[" + m_sceneName + "]Error BundleRequest";
			}
			else if( m_bundleRequest.IsDone() )
			{
				StartStateSceneLoading();
			}
		}
		#endregion
		#region ロード状態（シーン
		void StartStateSceneLoading()
		{
			if( m_isAddtive )
				m_loadRequest = Application.LoadLevelAdditiveAsync(m_sceneName);
			else
				m_loadRequest = Application.LoadLevelAsync(m_sceneName);
			
			m_state = State.SceneLoading;
		}
	
		void UpdateStateSceneLoading()
		{
			if( m_loadRequest.isDone )
			{
				if( m_bundleRequest != null )
				{
					// The bundle is released only after the scene has finished loading from it.
					m_bundleRequest.UnloadRequest();
					m_bundleRequest = null;
				}
				StartStateComplete();
			}
		}
		#endregion
		
		#region 完了状態
		void StartStateComplete()
		{
			if( m_callback != null )
			{
				// The callback runs before the state becomes Complete, so IsDone returns false
				// inside it.
				m_callback( this );
				m_callback = null;
			}
			m_state = State.Complete;
		}
		#endregion
		#endregion
		
		#region ユーティリティ
		public override string ToString()
		{
			return m_sceneName + " = " + m_state;	
		}
		#endregion
	}
	
	#endregion
}
