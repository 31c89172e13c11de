/*
 * Installs the asset bundles of one tag through the asset-manager singleton and reports progress.
 * Prepare must succeed first: it needs a ready manager and records how many bundles the tag has.
 * Install is accepted only from the prepared state and starts the install. From then on,
 * completion and progress are read from the manager's count of bundles still loading.
 */
using UnityEngine;

public class OBMEREX_AssetInstaller
{
    private enum State
    {
        Init, Prepare, Install
    }

    private State m_state;
    private OBMEREX_AssetManager m_assetManager;
    private string m_installTag;
    private int m_installBundleCount;

    public OBMEREX_AssetInstaller()
    {
        m_state = State.Init;
        m_installBundleCount = 0;
    }

    public bool Prepare( string a_tag )
    {
        m_assetManager = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance;
        // m_assetManager is assigned only here, so the getters that use it without a state check
        // need Prepare to have been called.
        if( m_assetManager == null || !m_assetManager.IsReady() )
        {
            return false;
        }

        m_installTag = a_tag;
        m_installBundleCount = m_assetManager.CountInstallBundle( m_installTag );
        m_state = State.Prepare;
        return true;
    }

    public bool Install()
    {
        // Install works only directly after a successful Prepare; a second call, or a call without
        // Prepare, returns false.
        if( m_state != State.Prepare )
        {
            return false;
        }

        m_assetManager.InstallBundle( m_installTag );
        m_state = State.Install;
        return true;
    }

    public bool IsDone()
    {
        if( m_state != State.Install )
        {
            return false;
        }

        // Finished once the manager has no bundles left loading.
        return m_assetManager.GetLoadingBundleCount() == 0;
    }

    public float GetProgress()
    {
        if( m_state != State.Install )
        {
            return 0.0f;
        }

        int loadingBundleCount = m_assetManager.GetLoadingBundleCount();
        if( loadingBundleCount > 0 )
        {
            float currentProgress = m_assetManager.GetCurrentLoadingBundleProgress();
            // Finished bundles plus the fraction of the current one, divided by the total. For
            // example, 4 bundles with 3 still loading at 0.5 gives (1 + 0.5) / 4 = 0.375.
            return ( ( m_installBundleCount - loadingBundleCount ) + currentProgress ) / m_installBundleCount;
        }
        else
        {
            return 1.0f;
        }
    }

    public float GetCurrentBundleProgress()
    {
        return m_assetManager.GetCurrentLoadingBundleProgress();
    }

    public string GetCurrentBundleName()
    {
        return m_assetManager.GetCurrentLoadingBundleName();
    }


    public int GetCurrneBundleLoadedCount()
    {
        int loadingBundleCount = m_assetManager.GetLoadingBundleCount();
        // The state is not checked here, so before Install this is the recorded total minus
        // whatever the manager is currently loading.
        return ( m_installBundleCount - loadingBundleCount );
    }
}
