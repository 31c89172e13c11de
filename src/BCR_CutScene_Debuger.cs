/*
 * Keeps cut-scene objects under a child transform named "ObjectRoot". LoadAsset copies a prefab
 * under that root at a local position and rotation, and DeleteAsset destroys every child of the
 * root. Both methods look the root up again on each call and stop with a warning if it is missing.
 * SetUp fills the asset manager reference from the scene only when the inspector left it empty.
 */
using UnityEngine;

/*-----------------------------------

	標準でオブジェクトをロードする

 -----------------------------------*/
public class BCR_CutScene_Debuger : OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Debuger>
{
	// アセットマネージャーのプレファブ
	[SerializeField]
	protected BCR_CutScene_AssetManager m_asset;

	// オブジェクトルート
	protected Transform	m_root_obj;

	/*---------------------------------------*/
	public BCR_CutScene_AssetManager AssetList
	{
		get { return m_asset; }
		set { m_asset = value; }
	}

	/*---------------------------------------
		初期化
	 *---------------------------------------*/
	public void SetUp()
	{
		if( m_asset == null ){
			// FindObjectOfType returns the first active instance in the loaded scenes, or null if
			// there is none, in which case m_asset stays null.
			m_asset = FindObjectOfType(typeof(BCR_CutScene_AssetManager)) as BCR_CutScene_AssetManager;
		}
	}

	/*---------------------------------------
		アセットロード
		※手動
	 *---------------------------------------*/
	public void Load( Object origin )
	{
	}

	/*---------------------------------------
		エディター限定
	 *---------------------------------------*/
	public void LoadAsset( Object origin, Vector3 position, Quaternion rotation, string _name="" )
	{
		// Because the lookup happens on every call, renaming or removing the child makes this
		// method log a warning and return without creating anything.
		m_root_obj = transform.FindChild( "ObjectRoot" );
		if( m_root_obj == null ){
			Debug.LogWarning( "warning : root is not found" );
			return;
		}

		// origin must be a GameObject, because for any other Object the cast gives null and the
		// lines below fail.
		GameObject obj = GameObject.Instantiate(origin) as GameObject;
		if( !string.IsNullOrEmpty( _name ) ){
			obj.name = _name;
		}
		obj.transform.parent = m_root_obj;
		// These are set after parenting, so position and rotation are relative to ObjectRoot, not
		// to world space.
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
	}

	/*---------------------------------------
		エディター限定
	 *---------------------------------------*/
	public void DeleteAsset()
	{
		m_root_obj = transform.FindChild( "ObjectRoot" );
		if( m_root_obj == null ){
			Debug.LogWarning( "warning : root is not found" );
			return;
		}

		// The count is read once because each DestroyImmediate shrinks childCount at once. Always
		// removing index 0 then reaches every child: with 3 children, GetChild(0) is destroyed
		// three times.
		int count = m_root_obj.childCount;

		for( int i = 0; i < count; ++i )
		{
			DestroyImmediate( m_root_obj.GetChild(0).gameObject );
		}
	}
}
