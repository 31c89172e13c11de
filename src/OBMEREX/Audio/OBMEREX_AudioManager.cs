/*
 * Wraps each sound started through AudioController in an OBMEREX_AudioObject and files it in the
 * play list and in a category found from the loaded controllers. Each frame it finishes pending
 * controller loads, updates every category, then updates every playing wrapper and drops the
 * finished ones. A play call returns null when there is no manager, when the id is empty or
 * unknown, or when the controller did not start the sound. Controller loads are requests keyed by
 * asset id: prefab requests are set up at once, and the others wait in a loading list until Update
 * instantiates them under the manager and marks their categories loaded. Removing a request
 * unloads those categories and destroys the controller object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBMEREX.Audio
{
	/// <summary>
	/// オーディオ管理。Audio ToolkitのAudioControllerで鳴らした音をOBMEREX_AudioObjectで包み、
	/// カテゴリ(OBMEREX_AudioCategory)ごとの音量、ダッキング、ローパスを毎フレーム反映する。
	/// The API is static and does nothing (returns null or false) while no manager exists.
	/// Categories are made from the categories of each loaded AudioController; a controller is
	/// loaded from a prefab, from an asset bundle through OBMEREX_AssetManager once that is ready,
	/// or otherwise from Resources under the settings' audioControllerPath, and is known by the
	/// asset id it was loaded with. Ducking and low-pass settings are rows of the ducking and
	/// low-pass tables, chosen by id.
	/// </summary>
	public class OBMEREX_AudioManager : MonoBehaviour
	{
		/// <summary>
		/// Awake sets this on every manager that wakes, so a later manager replaces an earlier one.
		/// CreateAudioManager avoids this by doing nothing while an instance exists.
		/// </summary>
		protected static OBMEREX_AudioManager instance = null;

		/// <summary>パス、カテゴリと音のパラメータ</summary>
		[SerializeField]
		private OBMEREX_AudioSettings			m_settings;
		[SerializeField]
		private OBMEREX_List_AudioDuckingData	m_duckingParameter;
		[SerializeField]
		private OBMEREX_List_AudioLowpassData	m_lowpassParameter;
		[SerializeField]
		private OBMEREX_QueMarkerAsset			m_queMarker;

		/// <summary>BGMカテゴリ名の先頭</summary>
		private string	m_bgmCategoryPrefix;

		/// <summary>
		/// Keyed by category name. Entries are created on first use and never removed; controllers
		/// only load and unload them by asset id.
		/// </summary>
		private Dictionary<string, OBMEREX_AudioCategory>	m_categories		= new Dictionary<string, OBMEREX_AudioCategory>();
		/// <summary>
		/// Holds only wrappers whose sound AudioController really started. Update drops each one
		/// once CheckDestory reports it done, and also removes it from its category's list.
		/// </summary>
		private List<OBMEREX_AudioObject>					m_playList			= new List<OBMEREX_AudioObject>();
		private List<AudioController>						m_audioControllers	= new List<AudioController>();
		/// <summary>
		/// Holds every controller request by asset id, prefab requests included. m_loadingRequests
		/// holds only the requests still waiting on an asynchronous load.
		/// </summary>
		private List<OBMEREX_AudioControllerRequest>		m_requests			= new List<OBMEREX_AudioControllerRequest>();
		private List<OBMEREX_AudioControllerRequest>		m_loadingRequests	= new List<OBMEREX_AudioControllerRequest>();
		/// <summary>
		/// The last wrapper that PlayMusic started; GetCurrentMusic hides it once it has left the
		/// play list.
		/// </summary>
		private OBMEREX_AudioObject							m_currentMusic;

		public static OBMEREX_AudioManager Instance { get { return instance; } }

		public OBMEREX_AudioManager( string _bgmCategoryPrefix )
		{
			m_bgmCategoryPrefix = _bgmCategoryPrefix;
		}

		#region 生成、更新

		/// <summary>
		/// マネージャーのプレハブ(AudioControllerを持つ)を生成する。すでにあれば何もしない
		/// </summary>
		public static void CreateAudioManager( GameObject _prefab )
		{
			// Instantiating runs the manager's Awake, which sets instance. The new object is kept
			// across scene loads.
			if( instance != null || _prefab == null )
			{
				return;
			}
			GameObject go = Instantiate( _prefab ) as GameObject;
			DontDestroyOnLoad( go );
		}

		private void Awake()
		{
			instance = this;
			Initialize();
		}

		protected virtual void Initialize()
		{
			// Controllers already under the manager object are registered with the object's name
			// as asset id. They have no request, so ClearRequestAudioController never removes
			// them.
			foreach( AudioController ac in GetComponentsInChildren<AudioController>() )
			{
				AddAudioController( gameObject.name, ac );
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			float deltaTime = Time.deltaTime;

			// Load requests are finished first, so the categories of a controller that loaded this
			// frame are updated in the same frame.
			UpdateRequests();

			foreach( OBMEREX_AudioCategory category in m_categories.Values )
			{
				category.Update( deltaTime );
			}

			// Walks backwards so that RemoveAt does not skip the next wrapper.
			for( int i = m_playList.Count - 1; i >= 0; --i )
			{
				OBMEREX_AudioObject audioObject = m_playList[ i ];
				audioObject.Update( deltaTime );
				if( audioObject.CheckDestory() )
				{
					audioObject.GetAudioCategory().RemovePlayList( audioObject );
					m_playList.RemoveAt( i );
				}
			}
		}

		#endregion

		#region 再生

		public static OBMEREX_AudioObject Play( string _id )
		{
			return Play( _id, 1.0f, 0.0f, 0.0f );
		}

		public static OBMEREX_AudioObject Play( string _id, float _volume, float _delay, float _startTime )
		{
			OBMEREX_AudioObject audioObject = Create( _id );
			// The wrapper is made first and kept only when AudioController.Play returns an object.
			// A sound that did not start gives null and is never listed.
			return ( audioObject != null ) ? instance.SetupPlay( audioObject, AudioController.Play( _id, _volume, _delay, _startTime ), _volume ) : null;
		}

		public static OBMEREX_AudioObject Play( string _id, Transform _parent )
		{
			return Play( _id, _parent, 1.0f, 0.0f, 0.0f );
		}

		public static OBMEREX_AudioObject Play( string _id, Transform _parent, float _volume, float _delay, float _startTime )
		{
			OBMEREX_AudioObject audioObject = Create( _id );
			return ( audioObject != null ) ? instance.SetupPlay( audioObject, AudioController.Play( _id, _parent, _volume, _delay, _startTime ), _volume ) : null;
		}

		public static OBMEREX_AudioObject Play( string _id, Vector3 _position )
		{
			return Play( _id, _position, null, 1.0f, 0.0f, 0.0f );
		}

		public static OBMEREX_AudioObject Play( string _id, Vector3 _position, float _volume )
		{
			return Play( _id, _position, null, _volume, 0.0f, 0.0f );
		}

		public static OBMEREX_AudioObject Play( string _id, Vector3 _position, Transform _parent, float _volume, float _delay, float _startTime )
		{
			OBMEREX_AudioObject audioObject = Create( _id );
			return ( audioObject != null ) ? instance.SetupPlay( audioObject, AudioController.Play( _id, _position, _parent, _volume, _delay, _startTime ), _volume ) : null;
		}

		public static OBMEREX_AudioObject PlayMusic( string _id )
		{
			return PlayMusic( _id, 1.0f, 0.0f );
		}

		public static OBMEREX_AudioObject PlayMusic( string _id, float _volume, float _delay )
		{
			OBMEREX_AudioObject audioObject = Create( _id );
			if( audioObject == null )
			{
				return null;
			}
			// m_currentMusic changes only when the music really started, so a failed call leaves
			// the previous music in place.
			audioObject = instance.SetupPlay( audioObject, AudioController.PlayMusic( _id, _volume, _delay, 0.0f ), _volume );
			if( audioObject != null )
			{
				instance.m_currentMusic = audioObject;
			}
			return audioObject;
		}

		public static void StopMusic( float _fadeOut )
		{
			if( instance == null )
			{
				return;
			}
			AudioController.StopMusic( _fadeOut );
			instance.m_currentMusic = null;
		}

		public static OBMEREX_AudioObject GetCurrentMusic()
		{
			// Wrappers in the play list are never null, so Contains also returns false when
			// m_currentMusic is null.
			if( instance == null || !instance.m_playList.Contains( instance.m_currentMusic ) )
			{
				return null;
			}
			return instance.m_currentMusic;
		}

		/// <summary>
		/// BGMカテゴリの音が鳴っているか
		/// </summary>
		public static bool IsPlayingBGM()
		{
			foreach( OBMEREX_AudioCategory category in GetCategoryList() )
			{
				// Example: with prefix BGM, a loaded category BGM_Field with one listed sound
				// makes this true. Categories that are not loaded are never looked at.
				if( category.GetName().StartsWith( instance.m_bgmCategoryPrefix ) && category.GetPlayListCount() > 0 )
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsPlaying( string _id )
		{
			foreach( OBMEREX_AudioObject audioObject in GetPlayingAudioObjects() )
			{
				// A wrapper counts only while its AudioController object exists and reports that
				// it is playing.
				if( audioObject.GetAudioId() == _id && audioObject.GetAudioObject() != null && audioObject.GetAudioObject().IsPlaying() )
				{
					return true;
				}
			}
			return false;
		}

		public static void Stop( string _id )
		{
			Stop( _id, -1.0f );
		}

		public static void Stop( string _id, float _fadeOut )
		{
			// Every wrapper with the id is stopped, not just the first one.
			foreach( OBMEREX_AudioObject audioObject in GetPlayingAudioObjects() )
			{
				if( audioObject.GetAudioId() == _id )
				{
					audioObject.Stop( _fadeOut );
				}
			}
		}

		public static void StopAll()
		{
			StopAll( -1.0f );
		}

		public static void StopAll( float _fadeOut )
		{
			foreach( OBMEREX_AudioObject audioObject in GetPlayingAudioObjects() )
			{
				audioObject.Stop( _fadeOut );
			}
		}

		public static void FinishSequence( string _id )
		{
			foreach( OBMEREX_AudioObject audioObject in GetPlayingAudioObjects() )
			{
				if( audioObject.GetAudioId() == _id )
				{
					audioObject.FinishSequence();
				}
			}
		}

		public static OBMEREX_AudioObject[] GetPlayingAudioObjects()
		{
			// Returns a copy, so callers can stop sounds while Update changes the list.
			return ( instance != null ) ? instance.m_playList.ToArray() : new OBMEREX_AudioObject[ 0 ];
		}

		public static AudioItem GetAudioItem( string _id )
		{
			return AudioController.GetAudioItem( _id );
		}

		/// <summary>
		/// 音を包むオブジェクトを作る。音が読み込まれていなければnull
		/// </summary>
		protected virtual OBMEREX_AudioObject CreateAudioData( string _id )
		{
			if( AudioController.GetAudioItem( _id ) == null )
			{
				Debug.LogWarning( "audio not found : " + _id );
				return null;
			}
			OBMEREX_AudioObject audioObject = new OBMEREX_AudioObject();
			audioObject.Initialize( _id, false, FindAudioCategory( _id ), m_queMarker );
			return audioObject;
		}

		private static OBMEREX_AudioObject Create( string _id )
		{
			// Returns null when there is no manager or the id is empty, and each Play overload
			// turns that into a null result.
			if( instance == null || string.IsNullOrEmpty( _id ) )
			{
				return null;
			}
			return instance.CreateAudioData( _id );
		}

		private OBMEREX_AudioObject SetupPlay( OBMEREX_AudioObject _audioObject, AudioObject _ao, float _volume )
		{
			if( _ao == null )
			{
				return null;
			}
			_audioObject.SetupPlay( _ao, -1, _volume );
			m_playList.Add( _audioObject );
			return _audioObject;
		}

		#endregion

		#region カテゴリ

		public static void PauseCategory( string _categoryName, float _fadeOut )
		{
			// Goes straight to AudioController, so the category volume, ducking and low pass kept
			// here are not changed.
			AudioController.PauseCategory( _categoryName, _fadeOut );
		}

		public static void UnpauseCategory( string _categoryName, float _fadeIn )
		{
			AudioController.UnpauseCategory( _categoryName, _fadeIn );
		}

		public static void SetCategoryVolume( string _categoryName, float _volume )
		{
			if( instance != null )
			{
				// Creates the category if it is not known yet, so a volume can be set before any
				// controller with that category has loaded.
				instance.GetOrCreateCategory( _categoryName ).SetVolume( _volume );
			}
		}

		/// <summary>
		/// カテゴリ音量をパラメータの値に戻す
		/// </summary>
		public static void SetDefaultCategoryVolume( string _categoryName )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			// Only categories with a parameter row have a default volume; the others keep their
			// current volume.
			if( category != null && category.GetParameter() != null )
			{
				category.SetDefaultVolume();
			}
		}

		/// <summary>
		/// 読み込まれているカテゴリの一覧
		/// </summary>
		public static List<OBMEREX_AudioCategory> GetCategoryList()
		{
			List<OBMEREX_AudioCategory> list = new List<OBMEREX_AudioCategory>();
			if( instance != null )
			{
				foreach( OBMEREX_AudioCategory category in instance.m_categories.Values )
				{
					// Categories are never removed from the dictionary, so this check is what
					// keeps unloaded categories out of the list.
					if( category.IsLoad() )
					{
						list.Add( category );
					}
				}
			}
			return list;
		}

		/// <summary>
		/// 読み込まれているカテゴリを名前で探す。_isForwardMatchなら名前が前方一致するものすべて
		/// </summary>
		public static List<OBMEREX_AudioCategory> GetCategory( string _categoryName, bool _isForwardMatch )
		{
			// Example: with SE_Battle and SE_BattleUI loaded, a forward match on SE_Battle returns
			// both, and an exact match returns only the first.
			return GetCategoryList().FindAll( c => _isForwardMatch ? c.GetName().StartsWith( _categoryName ) : c.GetName() == _categoryName );
		}

		public OBMEREX_List_AudioQue GetAudioQue( string _id )
		{
			if( m_settings == null || m_settings.queParameter == null || m_settings.queParameter.list == null )
			{
				return null;
			}
			// Returns the first row whose name equals the id, or null when the settings or the
			// table is missing.
			return m_settings.queParameter.list.Find( c => c.name == _id );
		}

		public OBMEREX_List_AudioCategory GetAudioCategoryParameter( string _categoryName )
		{
			if( m_settings == null || m_settings.categoryParameter == null || m_settings.categoryParameter.list == null )
			{
				return null;
			}
			return m_settings.categoryParameter.list.Find( c => c.audio_category == _categoryName );
		}

		private static OBMEREX_AudioCategory FindCategory( string _categoryName )
		{
			OBMEREX_AudioCategory category = null;
			if( instance != null )
			{
				instance.m_categories.TryGetValue( _categoryName, out category );
			}
			return category;
		}

		private OBMEREX_AudioCategory GetOrCreateCategory( string _categoryName )
		{
			OBMEREX_AudioCategory category;
			if( !m_categories.TryGetValue( _categoryName, out category ) )
			{
				OBMEREX_List_AudioCategory param = GetAudioCategoryParameter( _categoryName );
				// Without a settings row for the name, the category gets volume 1 and polyphony 0.
				// The row, or null, is kept as the category's parameter.
				category = new OBMEREX_AudioCategory( _categoryName,
					( param != null ) ? param.volume : 1.0f,
					( param != null ) ? param.polyphony : 0,
					param );
				m_categories.Add( _categoryName, category );
			}
			return category;
		}

		/// <summary>
		/// 音のカテゴリ。読み込んだAudioControllerのカテゴリから探し、なければ音のパラメータのカテゴリ
		/// </summary>
		private OBMEREX_AudioCategory FindAudioCategory( string _id )
		{
			// Controllers are searched in the order they were added, so an id found in two
			// controllers takes the category of the first. Destroyed ones are skipped. Only when
			// no controller has the id does the que table decide, and an id found in neither goes
			// to the category whose name is empty.
			foreach( AudioController ac in m_audioControllers )
			{
				if( ac == null || ac.AudioCategories == null )
				{
					continue;
				}
				foreach( AudioCategory audioCategory in ac.AudioCategories )
				{
					if( audioCategory.AudioItems != null && Array.Exists( audioCategory.AudioItems, c => c.Name == _id ) )
					{
						return GetOrCreateCategory( audioCategory.Name );
					}
				}
			}
			OBMEREX_List_AudioQue que = GetAudioQue( _id );
			return GetOrCreateCategory( ( que != null && que.audio_category != null ) ? que.audio_category : string.Empty );
		}

		#endregion

		#region ダッキング、ローパス

		/// <summary>
		/// カテゴリをダッキング表の_duckingIdの行の設定でダッキングする。_isReadyOnlyなら準備だけ
		/// </summary>
		public static void Ducking( string _categoryName, int _duckingId, bool _isReadyOnly )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			// instance cannot be null past this check, since FindCategory returns a category only
			// when a manager exists. An unknown category, a missing table or an unknown id does
			// nothing.
			if( category == null || instance.m_duckingParameter == null || instance.m_duckingParameter.list == null )
			{
				return;
			}
			OBMEREX_List_AudioDucking param = instance.m_duckingParameter.list.Find( c => c.id == _duckingId );
			if( param == null )
			{
				return;
			}
			// The settings are always stored; ducking is also started only when _isReadyOnly is
			// false.
			category.DuckingReady( param.volume, param.inDuration, param.outDuration );
			if( !_isReadyOnly )
			{
				category.Ducking();
			}
		}

		public static void DuckingEnd( string _categoryName )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			if( category != null )
			{
				// Ends both the running ducking and its prepared settings.
				category.DuckingEnd();
				category.DuckingReadyEnd();
			}
		}

		public static void DuckingEnd()
		{
			foreach( OBMEREX_AudioCategory category in GetCategoryList() )
			{
				DuckingEnd( category.GetName() );
			}
		}

		public static bool IsDucking( string _categoryName )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			return category != null && category.IsDucking();
		}

		public static bool IsDuckingReady( string _categoryName )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			return category != null && category.IsDuckingReady();
		}

		/// <summary>
		/// カテゴリにローパス表の_lowpassIdの行の設定でローパスをかける。_isForceならかかっているローパスを外してかけ直す
		/// </summary>
		public static void LowPassFilter( string _categoryName, int _lowpassId, bool _isForce )
		{
			OBMEREX_AudioCategory category = FindCategory( _categoryName );
			if( category == null || instance.m_lowpassParameter == null || instance.m_lowpassParameter.list == null )
			{
				return;
			}
			OBMEREX_List_AudioLowpass param = instance.m_lowpassParameter.list.Find( c => c.id == _lowpassId );
			if( param == null )
			{
				return;
			}
			if( _isForce )
			{
				// With _isForce the running low pass is ended first; without it, the new settings
				// go to the category as it is.
				category.LowpassFilterEnd();
			}
			category.LowpassFilter( param.cutoff_frequency, param.ResonanceQ, param.inDuration, param.outDuration );
		}

		public static void LowPassFilterEnd()
		{
			foreach( OBMEREX_AudioCategory category in GetCategoryList() )
			{
				category.LowpassFilterEnd();
			}
		}

		#endregion

		#region オーディオコントローラ

		public List<AudioController> GetLoadedAudioControllerList()
		{
			// Destroyed controllers compare equal to null in Unity, so they are pruned before the
			// list is returned. The caller gets the live list, not a copy.
			m_audioControllers.RemoveAll( c => c == null );
			return m_audioControllers;
		}

		/// <summary>
		/// プレハブからオーディオコントローラを作る。プレハブ名で管理する
		/// </summary>
		public static OBMEREX_AudioControllerRequest LoadAudioController( GameObject _prefab )
		{
			if( instance == null || _prefab == null )
			{
				return null;
			}
			// Prefab requests are keyed by the prefab's name, so a second prefab with the same
			// name returns the first request and is not instantiated.
			OBMEREX_AudioControllerRequest request = instance.FindRequest( _prefab.name );
			if( request != null )
			{
				return request;
			}
			request				= new OBMEREX_AudioControllerRequest();
			request.assetId		= _prefab.name;
			request.loadType	= OBMEREX_AudioControllerRequest.LoadType.Prefab;
			instance.m_requests.Add( request );
			// Set up at once because a prefab needs no loading. onFinish is never set for this
			// kind of request.
			instance.SetupAudioController( request, _prefab );
			return request;
		}

		public static OBMEREX_AudioControllerRequest LoadAudioController( string _assetId )
		{
			return LoadAudioController( _assetId, null );
		}

		/// <summary>
		/// アセットIDのオーディオコントローラを読み込む。読み込み後、生成して_onFinishを呼ぶ。
		/// 読み込めないアセットならnull
		/// </summary>
		public static OBMEREX_AudioControllerRequest LoadAudioController( string _assetId, Action<OBMEREX_AudioControllerRequest> _onFinish )
		{
			if( instance == null || string.IsNullOrEmpty( _assetId ) )
			{
				return null;
			}
			// An asset id that was already requested returns the existing request, and _onFinish
			// is not used, even while the first load is still running.
			OBMEREX_AudioControllerRequest request = instance.FindRequest( _assetId );
			if( request != null )
			{
				return request;
			}
			request				= new OBMEREX_AudioControllerRequest();
			request.assetId		= _assetId;
			request.onFinish	= _onFinish;

			OBMEREX_AssetManager assetManager = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance;
			if( assetManager != null && assetManager.IsReady() )
			{
				request.loadType		= OBMEREX_AudioControllerRequest.LoadType.AssetBundle;
				request.assetRequest	= assetManager.LoadAsset( _assetId, typeof( GameObject ) );
				if( request.assetRequest == null )
				{
					// A failed LoadAsset returns before the request is listed, so nothing is kept
					// for that id.
					return null;
				}
			}
			else
			{
				// Example: path Audio/ and id SE_Common give Audio/SE_Common, because trailing
				// slashes are trimmed; with no path the id is used alone.
				string path = ( instance.m_settings != null && !string.IsNullOrEmpty( instance.m_settings.audioControllerPath ) )
					? instance.m_settings.audioControllerPath.TrimEnd( '/' ) + "/" + _assetId : _assetId;
				request.loadType		= OBMEREX_AudioControllerRequest.LoadType.Resources;
				request.resourceRequest	= Resources.LoadAsync( path, typeof( GameObject ) );
			}
			instance.m_requests.Add( request );
			instance.m_loadingRequests.Add( request );
			return request;
		}

		/// <summary>
		/// 読み込み中のオーディオコントローラがない
		/// </summary>
		public static bool IsDoneLoad()
		{
			// Also true when there is no manager, so a wait on this ends at once when audio is
			// absent.
			return instance == null || instance.m_loadingRequests.Count == 0;
		}

		/// <summary>
		/// アセットIDのオーディオコントローラを破棄する
		/// </summary>
		public static void DestroyAudioController( string _assetId )
		{
			if( instance == null )
			{
				return;
			}
			OBMEREX_AudioControllerRequest request = instance.FindRequest( _assetId );
			if( request != null )
			{
				instance.RemoveRequest( request );
			}
		}

		/// <summary>
		/// アセットバンドルとResourcesから読み込んだオーディオコントローラをすべて破棄する
		/// </summary>
		public static void ClearRequestAudioController()
		{
			if( instance == null )
			{
				return;
			}
			foreach( OBMEREX_AudioControllerRequest request in instance.m_requests.ToArray() )
			{
				// Controllers loaded from a prefab are kept. ToArray lets RemoveRequest change
				// m_requests during the loop.
				if( !request.IsPrefabLoad() )
				{
					instance.RemoveRequest( request );
				}
			}
		}

		private OBMEREX_AudioControllerRequest FindRequest( string _assetId )
		{
			return m_requests.Find( c => c.assetId == _assetId );
		}

		private void UpdateRequests()
		{
			// Loops over a copy because finished requests are removed during the loop. A request
			// that ends without a prefab still gets its onFinish, with ac null.
			foreach( OBMEREX_AudioControllerRequest request in m_loadingRequests.ToArray() )
			{
				if( !request.IsDone() )
				{
					continue;
				}
				m_loadingRequests.Remove( request );
				GameObject prefab = request.IsAssetBundleLoad() ? request.assetRequest.GetAsset() as GameObject : request.resourceRequest.asset as GameObject;
				SetupAudioController( request, prefab );
			}
		}

		private void SetupAudioController( OBMEREX_AudioControllerRequest _request, GameObject _prefab )
		{
			if( _prefab != null )
			{
				GameObject go = Instantiate( _prefab ) as GameObject;
				// The controller is parented under the manager object, together with the
				// controllers registered in Initialize.
				go.transform.parent	= transform;
				_request.ac			= go.GetComponent<AudioController>();
				if( _request.ac != null )
				{
					AddAudioController( _request.assetId, _request.ac );
				}
			}
			if( _request.onFinish != null )
			{
				_request.onFinish( _request );
			}
		}

		private void AddAudioController( string _assetId, AudioController _ac )
		{
			m_audioControllers.Add( _ac );
			if( _ac.AudioCategories == null )
			{
				return;
			}
			foreach( AudioCategory audioCategory in _ac.AudioCategories )
			{
				// Each category of the controller records the asset id that loaded it, and
				// RemoveRequest uses that id to unload it.
				GetOrCreateCategory( audioCategory.Name ).Load( _assetId );
			}
		}

		private void RemoveRequest( OBMEREX_AudioControllerRequest _request )
		{
			m_requests.Remove( _request );
			m_loadingRequests.Remove( _request );
			// A request that is still loading, or that never produced a controller, has no ac; it
			// is only dropped from both lists and unloaded.
			if( _request.ac != null )
			{
				if( _request.ac.AudioCategories != null )
				{
					foreach( AudioCategory audioCategory in _request.ac.AudioCategories )
					{
						GetOrCreateCategory( audioCategory.Name ).UnLoad( _request.assetId );
					}
				}
				m_audioControllers.Remove( _request.ac );
				Destroy( _request.ac.gameObject );
				_request.ac = null;
			}
			_request.Unload();
		}

		#endregion
	}
}
