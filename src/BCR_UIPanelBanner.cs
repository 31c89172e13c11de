/*
 * Shows one banner and reacts to taps on it, based on the data passed to Setup. Setup either hands
 * a named asset to the request image or, for assets marked with an image token, starts a WWW
 * download. Update polls that download each frame until it finishes, then applies the texture or
 * reveals the fallback label. OnButton reads the stored function and argument strings to open a
 * web view, a browser, a scene or a popup window. The information popup sends a network request,
 * and both of its callbacks restore input. Play and PlayReverse drive the alpha tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バナー単体。
/// </summary>
public class BCR_UIPanelBanner : MonoBehaviour {

    #region エディタ用変数

    // 画像
    [SerializeField]
    private BCR_UIRequestImage m_image;

    // ラベル
    [SerializeField]
    private UILabel m_label;

    // アルファ
    public TweenAlpha m_alpha;

    #endregion

    // DATA
    BCR_UIBannerSlide.BannerJson m_data;

    // インフォメーション
    private BCR_Information m_information;

    // 画像読み込み
    private WWW m_www;

    /// <summary>
    /// Information id taken from arg2 when the information window is requested;
    /// NetworkInformationComplete uses it to pick the matching entry from the response.
    /// </summary>
    private int m_infomation_id;

    /// <summary>
    /// 開始。
    /// </summary>
    private void Start() {
    }

    /// <summary>
    /// セットアップ。
    /// </summary>
    public void Setup(BCR_UIBannerSlide.BannerJson _data) {
        if (_data == null) {
            // With null data nothing changes, so m_data keeps its previous value and OnButton
            // still acts on that.
            return;
        }

        m_data = _data;

        const string stEscapeWord = "[IMG]";

        // The label is hidden up front and is shown again only by Update, when a server download
        // fails.
        m_label.gameObject.SetActive(false);

        // An asset containing the token anywhere is treated as a server image, and the token is
        // stripped to get the file name, e.g. "[IMG]foo.png" gives "foo.png".
        if (m_data.asset.IndexOf(stEscapeWord) >= 0) {
            // サーバー上の画像の場合。

            string imageName = m_data.asset.Replace(stEscapeWord, string.Empty);

            string assetUrl = string.Empty;
            // Without a login no download starts, m_www stays null and the image is left as it
            // was.
            if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn()) {
                assetUrl = OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetAssetUrl();
                // Two trailing path segments are cut off the asset URL and "/IMG/" is appended, so
                // a URL ending in ".../base/dir/file" becomes ".../base/IMG/" before the image
                // name is added.
                int urlIdx = assetUrl.LastIndexOf("/");
                assetUrl = assetUrl.Remove(urlIdx);
                urlIdx = assetUrl.LastIndexOf("/");
                assetUrl = assetUrl.Remove(urlIdx);
                assetUrl += "/IMG/";

                m_www = new WWW(assetUrl + imageName);
            }
        } else {
            // Other assets are loaded by name through the request image component, and m_www is
            // not touched.
            m_image.RequestTexture(m_data.asset);
        }
    }

    /// <summary>
    /// 画像読み込みの監視。
    /// </summary>
    private void Update() {
        if (m_www == null) {
            return;
        }

        // Polled once per frame; nothing happens until the download has finished.
        if (!m_www.isDone) {
            return;
        }


        // エラー
        if (!string.IsNullOrEmpty(m_www.error)) {
            Debug.LogError(" Banner Image Load Error.\n"
                                      + "URL = " + m_www.url + "\n"
                                      + m_www.error
            );
            // On a failed download the label is shown in place of the picture.
            m_label.gameObject.SetActive(true);
        }
        else {
            // NGUI用のTexture
            var image = this.m_image.GetComponent<UITexture>();
            if (image == null) {
                Debug.LogWarning("texture is not found.");
            }
            else {
                image.mainTexture = this.m_www.texture;
            }
        }

        // Disposing and clearing the request means each download is handled once; later frames
        // return at the null check.
        m_www.Dispose();
        m_www = null;
    }

    /// <summary>
    /// 順再生。
    /// </summary>
    public void Play() {
        m_alpha.PlayForward();
    }

    /// <summary>
    /// 逆再生。
    /// </summary>
    public void PlayReverse() {
        m_alpha.PlayReverse();
    }

    /// <summary>
    /// ボタンが押された時の処理。
    /// </summary>
    public void OnButton() {
        if (m_data == null) {
            return;
        }

        // Function names must match exactly; an unknown value does nothing, as does NONE.
        switch (m_data.function) {
            case "NONE":
                break;

            case "WEBVIEW":
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.OpenWebView(m_data.arg, null);
                break;

            case "BROWSER":
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.OpenURL(m_data.arg);
                break;

            case "SCENE":
                // The argument must name a SCENE_ID member, because Enum.Parse throws for any
                // other text.
                var sceneId = (BCR_SceneManager.SCENE_ID)Enum.Parse(typeof(BCR_SceneManager.SCENE_ID), m_data.arg);
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(sceneId,
                                                                                BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
                                                                                BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY
                );
                break;

            case "WINDOW":
                try {
                    // The argument is parsed as a window number. Non-numeric text throws and is
                    // only logged by the outer catch, and numbers without a case do nothing.
                    var type = int.Parse(m_data.arg);
                    switch (type) {
                        // ショップ。
                        case 2:
                            BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, null, BCR_Popup_Shop.ShopTab.Gold);
                            break;

                        // インフォメーション。
                        case 1002:
                            try {
                                // arg2 holds the information id; if it fails to parse, the request
                                // is not sent and input stays enabled.
                                m_infomation_id = int.Parse(this.m_data.arg2);

                                if (m_information == null) {
                                    m_information = new BCR_Information();
                                }

                                // Input stays disabled until one of the two network callbacks
                                // below enables it again.
                                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
                                BCR_NetworkInterface.RequestInfomation(30,
                                                                       0,
                                                                       NetworkInformationComplete,
                                                                       NetworkInformationError
                                );
                            } catch (Exception _ex) {
                                Debug.LogError(_ex.Message);
                            }
                            break;

                        //ドロワー設定
                        case 5003:
                            // OnPopupClose is handed to the window as its callback; it closes the
                            // current popup through the popup manager.
                            BCR_PopupManager.Instance.OpenWindow5003(Vector3.zero, OnPopupClose, false);
                            break;
                        //過去の戦績
                        case 5023:
                            try {
                                // arg2 is parsed as the past record id; a parse error is logged
                                // and no window opens.
                                var pastID = int.Parse(this.m_data.arg2);
                                BCR_PopupManager.Instance.OpenWindow5023(pastID);
                            } catch (Exception _ex) {
                                Debug.LogError(_ex.Message);
                            }
                            break;

                    }
                } catch (Exception _ex) {
                    Debug.LogError(_ex.Message);
                }
                break;
        }
    }

    /// <summary>
    /// ポップアップを閉じる。
    /// </summary>
    private void OnPopupClose() {
        BCR_PopupManager.Instance.Close();
    }

    /// <summary>
    /// インフォメーション通信完了。
    /// </summary>
    void NetworkInformationComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
        // Input is enabled again before the lookup, so it is restored even when no entry matches.
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        var res = (BCR.Network.Task.TaskTopInfomation.HttpResponseParam)_res;
        // The response is cast to the top-information type and searched for the id saved in
        // OnButton; with no match no window opens.
        var data = res.infos.Find(c => c.id == m_infomation_id);

        if (data != null) {
            m_information.Open(data, Vector3.zero, null);
        }
    }

    /// <summary>
    /// インフォメーション通信失敗。
    /// </summary>
    void NetworkInformationError(int _error) {
        // The error code is not used; the only effect is enabling the input that OnButton
        // disabled.
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
    }
}
