/*
 * Loads an image asset by id through the out-game manager and applies it to the UISprite or
 * UITexture on the same object. Each request moves the component from Ready to Request, and the
 * load callback OnEnd moves it to End, recording the error flag that IsEnd and IsError report.
 * While a request is pending, further requests are ignored. m_texture records which kind was
 * requested so that OnEnd knows which component to fill, and Clear, which also runs on destroy,
 * detaches both.
 */
using UnityEngine;

[AddComponentMenu( "BCR/UI/RequestImage" )]

/// <summary>
///   要求イメージ
/// </summary>
public class BCR_UIRequestImage : MonoBehaviour
{
  #region var

  [SerializeField]
  private string m_assetId;

  [SerializeField]
  private string m_imageName;

  private System.Action m_callBack = null;

  private enum State
  {
    Ready,
    Request,
    End,
  }

  private State m_state = State.Ready;

  private System.Nullable<Color> m_color = null;

  private bool m_texture = false;
  private bool m_error = false;

  #endregion

  #region property
  #endregion

  #region function

  /// <summary>
  /// 終了したか
  /// </summary>
  /// <returns>終了したか</returns>
  public bool IsEnd()
  {
    return ( m_state == State.End );
  }

  public bool IsError()
  {
    return m_error;
  }

  /// <summary>
  /// アセットIDを取得
  /// </summary>
  public string GetAssetId()
  {
    return m_assetId;
  }

  /// <summary>
  /// 破棄
  /// </summary>
  private void OnDestroy()
  {
    Clear();
  }

  /// <summary>
  /// リクエスト
  /// </summary>
  public void Request()
  {
    Request( m_assetId, m_imageName );
  }

  /// <summary>
  /// リクエスト
  /// </summary>
  public void RequestTexture()
  {
    RequestTexture( m_assetId );
  }

  /// <summary>
  /// リクエスト
  /// </summary>
  /// <param name="_assetId">アセットID</param>
  public void RequestTexture( string _assetId )
  {
    if( m_state == State.Request ) {
      return;
    }
    // An empty id is ignored without touching the state, so IsEnd keeps its previous answer.
    if( string.IsNullOrEmpty( _assetId ) ) {
      return;
    }

    // The id is stored before loading, so GetAssetId reports the new id even while the load is
    // still running.
    m_assetId = _assetId;
    m_state = State.Request;
    m_texture = true;
    OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.LoadAsset( m_assetId, typeof( Texture ), OnEnd );
  }


  /// <summary>
  /// リクエスト
  /// </summary>
  /// <param name="_assetId">アセットID</param>
  /// <param name="_imageName">イメージ名</param>
  public void Request( string _assetId, string _imageName )
  {
    // The overloads chain down to the four-argument form, passing null for any colour or callback
    // that is left out.
    Request( _assetId, _imageName, null );
  }

  /// <summary>
  /// リクエスト
  /// </summary>
  /// <param name="_assetId">アセットID</param>
  /// <param name="_imageName">イメージ名</param>
  /// <param name="_callBack">コールバック</param>
  public void Request( string _assetId, string _imageName, System.Action _callBack )
  {
    Request( _assetId, _imageName, null, _callBack );
  }

  /// <summary>
  /// リクエスト
  /// </summary>
  /// <param name="_assetId">アセットID</param>
  /// <param name="_imageName">イメージ名</param>
  /// <param name="_color">色</param>
  /// <param name="_callBack">コールバック</param>
  public void Request( string _assetId, string _imageName, System.Nullable<Color> _color, System.Action _callBack )
  {
    if( m_state == State.Request ) {
      return;
    }
    // Both the atlas id and the sprite name are required; if either is empty, the component is
    // left untouched.
    if( string.IsNullOrEmpty( _assetId ) || string.IsNullOrEmpty( _imageName ) ) {
      return;
    }

    m_assetId = _assetId;
    m_imageName = _imageName;
    // A null colour keeps the sprite's existing colour when the atlas arrives.
    m_color = _color;
    m_callBack = _callBack;
    m_state = State.Request;
    m_texture = false;
    OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.LoadAsset( m_assetId, typeof( UIAtlas ), OnEnd );
  }

  /// <summary>
  /// クリア
  /// </summary>
  public void Clear()
  {
    // Only the asset references on this GameObject's components are cleared; the sprite name and
    // colour stay as they were set.
    UISprite sprite = this.GetComponent<UISprite>();
    if( sprite != null ) {
      sprite.atlas = null;
    }
    UITexture texture = this.GetComponent<UITexture>();
    if( texture != null ) {
      texture.mainTexture = null;
    }
  }

  /// <summary>
  /// 終了通知
  /// </summary>
  /// <param name="_asset">アセット</param>
  /// <param name="_error">エラー</param>
  private void OnEnd( UnityEngine.Object _asset, bool _error )
  {
    // The state and error flag are set before the null check. A load that returns no asset
    // therefore still counts as ended and IsError reports it, but the callback does not run.
    m_error = _error;
    m_state = State.End;

    if( _asset == null ) {
      return;
    }

    if( m_texture == false ) {
      UISprite sprite = this.GetComponent<UISprite>();
      if( sprite == null ) {
        Debug.LogWarning( "sprite is not found." );
        return;
      }
      UIAtlas atlas = _asset as UIAtlas;
      sprite.atlas = atlas;
      sprite.spriteName = m_imageName;

      if( m_color != null ) {
        sprite.color = m_color.Value;
      }

    } else {
      UITexture texture = this.GetComponent<UITexture>();
      if( texture == null ) {
        Debug.LogWarning( "texture is not found." );
        return;
      }
      Texture tex = _asset as Texture;
      texture.mainTexture = tex;
    }
    // The callback runs only after an asset has been applied to an existing component.
    if( m_callBack != null ) {
      m_callBack();
    }
  }
  #endregion
}
