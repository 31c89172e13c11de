/*
 * Cut scene action that plays a full-screen movie only on Android and iPhone. The movie comes from
 * the default m_adress folder or, once the player is logged in, from a folder derived from the
 * login manager's asset URL.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Movie", "BCR_Movie" )]
public class BCR_CutScene_Movie : CinemaGlobalAction
{
    protected   string    m_adress     = "http://203.0.113.10/movie/";

    //////////////////////////////////////////////////////////////////////
    // move名
    [SerializeField]
    protected   string        m_movie_name = "sample.mp4";

    //////////////////////////////////////////////////////////////////////
    // movieの再生設定
    [SerializeField]
    protected   FullScreenMovieControlMode    m_mode   = FullScreenMovieControlMode.CancelOnInput;

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        if( string.IsNullOrEmpty( m_movie_name ) ) return;
        
        string adress = m_adress;
        if( BCR_LoginManager.Instance.IsLoggedIn( ) )
        {
            adress = BCR_LoginManager.Instance.GetAssetUrl();
            // Two LastIndexOf/Remove passes cut the URL back past its last two slashes before the
            // movie folder is appended. For example, host/data/assets/v2 becomes host/data and
            // then host/data/movie/. A trailing slash uses up one pass, so host/data/assets/ also
            // gives host/data/movie/.
            int find = adress.LastIndexOf( "/" );
                adress = adress.Remove( find );
            find     = adress.LastIndexOf( "/" );
                adress = adress.Remove( find );
            adress += "/movie/";
        }
        if( Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer ) 
        {
            Handheld.PlayFullScreenMovie( adress + m_movie_name, Color.black, m_mode );
        }
    }
    
    //////////////////////////////////////////////////////////////////////
    public override void End()
    {
    }
}
