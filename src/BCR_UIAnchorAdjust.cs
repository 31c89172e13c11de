/*
 * Moves a top-anchored widget down by a screen-dependent offset and can also rescale the object to
 * fit the screen while keeping the layout's aspect ratio. The base class calls Initialize from
 * Awake, which caches the UIAnchor and applies the offset once. It then calls Adjust whenever the
 * screen size changes, a status-bar notification arrives or m_Adjust is set. Adjust rescales
 * first, unless m_IgnoreScale is set, and then reapplies the anchor offset.
 */
using UnityEngine;

/// <summary>
/// アンカー調節用のやつ.
/// </summary>
[AddComponentMenu("BCR/UI/AnchorAdjust")]
[ExecuteInEditMode]
public class BCR_UIAnchorAdjust : BCR_UIAdjustBase
{
    //============================================
    // 定数
    //============================================
    private const float BCR_STATUS_BAR_SIZE = 77;


    /// <summary>
    /// 上部オフセットタイプ.
    /// </summary>
    public enum TYPE
    {
        /// <summary>
        /// デバイスバー.
        /// </summary>
        DEVICE_BAR,
        /// <summary>
        /// BCR正規のステータスバー.
        /// </summary>
        BCR_STATUS_BAR,
        /// <summary>
        /// 無し.
        /// </summary>
        NONE,
    }

    /// <summary>
    /// 上部オフセットタイプ.
    /// </summary>
    [SerializeField]
    private TYPE m_TopOffsetType = TYPE.DEVICE_BAR;

    /// <summary>
    /// 拡大縮小無視.
    /// </summary>
    [SerializeField]
    private bool m_IgnoreScale;

    /// <summary>
    /// アンカー
    /// </summary>
    protected UIAnchor mAnchor = null;

    /// <summary>
    /// Runs from the base Awake before the first Adjust; Adjust leaves the anchor alone if it was
    /// absent when it was cached here.
    /// </summary>
    protected override void Initialize()
    {
        mAnchor = this.GetComponent<UIAnchor>();

        AdjustAnchor();
        
    }


    /// <summary>
    /// 本当はUpdate内でやりたい.
    /// </summary>
    void OnValidate()
    {
        // Only raises the flag; the base Update sees it on its next run, calls Adjust and clears
        // it, and with ExecuteInEditMode this also happens in the editor.
        m_Adjust = true;
    }

    /// <summary>
    /// 調整.
    /// </summary>
    protected override void Adjust()
    {
        // Scaling must come before the anchor step because the BCR_STATUS_BAR offset reads
        // transform.localScale.y.
        if ( !m_IgnoreScale )
        {
            // コンテンツを解像度毎に調整する.
            AdjustContents();
        }

        // アンカーの調整
        AdjustAnchor();
    }

    /// <summary>
    /// アンカーの調整.
    /// </summary>
    private void AdjustAnchor()
    {
        if ( mAnchor == null )
        {// 無いから調整しない.
            return;
        }

        // Only the three top sides are touched; other sides keep their offsets and enabled state.
        if ( mAnchor.side == UIAnchor.Side.Top ||
             mAnchor.side == UIAnchor.Side.TopLeft ||
             mAnchor.side == UIAnchor.Side.TopRight )
        {// 上辺のアンカーなら調整.

            // 調整量
            mAnchor.pixelOffset = new Vector2( 0, (int)GetOffsetHeight() );
            // Clearing relativeOffset leaves the pixel offset as the only shift; the int cast
            // truncates toward zero, so -78.5 becomes -78.
            mAnchor.relativeOffset = Vector2.zero;

            // アンカーを起動する
            mAnchor.enabled = true;
        }

    }

    /// <summary>
    /// オフセットの高さを取得する.
    /// </summary>
    /// <returns>オフセットになる高さ.</returns>
    private float GetOffsetHeight()
    {
        // Results are negative so content moves down from the top edge; with
        // layoutPixelOffsetHeight 40 and scale y 0.5, BCR_STATUS_BAR gives -40 - 77*0.5 = -78.5,
        // while NONE falls through to 0.
        switch ( m_TopOffsetType )
        {
            case TYPE.DEVICE_BAR:
            {// デバイスごとのオフセット.
                return -BCR_Screen.layoutPixelOffsetHeight;
            }

            case TYPE.BCR_STATUS_BAR:
            {// BCR正規のステータスバー.
                return -BCR_Screen.layoutPixelOffsetHeight - (BCR_STATUS_BAR_SIZE * transform.localScale.y);
            }
        }

        return 0;
    }

    /// <summary>
    /// コンテンツの調整.
    /// </summary>
    protected virtual void AdjustContents()
    {

        // 自分のスケールを画面サイズに調整
        Vector3 scale = Vector3.one;
        // z starts from the width ratio; example 1136x640 against a 960x640 layout gives x about
        // 1.18 and y 1.0.
        scale = new Vector3( Screen.width / BCR_Screen.fixWidth, 
                             Screen.height / BCR_Screen.fixHeight,
                             Screen.width / BCR_Screen.fixWidth );


        // 拡大率を調査
        if ( scale.x > scale.y )
        {
            // The smaller factor is copied to every axis so content keeps its aspect; in the
            // example all three become 1.0, and equal factors need no change.
            scale.x = scale.y;
            scale.z = scale.y;
        }
        else if ( scale.y > scale.x )
        {
            scale.y = scale.x;
            scale.z = scale.x;
        }

        transform.localScale = scale;

    }




}
