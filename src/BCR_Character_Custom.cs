/*
 * Extends the base character so that its face, body, hood, hand skins, wig and attached objects
 * can be swapped at runtime. Each swap first destroys the material instances recorded for that
 * slot. It then points the renderer at the new mesh and shared materials and records the instances
 * read back from Renderer.materials. CollectMaterial joins the four records and OnDestroy destroys
 * them. The lists are created in Awake, so the setters work only after it has run, and attachments
 * are reparented under locators indexed by AttachPoint and tracked by category until removed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 少女隊のキャラクターに追加するコンポーネント
/// </summary>
public class BCR_Character_Custom : BCR_Character
{
    /// <summary>
    /// アタッチ可能な箇所.
    /// </summary>
    /// /// <remarks>
    /// 箇所の数値を増やして下位互換を無くさないとならないので注意.
    /// </remarks>
    public enum AttachPoint
    {
        Head,       // 頭
        Neck,       // 首
        Chest,      // 胸
        Waist,      // 腰
        Hip,        // 尻
        ShoulderL,  // 左肩
        ArmL,       // 左腕
        HandL,      // 左手
        ShoulderR,  // 右肩
        ArmR,       // 右腕
        HandR,      // 右手
        ThighL,     // 左太腿
        LegL,       // 左足
        ThighR,     // 右太腿
        LegR,       // 右足
    }

    /// <summary>
    /// アタッチポイントの数.
    /// </summary>
    public static readonly int AttachPointMax = System.Enum.GetNames( typeof( AttachPoint ) ).Length;

    /// <summary>
    /// Shared zero-length array assigned by DisableSkin so that a disabled renderer holds no
    /// materials.
    /// </summary>
    private static readonly Material[] EmptyMaterialList = new Material[0];

    [SerializeField] private SkinnedMeshRenderer m_faceRenderer;
    [SerializeField] private SkinnedMeshRenderer m_bodyRenderer;
    [SerializeField] private SkinnedMeshRenderer m_hoodRenderer;

    [SerializeField] private Transform m_wigLocator;
    /// <summary>
    /// Indexed by AttachPoint ordinal, so it needs AttachPointMax (15) entries in enum order, from
    /// Head at 0 to LegR at 14.
    /// </summary>
    [SerializeField] private Transform[] m_attachmentLocatorList;

    [SerializeField] private List<DynamicBoneCollider> m_dynamicBoneColliderList;

    /// <summary>
    /// Objects attached in each category; the Remove methods empty a whole category at once.
    /// </summary>
    private List<GameObject> m_headAttachmentList;
    private List<GameObject> m_bodyAttachmentList;
    private List<GameObject> m_accessoryAttachmentList;

    public SkinnedMeshRenderer faceRenderer
    {
        get
        {
            return m_faceRenderer;
        }
        set
        {
            m_faceRenderer = value;
        }
    }

    public SkinnedMeshRenderer bodyRenderer
    {
        get
        {
            return m_bodyRenderer;
        }
        set
        {
            m_bodyRenderer = value;
        }
    }

    public SkinnedMeshRenderer hoodRenderer
    {
        get
        {
            return m_hoodRenderer;
        }
        set
        {
            m_hoodRenderer = value;
        }
    }

    public Transform wigLocator
    {
        get
        {
            return m_wigLocator;
        }
        set
        {
            m_wigLocator = value;
        }
    }

    public Transform[] attachmentLocatorList
    {
        get
        {
            return m_attachmentLocatorList;
        }
        set
        {
            m_attachmentLocatorList = value;
        }
    }

    public List<DynamicBoneCollider> dynamicBoneColliderList
    {
        get
        {
            return m_dynamicBoneColliderList;
        }
        set
        {
            m_dynamicBoneColliderList = value;
        }
    }

    /// <summary>
    /// Material instances created for each slot; the matching setter destroys and refills each
    /// list.
    /// </summary>
    private List<Material> m_faceMaterialInstanceList;
    private List<Material> m_bodyMaterialInstanceList;
    private List<Material> m_hoodMaterialInstanceList;
    private List<Material> m_wigMaterialInstanceList;

    /// <summary>
    /// 配下の全てのマテリアルを集める.
    /// </summary>
    /// <returns>The material.</returns>
    public override List<Material> CollectMaterial()
    {
        // A new list on every call, in face, body, hood, wig order; unlike the base version it is
        // not cached.
        List<Material> materialList = new List<Material>();
        materialList.AddRange( m_faceMaterialInstanceList );
        materialList.AddRange( m_bodyMaterialInstanceList );
        materialList.AddRange( m_hoodMaterialInstanceList );
        materialList.AddRange( m_wigMaterialInstanceList );

        return materialList;
    }

    /// <summary>
    /// 顔を設定.
    /// </summary>
    /// <param name="a_face">Face.</param>
    public void SetFace( BCR_Character_Face a_face )
    {
        // Previous face instances are destroyed first so that repeated calls don't leave copies
        // behind.
        DestroyMaterial( m_faceMaterialInstanceList );

        if ( null == a_face )
        {
            // Eye and mouth materials are cleared before the renderer is emptied; this path and
            // the one below expect facialAnimation to be assigned.
            facialAnimation.SetEyesMaterial( null );
            facialAnimation.SetMouthMaterial( null );
            DisableSkin( m_faceRenderer );
            return;
        }

        m_faceRenderer.enabled = true;
        m_faceRenderer.sharedMesh = a_face.skin.mesh;
        m_faceRenderer.sharedMaterials = a_face.skin.materialList;

        // Reading materials after assigning sharedMaterials yields per-renderer instances, which
        // are recorded so they can be destroyed later.
        m_faceMaterialInstanceList.AddRange( m_faceRenderer.materials );

        BCR_Character_FacialAnimation facial = facialAnimation;

        // Cleared first so that a face without matching materials leaves none set.
        facial.SetEyesMaterial( null );
        facial.SetMouthMaterial( null );

        for ( int i = 0; i < m_faceMaterialInstanceList.Count; ++i )
        {
            Material material = m_faceMaterialInstanceList[i];

            // Materials are picked by name: one containing PUPIL goes to the eyes and one
            // containing MOUTH to the mouth; if several match, the last one in the list wins.
            if ( material.name.Contains( "PUPIL" ) )
            {
                facial.SetEyesMaterial( material );
            }

            if ( material.name.Contains( "MOUTH" ) )
            {
                facial.SetMouthMaterial( material );
            }
        }

        // A fixed 2-unit cube centred on the root replaces the mesh's bounds, so culling does not
        // depend on the swapped mesh.
        m_faceRenderer.localBounds = RendererBounds;
    }

    public void SetBody( BCR_Character_Body a_body )
    {
        DestroyMaterial( m_bodyMaterialInstanceList );

        if ( null == a_body )
        {
            DisableSkin( m_bodyRenderer );
            DisableSkin( m_hoodRenderer );
            return;
        }

        BCR_Character_Skin skin = a_body.bodySkin;

        m_bodyRenderer.enabled = true;
        m_bodyRenderer.sharedMesh = skin.mesh;
        m_bodyRenderer.sharedMaterials = skin.materialList;

        m_bodyMaterialInstanceList.AddRange( m_bodyRenderer.materials );

        m_bodyRenderer.localBounds = RendererBounds;

        skin = a_body.hoodSkin;
        // The hood is optional: without a hood skin its instances are destroyed and its renderer
        // is emptied.
        DestroyMaterial( m_hoodMaterialInstanceList );
        if ( null != skin )
        {
            m_hoodRenderer.enabled = true;
            m_hoodRenderer.sharedMesh = skin.mesh;
            m_hoodRenderer.sharedMaterials = skin.materialList;

            m_hoodMaterialInstanceList.AddRange( m_hoodRenderer.materials );

            m_hoodRenderer.localBounds = RendererBounds;
        }
        else
        {
            DisableSkin(m_hoodRenderer);
        }

        // Hand skins use shared materials only, so no instances are recorded for them.
        SetSkinList( handRendererList_L, a_body.handSkinList_L );
        SetSkinList( handRendererList_R, a_body.handSkinList_R );

        SetBodyDynamicBoneWeight( a_body.dynamicBoneWeight );
    }

    public void SetHoodVisible( bool a_visible )
    {
        // Toggles the hood object without changing its mesh or materials.
        m_hoodRenderer.gameObject.SetActive( a_visible );
    }

    private void SetSkinList( SkinnedMeshRenderer[] a_rendererList, BCR_Character_Skin[] a_skinList )
    {
        // Loops over the renderers, so the skin array must be at least as long; a null on either
        // side leaves that renderer as it is.
        for ( int i = 0; i < a_rendererList.Length; ++i )
        {
            if ( null == a_rendererList[i] || null == a_skinList[i] )
            {
                continue;
            }

            a_rendererList[i].sharedMesh = a_skinList[i].mesh;
            a_rendererList[i].sharedMaterials = a_skinList[i].materialList;
            a_rendererList[i].localBounds = RendererBounds;
        }
    }

    private void DisableSkin( SkinnedMeshRenderer a_renderer )
    {
        a_renderer.sharedMesh = null;
        a_renderer.sharedMaterials = EmptyMaterialList;
        a_renderer.enabled = false;
    }

    public BCR_Character_Wig SetWig( BCR_Character_Wig a_wig )
    {
        // The outgoing wig is detached and handed back to the caller rather than destroyed; only
        // its material instances are destroyed here.
        DestroyMaterial( m_wigMaterialInstanceList );

        BCR_Character_Wig oldWig = null;

        if ( null != wig )
        {
            wig.Detach();

            oldWig = wig;
            wig = null;
        }

        if ( null != a_wig )
        {
            // The new wig is parented to the locator, given this body's colliders and reset before
            // its renderer's material instances are recorded.
            a_wig.Attach( m_wigLocator );
            a_wig.SetDynamicBoneColliderList( m_dynamicBoneColliderList );
            a_wig.ResetDynamicBone();

            Renderer renderer = a_wig.GetRenderer();

            m_wigMaterialInstanceList.AddRange( renderer.materials );

            wig = a_wig;
        }

        // Null if no wig was attached; passing null only removes the current one.
        return oldWig;
    }

    public void SetHeadAttachment( GameObject a_attachment, AttachPoint a_attachPoint )
    {
        SetAttachment( m_headAttachmentList, a_attachment, a_attachPoint );
    }

    public List<GameObject> RemoveAllHeadAttachment()
    {
        return RemoveAllAttachment( m_headAttachmentList );
    }

    public void SetBodyAttachment( GameObject a_attachment, AttachPoint a_attachPoint )
    {
        SetAttachment( m_bodyAttachmentList, a_attachment, a_attachPoint );
    }

    public List<GameObject> RemoveAllBodyAttachment()
    {
        return RemoveAllAttachment( m_bodyAttachmentList );
    }

    public void SetAccessoryAttachment( GameObject a_attachment, AttachPoint a_attachPoint )
    {
        SetAttachment( m_accessoryAttachmentList, a_attachment, a_attachPoint );
    }

    public List<GameObject> RemoveAllAccessoryAttachment()
    {
        return RemoveAllAttachment( m_accessoryAttachmentList );
    }

    private void SetAttachment( List<GameObject> a_list, GameObject a_attachment, AttachPoint a_attachPoint )
    {
        Transform attachemntTransform = a_attachment.GetComponent<Transform>();

        // Resetting local position, rotation and scale puts the object exactly on the locator; the
        // same object added twice is listed twice.
        attachemntTransform.parent = m_attachmentLocatorList[(int)a_attachPoint];
        attachemntTransform.localPosition = Vector3.zero;
        attachemntTransform.localRotation = Quaternion.identity;
        attachemntTransform.localScale = Vector3.one;

        a_list.Add( a_attachment );
    }

    private List<GameObject> RemoveAllAttachment( List<GameObject> a_attachmentList )
    {
        // Copied before clearing so that the caller receives the objects; each one is unparented
        // to the scene root, not destroyed.
        List<GameObject> list = new List<GameObject>( a_attachmentList );

        for ( int i = 0; i < a_attachmentList.Count; ++i )
        {
            a_attachmentList[i].GetComponent<Transform>().parent = null;
        }

        a_attachmentList.Clear();

        return list;
    }

    private void DestroyMaterial( List<Material> a_materialList )
    {
        // Null slots are skipped; the list is cleared but kept for reuse.
        for ( int i = 0; i < a_materialList.Count; ++i )
        {
            if ( null != a_materialList[i] )
            {
                Object.Destroy( a_materialList[i] );
                a_materialList[i] = null;
            }
        }

        a_materialList.Clear();
    }

    protected override void Awake()
    {
        // The base Awake runs first and starts the Usual animation; the capacities below are only
        // initial sizes.
        base.Awake();

        m_headAttachmentList = new List<GameObject>( 2 );
        m_bodyAttachmentList = new List<GameObject>( 6 );
        m_accessoryAttachmentList = new List<GameObject>( 4 );

        m_faceMaterialInstanceList = new List<Material>( 3 );
        m_bodyMaterialInstanceList = new List<Material>( 1 );
        m_hoodMaterialInstanceList = new List<Material>( 1 );
        m_wigMaterialInstanceList = new List<Material>( 1 );
    }

    private void Start()
    {

    }

    protected override void Update()
    {
        base.Update();

    }

    private void OnDestroy()
    {
        // Destroys the instances of all four slots; the wig and the attachments themselves are
        // left alone.
        DestroyMaterial( m_faceMaterialInstanceList );
        m_faceMaterialInstanceList = null;

        DestroyMaterial( m_bodyMaterialInstanceList );
        m_bodyMaterialInstanceList = null;

        DestroyMaterial( m_hoodMaterialInstanceList );
        m_hoodMaterialInstanceList = null;

        DestroyMaterial( m_wigMaterialInstanceList );
        m_wigMaterialInstanceList = null;
    }
}
