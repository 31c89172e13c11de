using UnityEngine;

/// <summary>
/// ユーザーデータ:アイテム
/// </summary>
public class BCR_UserData_Item {
	public enum ItemType { CAPACITY_UP = 5 }		// BCR_List_Item.type
	private BCR.Network.Task.UserItem m_data = new BCR.Network.Task.UserItem();	// データ
	private BCR_List_Item m_param;					// マスタ

	private string m_name;							// 名称
	private string m_help;							// 説明

	// <summary>
	// コンストラクタ
	// </summary>
	public BCR_UserData_Item( BCR.Network.Task.UserItem data ) {
		// The master lookup runs at construction, so name and help are ready once built. If the id
		// has no master item, m_param is null and name and help stay null.
		m_data = data;
		OnParamReload();
	}
	/// <summary>
	/// データIDを返す
	/// </summary>
	/// <returns>データID</returns>
	public int GetID() { return m_data.id; }
	/// <summary>
	/// 所持数を返す
	/// </summary>
	/// <returns>所持数</returns>
	public int GetNum() { return m_data.num; }
	/// <summary>
	/// 名称を返す
	/// </summary>
	/// <returns>名称</returns>
	public string GetName() { return m_name; }
	/// <summary>
	/// ヘルプを返す
	/// </summary>
	/// <returns>ヘルプ</returns>
	public string GetHelp() { return m_help; }
	/// <summary>
	/// マスタデータを返す
	/// </summary>
	/// <returns>マスタデータ</returns>
	public BCR_List_Item GetParam() {
		return m_param;
	}

	/// <summary>
	/// パラメータリロード
	/// </summary>
	public void OnParamReload() {
		m_param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem( m_data.id );
		if( m_param == null ) {
			return;
		}

		// メッセージ
		m_name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, m_param.key_name );
		m_help = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, m_param.key_help );
	}
}
