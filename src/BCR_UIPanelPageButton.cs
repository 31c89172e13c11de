/*
 * Switches a panel between a two-page and a three-page layout, shows one page object at a time and
 * tints page sprites with the current character's color. Setup picks the layout, hides and tints
 * every page in it, then hands off to SetPage, which also wraps the page number around.
 * OnButtonPage advances by one page and reports the new number through onChagePage. m_page and
 * m_currentPage are the state every method reads, and SetPage relies on m_page already being set
 * by Setup or in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelPageButton : MonoBehaviour
{
static readonly Color DEFAULT_COLOR = new Color(239 / 255.0f, 175 / 255.0f, 000 / 255.0f, 255);
    public delegate void OnChangePage(int _page);

    public enum Page
    {
        Two,
        Three,
    }

    [System.Serializable]
    public class PageData
    {
        public GameObject root;
        public List<GameObject> pages;
    }

    [SerializeField]
    Page m_page;

    [SerializeField]
    PageData m_twoPage;

    [SerializeField]
    PageData m_threePage;

    public OnChangePage onChagePage;

    /// <summary>
    /// One-based: page 1 corresponds to list index 0.
    /// </summary>
    int m_currentPage = 1;

    void Start()
    {
        SetColor();
    }

    public void Setup(Page _page, int _currentPage = 1)
    {
        m_page = _page;

        // Activating only the chosen layout's root keeps the other layout's pages out of view
        // whatever their own active state.
        if (m_page == Page.Two)
        {    
            m_twoPage.root.SetActive(true);
            m_threePage.root.SetActive(false);
        }
        else if (m_page == Page.Three)
        {
            m_twoPage.root.SetActive(false);
            m_threePage.root.SetActive(true);
        }

		// This tint reads only a UISprite on the page object itself; SetColorCurrentPage later
		// tints the sprites on it and on its children.
		List<GameObject> pages = m_page == Page.Two ? m_twoPage.pages : m_threePage.pages;
		for (int i = 0; i < pages.Count; i++) {
				if (pages [i] != null) {
						pages [i].SetActive (false);
				}

				// Null entries are skipped here as well.
				UISprite sprite = pages [i] != null ? pages [i].GetComponent<UISprite> () : null;
				if (sprite != null) {
						sprite.color = _GetCharacterColor ();
				}
		}

        m_currentPage = _currentPage;

        SetPage(m_currentPage);
    }

    /// <summary>
    /// キャラクターカラーに合わせた色設定
    /// </summary>
    private Color _GetCharacterColor()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance != null)
        {
            BCR_UserData_Character character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
            if (character != null)
            {
                return character.GetColor();
            }
        }

        return DEFAULT_COLOR;
    }

    /// <summary>
    /// Example in Three mode at page 3: the counter becomes 4, SetPage wraps it to 1, and the
    /// callback receives 1, not 4.
    /// </summary>
    public void OnButtonPage()
    {
        m_currentPage++;

        SetPage(m_currentPage);

        if (onChagePage != null)
        {
            onChagePage(m_currentPage);
        }
    }
	
	public void SetPage(int _page) {
			m_currentPage = _page;

			// PageMax is 2 or 3 here, so Two mode cycles 1,2,1 and Three mode cycles 1,2,3,1; a
			// page of 0 or below is not wrapped and leaves every page hidden.
			if (m_currentPage > PageMax ()) {
					m_currentPage = 1;
			}

			List<GameObject> pages = m_page == Page.Two ? m_twoPage.pages : m_threePage.pages;
			for (int i = 0; i < pages.Count; i++) {
					if (pages [i] != null) {
							// At most one entry is activated, the one at index m_currentPage - 1.
							pages [i].SetActive (i == m_currentPage - 1);
					}
			}

			SetColorCurrentPage ();
	}

    /// <summary>
    /// Returns 0 if m_page is neither value, which makes every positive page wrap to 1.
    /// </summary>
    int PageMax()
    {
        int find = 0;
        if (m_page == Page.Two)
        {
            return find = 2;
        }
        else if (m_page == Page.Three)
        {
            return find = 3;
        }

        return find;
    }

	/// <summary>
	/// Like SetColor, this skips null entries in the active list.
	/// </summary>
	void SetColorCurrentPage() {
		List<GameObject> pages = m_page == Page.Two ? m_twoPage.pages : m_threePage.pages;
		for (int i = 0; i < pages.Count; i++) {
				if (pages [i] == null) {
						continue;
				}
				UISprite[] sprites = pages [i].GetComponentsInChildren<UISprite> ();

				if (sprites.IsNullOrEmpty ()) {
						continue;
				}

				foreach (UISprite sprite in sprites) {
						sprite.color = _GetCharacterColor ();
				}
		}
	}

	/// <summary>
	/// Runs once from Start and tints sprites in both layouts' pages, whichever layout is active.
	/// </summary>
	void SetColor() {
			if (m_twoPage != null) {
					for (int i = 0; i < m_twoPage.pages.Count; i++) {
							GameObject go = m_twoPage.pages [i];
							if (go != null) {
									UISprite[] sprites = go.GetComponentsInChildren<UISprite> ();

							if (sprites.IsNullOrEmpty ()) {
									continue;
							}

							foreach (UISprite sprite in sprites) {
									sprite.color = _GetCharacterColor ();
							}
						}
				}
		}

			for (int i = 0; i < m_threePage.pages.Count; i++) {
					GameObject go = m_threePage.pages [i];
					if (go != null) {
							UISprite[] sprites = go.GetComponentsInChildren<UISprite> ();

							if (sprites.IsNullOrEmpty ()) {
									continue;
							}

							foreach (UISprite sprite in sprites) {
									sprite.color = _GetCharacterColor ();
							}
					}
			}
	}
}
