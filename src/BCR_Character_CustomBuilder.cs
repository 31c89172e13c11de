/*
 * Builds a customizable character by asynchronously loading a base prefab plus face, wig, body and
 * armour attachment assets through the shared asset manager, then assembling them once every
 * request has finished. Setup chooses armour ids, calls Cleanup, starts every load and enters
 * Load. Update, called every frame by the owner, polls IsLoadEnd; UpdateStateLoad then
 * instantiates and attaches the results and switches to Idle. ChangeArmour only records pending
 * ids, which are applied from Idle, so a change made during Load waits for the current load to
 * finish. Per-slot request counts drive both the completion checks and GetProgress.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_Character_CustomBuilder
{
    /// <summary>
    /// Prefixes are joined with the character id to form the base prefab asset id, e.g. in-game
    /// character 3 gives "TPS_SOLDIER_Player3".
    /// </summary>
    private const string OutGamePrefix = "BCF_CHA_Base_";
    private const string InGamePrefix = "TPS_SOLDIER_Player";

    /// <summary>
    /// Starts as Init, the enum's first member; Init means nothing is set up, Load means requests
    /// are outstanding, and Idle means the character is assembled.
    /// </summary>
    private State m_state;
    private int m_characterId;
    private string m_characterBaseAssetId;
    private BCR_Character_Custom m_character;
    private BCR_List_Character m_characterParameter;

    /// <summary>
    /// Pending armour change per slot; -1 means none. ChangeArmour sets these and
    /// AcceptArmourChangeRequest consumes them and resets them to -1.
    /// </summary>
    private int m_nextHeadId = -1;
    private int m_nextBodyId = -1;
    private int m_nextAccessoryId = -1;

    private BCR_List_ArmourView m_headParameter;
    private BCR_List_ArmourView m_bodyParameter;
    private BCR_List_ArmourView m_accessoryParameter;

    /// <summary>
    /// Asset ids last requested for each part; LoadHead compares against the face and wig ids so an
    /// unchanged face or wig is not requested again.
    /// </summary>
    private string m_faceAssetId;
    private string m_wigAssetId;
    private string m_bodyAssetId;

    /// <summary>
    /// True from the moment LoadHead picks a new face or wig until UpdateStateLoad applies it, even
    /// when the chosen id is empty.
    /// </summary>
    private bool m_faceLoading;
    private bool m_wigLoading;
    /// <summary>
    /// Number of non-empty asset requests issued per slot (the body count includes the body asset
    /// itself); zero means the slot has nothing new to apply.
    /// </summary>
    private int m_headAttachmentLoadRequestCount;
    private int m_bodyLoadRequestCount;
    private int m_accessoryLoadRequestCount;

    private enum State
    {
        Init,
        Load,
        Idle,
    }

    //------------------------------------

    // ゲーム中セットアップ
    public void SetupForInGame(int a_characterId)
    {
		Setup(InGamePrefix + a_characterId, a_characterId);
    }

    // ゲーム中セットアップ
    public void SetupForInGame(int a_characterId, int a_head, int a_body, int a_accessory)
    {
		Setup(InGamePrefix + a_characterId, a_characterId, a_head, a_body, a_accessory);
    }

    // ゲーム外セットアップ
    public void SetupForOutGame(int a_characterId)
    {
		Setup(OutGamePrefix + a_characterId, a_characterId);
    }

    // ゲーム外セットアップ
    public void SetupForOutGame(int a_characterId, int a_head, int a_body, int a_accessory)
    {
		Setup(OutGamePrefix + a_characterId, a_characterId, a_head, a_body, a_accessory);
    }

    //------------------------------------

    public void Cleanup()
    {
		if (m_character != null)
		{
			// Attachment objects are detached and destroyed before the character object itself.
			DestroyGameObjectList(m_character.RemoveAllHeadAttachment());
			DestroyGameObjectList(m_character.RemoveAllBodyAttachment());
			DestroyGameObjectList(m_character.RemoveAllAccessoryAttachment());
			GameObject.Destroy(m_character.gameObject);
			m_character = null;
		}

        // Clearing the ids makes the next LoadHead request face and wig again even if they are
        // unchanged, because the new character instance starts without them.
        m_faceAssetId = null;
        m_wigAssetId = null;
        m_faceLoading = false;
        m_wigLoading = false;
        m_nextHeadId = -1;
        m_nextBodyId = -1;
        m_nextAccessoryId = -1;

        // Back to Init, so Update does nothing until the next Setup.
        m_state = State.Init;
    }

    public void ChangeArmour(int a_armourId)
    {
		// An unknown armour id is ignored. The armour type selects the slot, and a later call for
		// the same slot overwrites an earlier pending id.
		var armour = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(a_armourId);
        
		if (armour == null)
		{
			return;
		}
        
		switch ((BCR_Define_Character)armour.type)
		{
		case BCR_Define_Character.ARMOUR_TYPE_head:
			m_nextHeadId = a_armourId;
			break;
		case BCR_Define_Character.ARMOUR_TYPE_body:
			m_nextBodyId = a_armourId;
			break;
		case BCR_Define_Character.ARMOUR_TYPE_acces:
			m_nextAccessoryId = a_armourId;
			break;
		}
        
		// While Idle the change starts loading at once; otherwise UpdateStateIdle applies it after
		// the current load completes.
		if (m_state == State.Idle)
		{
			AcceptArmourChangeRequest();
		}
	}

	/// <summary>
	/// These return the views from the last successful LoadHead/LoadBody/LoadAccessory and are null
	/// before the first one.
	/// </summary>
	public BCR_List_ArmourView GetHeadArmourView()
	{
		return m_headParameter;
	}

	public BCR_List_ArmourView GetBodyArmourView()
	{
		return m_bodyParameter;
	}

	public BCR_List_ArmourView GetAccessoryArmourView()
	{
		return m_accessoryParameter;
	}

    //------------------------------------

    // 更新
    public void Update()
    {
        // 読み込み
        if (m_state == State.Load)
        {
            // These two checks are not else-if: when UpdateStateLoad switches to Idle,
            // UpdateStateIdle runs in the same call and starts any armour change queued during the
            // load.
            UpdateStateLoad();
        }

        // アイドル
        if (m_state == State.Idle)
        {
            UpdateStateIdle();
        }
    }

    // 準備ができているか
    public bool IsReady()
    {
        // Goes false again as soon as an armour change moves the builder back to Load.
        return m_state == State.Idle;
    }

    // 進捗度を取得
    public float GetProgress()
    {
        // Averages the progress of the slots that still have work, e.g. head 0.5 and body 1.0 with
        // no accessory work gives (0.5 + 1.0) / 2 = 0.75. The base prefab is not counted, and when
        // no slot has work the result is 1.0.
        float progress = 0;
        int count = 0;

        if (m_faceLoading || m_wigLoading || m_headAttachmentLoadRequestCount > 0)
        {
            progress += GetHeadLoadProgress();
            count++;
        }

        if (m_bodyLoadRequestCount > 0)
        {
            progress += GetBodyLoadProgress();
            count++;
        }

        if (m_accessoryLoadRequestCount > 0)
        {
            progress += GetAccessoryLoadProgress();
            count++;
        }

        return (count > 0) ? progress / count : 1.0f;
    }

    // キャラクター取得
    public GameObject GetCharacter()
    {
        // Requires an assembled character: m_character is null until UpdateStateLoad first
        // instantiates it, and again after Cleanup.
        return m_character.gameObject;
    }

    //------------------------------------------------

    private void Setup(string a_characterBaseAssetId, int a_characterId)
    {
        // パラメータを取得する
        var characterParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(a_characterId);

        // 装着しているアーマーIDを取得する
        int headId = characterParameter.first_head_armour;
        int bodyId = characterParameter.first_body_armour;
        int accessoryId = characterParameter.first_acces_armour;
        
		// ユーザーデータからアーマーを取得する
		var userDataCharacter = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		
		if (userDataCharacter.GetID() == a_characterId)
		{
			var armourList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetEquipArmours();
        
			foreach (var armour in armourList)
			{
				var armourParam = armour.GetParam();
        
				switch ((BCR_Define_Character)armourParam.type)
				{
				case BCR_Define_Character.ARMOUR_TYPE_head:
					headId = armourParam.id;
					break;
				case BCR_Define_Character.ARMOUR_TYPE_body:
					bodyId = armourParam.id;
					break;
				case BCR_Define_Character.ARMOUR_TYPE_acces:
					accessoryId = armourParam.id;
					break;
				}
			}
		}

        Setup(a_characterBaseAssetId, a_characterId, headId, bodyId, accessoryId);
    }

    private void Setup(string a_characterBaseAssetId, int a_characterId, int a_head, int a_body, int a_accessory)
    {
        // クリーンアップする
        Cleanup();

        m_characterId = a_characterId;
        m_characterBaseAssetId = a_characterBaseAssetId;

        // キャラクターのベースを読み込む
        OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(m_characterBaseAssetId, typeof(GameObject));

        // パラメータを取得する
        m_characterParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(a_characterId);

        if (m_characterParameter == null)
        {
            return;
        }

        // アーマーの読み込みを開始する
        LoadHead(a_head);
        LoadBody(a_body);
        LoadAccessory(a_accessory);

        // 読み込みステートにする
        m_state = State.Load;
    }

    //------------------------------------------------

    private void LoadHead(int a_armourId)
    {
        // If the armour view is missing, the method logs and returns with the count zeroed,
        // leaving m_headParameter and the face and wig from the previous load in place.
        m_headAttachmentLoadRequestCount = 0;

        // アーマーパラメータを取得する
        var armourParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmourView(a_armourId, m_characterId);

        if (armourParameter == null)
        {
            Debug.LogError("Not Found Armour View : id=" + a_armourId + " chara=" + m_characterId);
            return;
        }

        m_headParameter = armourParameter;

        string faceAssetId = m_characterParameter.face;
        string wigAssetId = m_characterParameter.wig;

        if (m_headParameter != null)
        {
            // "*" means the armour keeps the character's own part, e.g. a view whose face is "*"
            // leaves the character's default face.
            if (m_headParameter.face != "*")
            {
                faceAssetId = m_headParameter.face;
            }

            if (m_headParameter.wig != "*")
            {
                wigAssetId = m_headParameter.wig;
            }
        }

        // 顔を読み込む
        if (faceAssetId != m_faceAssetId)
        {
            LoadAsset(faceAssetId, typeof(BCR_Character_Face));
            m_faceAssetId = faceAssetId;
            m_faceLoading = true;
        }

        // カツラを読み込む
        if (wigAssetId != m_wigAssetId)
        {
            LoadAsset(wigAssetId, typeof(GameObject));
            m_wigAssetId = wigAssetId;
            m_wigLoading = true;
        }

        // アタッチメントを読み込む
        m_headAttachmentLoadRequestCount += LoadAttachment(m_headParameter);
    }

    private bool IsHeadLoadEnd()
    {
        if (m_faceLoading && !IsAssetLoadEnd(m_faceAssetId))
        {
            return false;
        }

        if (m_wigLoading && !IsAssetLoadEnd(m_wigAssetId))
        {
            return false;
        }

        if ((m_headAttachmentLoadRequestCount > 0) && !IsAttachmentLoadEnd(m_headParameter))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The divisor counts the head attachment requests plus one for each of face and wig still
    /// pending, e.g. face at 1.0 and two attachments at 0.5 each gives (1.0 + 0.5 + 0.5) / 3 ≈
    /// 0.67. Empty attachment slots add 0.
    /// </summary>
    private float GetHeadLoadProgress()
    {
        float progress = 0;
        int count = m_headAttachmentLoadRequestCount;

        if (m_faceLoading)
        {
            progress += GetAssetLoadProgress(m_faceAssetId);
            count++;
        }

        if (m_wigLoading)
        {
            progress += GetAssetLoadProgress(m_wigAssetId);
            count++;
        }

        progress += GetAttachmentLoadProgress(m_headParameter);

        return (count > 0) ? progress / count : 1.0f;
    }

    //------------------------------------------------

    private void LoadBody(int a_armourId)
    {
        // Unlike face and wig, the body asset is requested on every call, even when it is
        // unchanged.
        m_bodyLoadRequestCount = 0;

        // アーマーパラメータを取得する
        var armourParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmourView(a_armourId, m_characterId);

        if (armourParameter == null)
        {
            Debug.LogError("Not Found Armour View : id=" + a_armourId + " chara=" + m_characterId);
            return;
        }

        m_bodyParameter = armourParameter;

        string bodyAssetId = m_characterParameter.body;

        if ((m_bodyParameter != null) && (m_bodyParameter.body != "*"))
        {
            bodyAssetId = m_bodyParameter.body;
        }

        // ボディを読み込み
        m_bodyAssetId = bodyAssetId;

        // e.g. a body asset plus two attachments gives a count of 3; an empty body id adds 0.
        m_bodyLoadRequestCount += LoadAsset(m_bodyAssetId, typeof(BCR_Character_Body));

        // アタッチメントを読み込む
        m_bodyLoadRequestCount += LoadAttachment(m_bodyParameter);
    }

    private bool IsBodyLoadEnd()
    {
        // With a zero count the body is treated as finished without asking the manager.
        if (m_bodyLoadRequestCount > 0)
        {
            if (!IsAssetLoadEnd(m_bodyAssetId))
            {
                return false;
            }

            if (!IsAttachmentLoadEnd(m_bodyParameter))
            {
                return false;
            }
        }

        return true;
    }

    private float GetBodyLoadProgress()
    {
        float progress = 0;
        progress += GetAssetLoadProgress(m_bodyAssetId);
        progress += GetAttachmentLoadProgress(m_bodyParameter);
        // Divides the summed progress by the request count, e.g. body at 1.0 and two attachments
        // at 0.5 each gives 2.0 / 3 ≈ 0.67.
        return (m_bodyLoadRequestCount > 0) ? progress / m_bodyLoadRequestCount : 1.0f;
    }

    //------------------------------------------------

    private void LoadAccessory(int a_armourId)
    {
        // Accessories have no base asset of their own, so only the attachments are requested.
        m_accessoryLoadRequestCount = 0;

        // アーマーパラメータを取得する
        var armourParameter = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmourView(a_armourId, m_characterId);

        if (armourParameter == null)
        {
            Debug.LogError("Not Found Armour View : id=" + a_armourId + " chara=" + m_characterId);
            return;
        }

        m_accessoryParameter = armourParameter;

        // アタッチメントを読み込み
        m_accessoryLoadRequestCount = LoadAttachment(m_accessoryParameter);
    }

    private bool IsAccessoryLoadEnd()
    {
        if ((m_accessoryLoadRequestCount > 0) && !IsAttachmentLoadEnd(m_accessoryParameter))
        {
            return false;
        }

        return true;
    }

    private float GetAccessoryLoadProgress()
    {
        float progress = GetAttachmentLoadProgress(m_accessoryParameter);
        return (m_accessoryLoadRequestCount > 0) ? progress / m_accessoryLoadRequestCount : 1.0f;
    }

    //------------------------------------------------

    private int LoadAttachment(BCR_List_ArmourView a_armourParameter)
    {
        // An armour view has five fixed attachment slots; empty ones are skipped and only the
        // requests actually issued are counted.
        int requestCount = 0;

        requestCount += LoadAsset(a_armourParameter.attachment1, typeof(GameObject));
        requestCount += LoadAsset(a_armourParameter.attachment2, typeof(GameObject));
        requestCount += LoadAsset(a_armourParameter.attachment3, typeof(GameObject));
        requestCount += LoadAsset(a_armourParameter.attachment4, typeof(GameObject));
        requestCount += LoadAsset(a_armourParameter.attachment5, typeof(GameObject));

        return requestCount;
    }

    /// <summary>
    /// Empty slots pass, because IsAssetLoadEnd treats empty ids as finished.
    /// </summary>
    private bool IsAttachmentLoadEnd(BCR_List_ArmourView a_armourParameter)
    {
        if (!IsAssetLoadEnd(a_armourParameter.attachment1))
        {
            return false;
        }

        if (!IsAssetLoadEnd(a_armourParameter.attachment2))
        {
            return false;
        }

        if (!IsAssetLoadEnd(a_armourParameter.attachment3))
        {
            return false;
        }

        if (!IsAssetLoadEnd(a_armourParameter.attachment4))
        {
            return false;
        }

        if (!IsAssetLoadEnd(a_armourParameter.attachment5))
        {
            return false;
        }

        return true;
    }

    private float GetAttachmentLoadProgress(BCR_List_ArmourView a_armourParameter)
    {
        float progress = 0;

        progress += GetAssetLoadProgress(a_armourParameter.attachment1);
        progress += GetAssetLoadProgress(a_armourParameter.attachment2);
        progress += GetAssetLoadProgress(a_armourParameter.attachment3);
        progress += GetAssetLoadProgress(a_armourParameter.attachment4);
        progress += GetAssetLoadProgress(a_armourParameter.attachment5);

        return progress;
    }

    //------------------------------------------------

    // アセットを読み込む
    private int LoadAsset(string a_assetId, System.Type a_type)
    {
        // Returns 1 when a request is issued and 0 for a null or empty id; callers add these up as
        // their request counts.
        if (!string.IsNullOrEmpty(a_assetId))
        {
            OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(a_assetId, a_type);
            return 1;
        }
        return 0;
    }

    // 読み込みが終了しているかチェックする
    private bool IsAssetLoadEnd(string a_assetId)
    {
        // An empty id, or one the manager has no request for, counts as finished, so absent parts
        // never block the load.
        if (!string.IsNullOrEmpty(a_assetId))
        {
            var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(a_assetId);

            if (assetRequest != null)
            {
                return assetRequest.IsDone();
            }
        }
        return true;
    }

    // 読み込みの進捗度を取得する
    private float GetAssetLoadProgress(string a_assetId)
    {
        // An empty or unknown id contributes 0 to a progress sum.
        if (!string.IsNullOrEmpty(a_assetId))
        {
            var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(a_assetId);

            if (assetRequest != null)
            {
                return assetRequest.GetProgress();
            }
        }

        return 0;
    }

    //-------------------------------------------------------

    private void UpdateStateLoad()
    {
        // Nothing is applied until every outstanding request is done, so all parts appear together
        // in one step.
        if (!IsLoadEnd())
        {
            return;
        }

        // The base prefab is instantiated once per Setup; later armour changes reuse the same
        // instance.
        if (m_character == null)
        {
            var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(m_characterBaseAssetId);

            if (assetRequest != null)
            {
                m_character = (GameObject.Instantiate(assetRequest.GetAsset()) as GameObject).GetComponent<BCR_Character_Custom>();
                assetRequest.UnloadRequest();
            }
        }

        // A new face or wig also rebuilds the head attachments, even when the head armour has no
        // attachments of its own.
        bool updateHeadAttachment = false;

        // 顔
        if (m_faceLoading)
        {
            if (!string.IsNullOrEmpty(m_faceAssetId))
            {
                var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(m_faceAssetId);

                if (assetRequest != null)
                {
                    m_character.SetFace(assetRequest.GetAsset() as BCR_Character_Face);
                    assetRequest.UnloadRequest();
                }
            }
            else
            {
                m_character.SetFace(null);
            }

            m_faceLoading = false;
            updateHeadAttachment = true;
        }

        // カツラ
        if (m_wigLoading)
        {
            // SetWig returns the wig it replaced, which is destroyed below; setting null removes
            // the current wig.
            BCR_Character_Wig old = null;
            if (!string.IsNullOrEmpty(m_wigAssetId))
            {
                var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(m_wigAssetId);

                if (assetRequest != null)
                {
		            var wigObject = (GameObject.Instantiate(assetRequest.GetAsset()) as GameObject).GetComponent<BCR_Character_Wig>();
		            old = m_character.SetWig(wigObject);
                    assetRequest.UnloadRequest();
                }
            }
            else
            {
                old = m_character.SetWig(null);
            }

            if (old != null)
            {
                GameObject.Destroy(old.gameObject);
            }

            m_wigLoading = false;
            updateHeadAttachment = true;
        }

        // Existing head attachments are always removed before the new ones are attached, so
        // repeated changes never stack.
        if (updateHeadAttachment || (m_headAttachmentLoadRequestCount > 0))
        {
            // いったん頭のアタッチメントを削除する
            var list = m_character.RemoveAllHeadAttachment();

            DestroyGameObjectList(list);

            // 新しいアタッチメントを装着する
            SetupHeadArmourAttachment(m_headParameter);

            // Zeroing the counts marks each slot as applied, so GetProgress and the next load
            // check skip it.
            m_headAttachmentLoadRequestCount = 0;
        }

        if (m_bodyLoadRequestCount > 0)
        {
            if (!string.IsNullOrEmpty(m_bodyAssetId))
            {
                var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(m_bodyAssetId);

                if (assetRequest != null)
                {
                    var body = assetRequest.GetAsset() as BCR_Character_Body;
                    m_character.SetBody(body);
                    assetRequest.UnloadRequest();
                }
            }
            else
            {
                // An empty body id removes the body; body attachments are rebuilt in either case.
                m_character.SetBody(null);
            }

            // いったんボディのアタッチメントを削除する
            var list = m_character.RemoveAllBodyAttachment();

            DestroyGameObjectList(list);

            // 新しいアタッチメントを装着する
            SetupBodyArmourAttachment(m_bodyParameter);

            m_bodyLoadRequestCount = 0;
        }

        if (m_accessoryLoadRequestCount > 0)
        {
            // いったんアクセサリのアタッチメントを削除する
            var list = m_character.RemoveAllAccessoryAttachment();

            DestroyGameObjectList(list);

            // 新しいアタッチメントを装着する
            SetupAccessoryArmourAttachment(m_accessoryParameter);

            m_accessoryLoadRequestCount = 0;
        }

        // フードを表示するか
        bool IsVisibleHood = (((m_headParameter == null) || (m_headParameter.hood != 0)) && ((m_bodyParameter == null) || (m_bodyParameter.hood != 0)) && ((m_accessoryParameter == null) || (m_accessoryParameter.hood != 0)));
        m_character.SetHoodVisible(IsVisibleHood);

        // Entering Idle lets the same Update call start any queued armour change.
        m_state = State.Idle;
    }

    private void SetupHeadArmourAttachment(BCR_List_ArmourView a_armour)
    {
        SetupArmourAttachment(BCR_Define_Character.ARMOUR_TYPE_head, a_armour);
    }

    private void SetupBodyArmourAttachment(BCR_List_ArmourView a_armour)
    {
        SetupArmourAttachment(BCR_Define_Character.ARMOUR_TYPE_body, a_armour);
    }

    private void SetupAccessoryArmourAttachment(BCR_List_ArmourView a_armour)
    {
        SetupArmourAttachment(BCR_Define_Character.ARMOUR_TYPE_acces, a_armour);
    }

    private void SetupArmourAttachment(BCR_Define_Character a_armourType, BCR_List_ArmourView a_armour)
    {
        // The stored attach point numbers are cast to BCR_Character_Custom.AttachPoint, so they
        // must match that enum's values.
        SetArmourAttachment(a_armourType, a_armour.attachment1, (BCR_Character_Custom.AttachPoint)a_armour.attachment1_point);
        SetArmourAttachment(a_armourType, a_armour.attachment2, (BCR_Character_Custom.AttachPoint)a_armour.attachment2_point);
        SetArmourAttachment(a_armourType, a_armour.attachment3, (BCR_Character_Custom.AttachPoint)a_armour.attachment3_point);
        SetArmourAttachment(a_armourType, a_armour.attachment4, (BCR_Character_Custom.AttachPoint)a_armour.attachment4_point);
        SetArmourAttachment(a_armourType, a_armour.attachment5, (BCR_Character_Custom.AttachPoint)a_armour.attachment5_point);
    }

    private void SetArmourAttachment(BCR_Define_Character a_armourType, string a_assetId, BCR_Character_Custom.AttachPoint a_attachPoint)
    {
        // When the manager holds no request for the id, the slot is skipped and nothing is
        // attached.
        var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(a_assetId);

        if (assetRequest == null)
        {
            return;
        }

        var attachment = GameObject.Instantiate(assetRequest.GetAsset()) as GameObject;

        switch (a_armourType)
        {
        case BCR_Define_Character.ARMOUR_TYPE_head:
            m_character.SetHeadAttachment(attachment, a_attachPoint);
            break;

        case BCR_Define_Character.ARMOUR_TYPE_body:
            m_character.SetBodyAttachment(attachment, a_attachPoint);
            break;

        case BCR_Define_Character.ARMOUR_TYPE_acces:
            m_character.SetAccessoryAttachment(attachment, a_attachPoint);
            break;
        }
        
        assetRequest.UnloadRequest();
    }

    private void DestroyGameObjectList(List<GameObject> a_list)
    {
        // Destroys every object in the list, such as those returned by the RemoveAll* calls.
        foreach (var obj in a_list)
        {
            DestroyGameObjectList(obj);
        }
    }

    private void DestroyGameObjectList(GameObject a_object)
    {
        GameObject.Destroy(a_object);
    }

    // 読み込みが終了しているかチェックする
    private bool IsLoadEnd()
    {
        // キャラクター自体
        if (m_character == null)
        {
            var assetRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetAssetRequest(m_characterBaseAssetId);
            if (!assetRequest.IsDone())
            {
                return false;
            }
        }

        // 顔とカツラ
        if (!IsHeadLoadEnd())
        {
            return false;
        }

        // ボディ
        if (!IsBodyLoadEnd())
        {
            return false;
        }

        // アクセサリ
        if (!IsAccessoryLoadEnd())
        {
            return false;
        }

        return true;
    }

    //-------------------------------------------------------

    private void UpdateStateIdle()
    {
        AcceptArmourChangeRequest();
    }

    /// <summary>
    /// Each pending id is loaded, reset to -1 and moves the builder to Load; slots with no pending
    /// change keep what they already have.
    /// </summary>
    private void AcceptArmourChangeRequest()
    {
        // 頭
        if (m_nextHeadId >= 0)
        {
            LoadHead(m_nextHeadId);
            m_nextHeadId = -1;
            m_state = State.Load;
        }

        // ボディ
        if (m_nextBodyId >= 0)
        {
            LoadBody(m_nextBodyId);
            m_nextBodyId = -1;
            m_state = State.Load;
        }

        // アクセサリ
        if (m_nextAccessoryId >= 0)
        {
            LoadAccessory(m_nextAccessoryId);
            m_nextAccessoryId = -1;
            m_state = State.Load;
        }
    }
}
