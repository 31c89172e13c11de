/*
 * Shows one player's row on a match result screen. Setup fills the labels from the matching-user
 * and result-user data, spawns an equipment box under a locator and leaves the row fully
 * transparent. The caller then plays the slide-in or slide-out clips and polls IsPlayingAnimation.
 * EndAnimation puts the row in its final place and turns the box's collider back on. The character
 * texture comes from the caller through Data and is cleared from the UITexture when the row is
 * destroyed.
 */
using System;
using BCR;
using BCR.Network.WsTask;

public class BCR_UIResultRank : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Input for Setup: mbMatchingUser supplies name, title, character, level, battle power and
    /// equipment, and mbResultUser supplies the rank.
    /// </summary>
    public class Data
    {
        public BCR_UIResultRank mResultRank = null;
        public UnityEngine.Texture mTexture = null;
        public WsMbMatchingUser mbMatchingUser = null;
        public WsMbResultUser mbResultUser = null;
        public bool isGood = false;
        public bool isRequestFriend = false;
    }

    /// <summary>
    /// Inspector references to the widgets that Setup fills in.
    /// </summary>
    [System.Serializable]
    struct UserData
    {
        public UnityEngine.Transform root;
        public OBMEREX_UILabel userTitleLabel;
        public OBMEREX_UILabel userNameLabel;
        public UISprite rankIcon;
        public UISprite crownIcon;
        public UITexture charaTex;
        public OBMEREX_UILabel charaNameLabel;
        public OBMEREX_UILabel charaLvLabel;
        public OBMEREX_UILabel charaTotalPowerLabel;
    }

    [UnityEngine.SerializeField]
    AnimatedAlpha m_animatedAlpha;
    [UnityEngine.SerializeField]
    UserData m_userData;
    [UnityEngine.SerializeField]
    UnityEngine.Animation m_animation;
    [UnityEngine.SerializeField]
    UnityEngine.Transform m_equipmentBoxLocator = null;
    [UnityEngine.SerializeField]
    UnityEngine.GameObject m_equipmentBoxPrefab = null;

    Data m_data;
    BCR_UIEquipmentBox m_equipmentBox = null;

    /// <summary>
    /// Valid only after Setup, because m_data is assigned nowhere else.
    /// </summary>
    public int GetRank()
    {
        return m_data.mbResultUser.rank;
    }

    void OnDestroy()
    {
        // Drops the widget's reference to the texture handed in through Data; this component never
        // creates that texture itself.
        m_userData.charaTex.mainTexture = null;
	}

    public void Setup(Data _data, UIScrollView _scrollView)
    {
        m_data = _data;

        BCR_ParamMessageManager messageManager =
            OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

        m_userData.userNameLabel.text = m_data.mbMatchingUser.name;
        // The sprite name is built from the rank number, so rank 2 gives "UIEffect_Rank2" and a
        // sprite must exist for every rank that can occur.
        m_userData.rankIcon.spriteName = "UIEffect_Rank" + m_data.mbResultUser.rank.ToString();

        var titleData =
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle(m_data.mbMatchingUser.title);
        // If no title is found for the id, the title label keeps whatever text it already had.
        if (titleData != null)
        {
            m_userData.userTitleLabel.text = messageManager.GetMessage(BCR_ParamMessageManager.Sheet.Title, titleData.name_key);
        }

        var charaData = 
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(m_data.mbMatchingUser.chara);

        m_userData.charaNameLabel.text = messageManager.GetMessage(BCR_ParamMessageManager.Sheet.Character, charaData.key_name);
        
        string messageLv = messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");
        // The localized level template holds a [VALUE] placeholder, so a clv of 12 puts "12" in
        // its place.
        m_userData.charaLvLabel.text = messageLv.Replace("[VALUE]", m_data.mbMatchingUser.clv.ToString());
        
        m_userData.charaTex.mainTexture = m_data.mTexture;

        m_userData.charaTotalPowerLabel.text = m_data.mbMatchingUser.GetBattlePower().ToString();

        // Each Setup call instantiates a new equipment box.
        m_equipmentBox = CreateEquipmentBox();

        m_equipmentBox.Setup(
            m_data.mbMatchingUser.chara,
            _data.mbMatchingUser.eq_loadouts,
            _data.mbMatchingUser.eq_armours,
            false,
            false
        );
        m_equipmentBox.SetCollider(false); // コライダー不要に
        m_equipmentBox.SetDragScrollView(_scrollView); // 親のスクロールビューでスクロールする必要あるから渡しとく

        // EndAnimation is the only method here that raises the alpha back to 1.
        SetAlpha(0.0f);
    }

    public void SetCrown()
    {
        m_userData.crownIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Final layout after the animations or a skip: moves the row to _posX, resets the root to the
    /// origin, makes it opaque and lets the equipment box take input again.
    /// </summary>
    public void EndAnimation(float _posX)
    {
        SetAlpha(1.0f);
        transform.localPosition = new UnityEngine.Vector3(_posX, 0, 0);
        m_userData.root.localPosition = UnityEngine.Vector3.zero;
        m_equipmentBox.SetCollider(true);
    }

    public void PlaySlideInAnimation()
    {
        m_equipmentBox.SetAlpha(1.0f);
        // Rewinding normalizedTime to 0 makes a repeated Play start from the first frame.
        m_animation["BCF_Result_SlideIn_anim"].normalizedTime = 0f;
        m_animation.Play("BCF_Result_SlideIn_anim");
    }

    public void PlaySlideOutAnimation()
    {
        m_animation["BCF_Result_SlideOut_anim"].normalizedTime = 0f;
        m_animation.Play("BCF_Result_SlideOut_anim");
    }

    public bool IsPlayingAnimation(){
        return m_animation.isPlaying;
    }

    /// <summary>
    /// Instantiates the prefab under the locator with zero position and unit scale so parenting
    /// leaves its layout unchanged; the prefab is expected to carry BCR_UIEquipmentBox.
    /// </summary>
    BCR_UIEquipmentBox CreateEquipmentBox()
    {
        UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(m_equipmentBoxPrefab) as UnityEngine.GameObject;
        obj.transform.parent = m_equipmentBoxLocator;
        obj.transform.localPosition = UnityEngine.Vector3.zero;
        obj.transform.localScale = UnityEngine.Vector3.one;
        
        var eBox = obj.GetComponent<BCR_UIEquipmentBox>();
        return eBox;
    }

    void SetAlpha(float _alpha)
    {
        m_animatedAlpha.alpha = _alpha;
    }
}
