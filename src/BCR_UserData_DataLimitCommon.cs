/// <summary>
/// ユーザーデータ:更新制限される共通データ
/// </summary>
public class BCR_UserData_DataLimitCommon {
	protected BCR_UserData mp_user_data;		// ユーザーデータ
	/// <summary>
	/// 0 means never received or reset by NeedUpdate, which forces a fetch.
	/// </summary>
	private int m_recive_time;			// データ受信時刻

	// <summary>
	// コンストラクタ
	// </summary>
	public BCR_UserData_DataLimitCommon( BCR_UserData udata ) { mp_user_data = udata; }

	/// <summary>
	/// 更新が必要かどうか
	/// </summary>
	/// <returns>更新が必要ならtrue</returns>
	public bool IsNeedUpdate() {
		// ログインしていない時は常に通信を行わない
		if( !OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() ) {
			return false;
		}

		// 1度もデータを受け取っていない場合は常に通信を行う
		if( m_recive_time == 0 ) {
			return true;
		}

		// 制限時間になったら通信を行う
		int last_recive_time = mp_user_data.Time().GetRealTime() - m_recive_time;
		if( 0 <= last_recive_time ) {
			return true;
		}

		return false;
	}
	/// <summary>
	/// 次回更新時に必ず更新させる
	/// </summary>
	public void NeedUpdate() {
		m_recive_time = 0;
	}

	/// <summary>
	/// 受信
	/// </summary>
	protected void Receive() {
		// データを受け取った時間を記録する
		m_recive_time = mp_user_data.Time().GetRealTime();
	}
}
