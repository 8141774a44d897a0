/*
 * Runs a swipeable tutorial built from pages in a scrollable grid, with one pagination point per
 * content page and a validate button on the last page. The caller adds pages with AddPage and then
 * calls TerminatePagination, which appends an empty trailing page. Centering on that page fires
 * the validate button's click, so swiping past the last page ends the tutorial. Start waits for
 * the pages, sizes the grid cells to the panel width, recenters on the first page and plays the
 * show tween. CloseTutorial hides the popup, runs the closed callback and destroys it after the
 * longest out tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
    public class TutorialPopup : MonoBehaviour
    {
        /*****************************************************************************
         * PUBLIC MEMBERS
         * ***************************************************************************/
        public EventDelegate m_onClosed;
        /// <summary>
        /// Picks the portrait or landscape layout in Start. TutorialScreenActions sets it right
        /// after instantiating, before Start runs.
        /// </summary>
        public bool m_isPortrait = true;

        /*****************************************************************************
         * INSPECTOR MEMBERS - MANDATORY
         * ***************************************************************************/
        //UI labels
        public UILabel m_titleLabel;
        public UILabel m_validateButtonLabel;
        /// <summary>
        /// The trailing empty page triggers this button's onClick list, so whatever closes the
        /// tutorial must be registered there.
        /// </summary>
        public UIButton m_validateButton;

        public GameObject m_pagesFolder;
        /// <summary>
        /// Kept inactive between clones; each AddPage briefly activates it so that every copy
        /// starts active.
        /// </summary>
        public TutorialPopupPage m_pagePrototype;

        public GameObject m_paginationFolder;
        public TutorialPopupPaginationPoint m_paginationPointPrototype;

        public SoundElement m_switchPageSound;

        /*****************************************************************************
         * MUTABLES
         * ***************************************************************************/
        protected UIScrollView m_scrollView;
        protected UICenterOnChild m_uiCenterOnChild;

        protected GameObject m_centeredObject;

        protected List<TutorialPopupPage> m_pages;
        protected List<TutorialPopupPaginationPoint> m_points;

        /// <summary>
        /// False when no pagination point prototype is set, which turns off both the points and the
        /// validate-button logic in SetPageIndex.
        /// </summary>
        protected bool m_pagination = true;

        /// <summary>
        /// True once TerminatePagination has added the trailing empty page.
        /// </summary>
        protected bool m_extraPage = false;

        /// <summary>
        /// Holds Time.time at Awake and is used to report how long the tutorial stayed open.
        /// </summary>
        private float m_fTimeCount;

        /*****************************************************************************
         * UNITY MESSAGES
         * ***************************************************************************/
        void Awake()
        {
            // If a reference is missing, Awake stops here, leaving the page and point lists unset
            // and the centering callback unhooked.
            if (!CheckIntegrity())
            {
                return;
            }

            if (!m_paginationPointPrototype)
            {
                m_pagination = false;
            }

            m_pages = new List<TutorialPopupPage>();
            m_points = new List<TutorialPopupPaginationPoint>();

            // NGUI calls this whenever the scroll view settles on a child, and that call drives
            // page tracking and auto-close.
            m_uiCenterOnChild.onCenter = onGameObjectCentered;

            m_fTimeCount = Time.time;

            m_extraPage = false;
        }

        protected virtual IEnumerator Start()
        {

            // Start runs as a coroutine, and each layout coroutine spans several frames before the
            // popup appears.
            if(m_isPortrait)
            {
                yield return StartCoroutine(_StartPortrait());
            }
            else
            {
                yield return StartCoroutine(_StartLandscape());
            }

        }

        private IEnumerator _StartPortrait()
        {
            //wait for all pages to be instantiated
            yield return new WaitForEndOfFrame();

            //resize pagesFolder
            var pageGrid = m_pagesFolder.GetComponent<UIGrid>();
            // Making each cell as wide as the clip region puts exactly one page in view at a time.
            pageGrid.cellWidth = m_pagesFolder.GetComponent<UIPanel>().baseClipRegion.z;
            pageGrid.Reposition();

            //recenter on the first page
            m_scrollView.ResetPosition();
            m_uiCenterOnChild.Recenter();

            //wait for the scrollview to be placed
            yield return new WaitForEndOfFrame();

            //show the Tutorial
            GetComponentInChildren<Tweener>().Show(false);
        }

        private IEnumerator _StartLandscape()
        {
            //wait for all pages to be instantiated
            yield return new WaitForEndOfFrame();

            //resize pagesFolder element to take into account the new width of all page
            var pageGrid = m_pagesFolder.GetComponent<UIGrid>();
            var pageGridPanel = m_pagesFolder.GetComponent<UIPanel>();
            pageGrid.cellWidth = pageGridPanel.baseClipRegion.z;
            pageGrid.Reposition();
            //resize scrollpanel
            pageGridPanel.leftAnchor.relative = 0.02f;
            pageGridPanel.rightAnchor.relative = 0.98f;
            pageGridPanel.ResetAnchors();


            //recenter on the first page
            m_scrollView.ResetPosition();
            m_uiCenterOnChild.Recenter();

            //wait for the scrollview to be placed
            yield return new WaitForEndOfFrame();

            //resize clipSoftness according to the centered object width
            pageGridPanel.clipSoftness = new Vector2(pageGridPanel.baseClipRegion.z * 0.25f, 0f);

            //wait one more frame
            yield return new WaitForEndOfFrame();

            //show the Tutorial
            GetComponentInChildren<Tweener>().Show(false);
        }

        /// <summary>
        /// Fetches and caches the scroll view and centering component from the pages folder, and
        /// returns false if any required piece is missing.
        /// </summary>
        private bool CheckIntegrity()
        {
            if (!m_pagesFolder)
            {
                return false;
            }

            m_scrollView = m_pagesFolder.GetComponent<UIScrollView>();
            if (!m_scrollView)
            {
                return false;
            }

            m_uiCenterOnChild = m_scrollView.GetComponent<UICenterOnChild>();
            if (!m_uiCenterOnChild)
            {
                return false;
            }

            if (!m_paginationFolder)
            {
                return false;
            }

            return true;
        }

        /*****************************************************************************
         * UICenterOnChild CALLBACK
         * ***************************************************************************/
        private void onGameObjectCentered(GameObject pCenter)
        {
            // Repeated reports for the same child are ignored, so the sound plays only when the
            // page actually changes.
            if (m_centeredObject != pCenter)
            {
                m_centeredObject = pCenter;
                m_switchPageSound.Play();

                // Reaching the trailing empty page acts as a click on the validate button. For
                // example, three content pages make four pages in total: centering on index 3
                // closes the tutorial, while index 2 only updates the points.
                if (m_extraPage && m_centeredObject == m_pages[m_pages.Count - 1].gameObject)
                {
                    EventDelegate.Execute(m_validateButton.onClick);
                }
                else
                { 
                    // A linear search finds the page index, and the points share indices with the
                    // content pages.
                    for (int i = 0; i < m_pages.Count; ++i)
                    {
                        if (m_centeredObject.transform == m_pages[i].transform)
                        {
                            SetPageIndex(i);
                        }
                    }
                }
            }
        }

        /*****************************************************************************
         * PAGE MANAGEMENT
         * ***************************************************************************/
        public void AddPage(Texture pTexture, string pText)
        {
            // The prototype is activated, cloned and then deactivated again, so new pages are
            // active while the template stays hidden.
            m_pagePrototype.gameObject.SetActive(true);
            var page = Instantiate(m_pagePrototype) as TutorialPopupPage;
            page.transform.parent = m_pagesFolder.transform;
            page.transform.localScale = Vector3.one;
            // Each page is named by its index, so the first page is "Page 0".
            page.name = "Page " + m_pages.Count;
            m_pagePrototype.gameObject.SetActive(false);

            page.UpdatePage(pTexture, pText);

            m_pages.Add(page);

            AddPaginationPoints(1);
            m_scrollView.ResetPosition();

            // With two or more pages, the validate button stays hidden until SetPageIndex shows it
            // on the last page.
            if (m_pages.Count > 1)
                m_validateButton.gameObject.SetActive(false);
        }

        private void SetPageIndex(int pIndex)
        {
            if (m_pagination)
            {
                //SetState points
                for (int i = 0; i < m_points.Count; ++i)
                {
                    m_points[i].SetState(pIndex == i);
                }

                //if only one tuto page, ta pagination is set
                if(m_points.Count < 2)
                {
                    // A single point means the only page is also the last one, so the button must
                    // be visible.
                    if (!m_validateButton.gameObject.activeSelf)
                    {
                        m_validateButton.gameObject.SetActive(true);
                    }
                }
                else //else only check in last page
                {
                    // For example, with 3 points the button shows only at index 2.
                    m_validateButton.gameObject.SetActive(pIndex == m_points.Count - 1);
                }
                
            }
        }
        
        public void TerminatePagination()
        {
            // This must be the last page call, because the prototype is destroyed below and this
            // page gets no pagination point.
            m_pagePrototype.gameObject.SetActive(true);
            var page = Instantiate(m_pagePrototype) as TutorialPopupPage;
            page.transform.parent = m_pagesFolder.transform;
            page.transform.localScale = Vector3.one;
            page.name = "Page " + m_pages.Count;
            m_pagePrototype.gameObject.SetActive(false);

            page.UpdatePage(null, string.Empty);

            m_pages.Add(page);

            m_scrollView.ResetPosition();

            Destroy(m_pagePrototype.gameObject);

            m_extraPage = true;
        }

        /*****************************************************************************
         * PAGE INDEXING MANAGMENT
         * ***************************************************************************/
        private void AddPaginationPoints(int count)
        {
            if (m_pagination)
            {
                m_paginationPointPrototype.gameObject.SetActive(true);
                for (int i = 0; i < count; ++i)
                {
                    var paginationPoint = Instantiate(m_paginationPointPrototype) as TutorialPopupPaginationPoint;
                    paginationPoint.transform.parent = m_paginationFolder.transform;
                    paginationPoint.transform.localScale = Vector3.one;
                    m_points.Add(paginationPoint);
                }
                // The scroll view is enabled here once a second page exists.
                if (m_pages.Count > 1)
                {
                    if (!m_points[0].gameObject.activeSelf)
                    {
                        m_points[0].gameObject.SetActive(true);
                    }
                    m_scrollView.enabled = true;
                }
                m_paginationPointPrototype.gameObject.SetActive(false);
            }
        }

        public void OnTouchPaginationButton(UIButton pButton)
        {
            for (int i = 0; i < m_points.Count; ++i)
            {
                // The matching point's index is used as the page index, which relies on points and
                // pages being added in step.
                if (pButton.gameObject == m_points[i].gameObject)
                {
                    CenterViewOn(i);
                }
            }
        }

        public void CloseTutorial()
        {
            GetComponentInChildren<Tweener>().Hide(false);

            // Takes the longest duration plus delay among out-group tweens with a nonzero
            // duration. For example, 0.3 s with a 0.1 s delay and 0.5 s with none give 0.5 s.
            float maxSingleDuration = 0;
            //find all the tween in the hierarchy
            UITweener[] tweens = GetComponentsInChildren<UITweener>();
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i].tweenGroup == TweenManager.Instance.tweenOutGroup)
                {
                    if(tweens[i].duration > 0)
                        maxSingleDuration = Mathf.Max(maxSingleDuration, tweens[i].duration + tweens[i].delay);
                }
            }

            //onClosed delegate
            if (m_onClosed != null)
            {
                // The closed callback runs when the hide starts, not after the object is
                // destroyed.
                m_onClosed.Execute();
            }

            if (LogRequestManager.Instance != null)
            {
                // Reports the time since Awake, in seconds, as a string.
                LogRequestManager.Instance.SendLogTutoDuration((Time.time - this.m_fTimeCount).ToString());
            }

            //destroy tutorial after anim ends
            this.Invoke("DestroyTutorial", maxSingleDuration);
        }

        public void DestroyTutorial()
        {
            // Removes the popup from the unified root's child list before destroying it, then
            // clears the showing flag.
            UnifiedUIRootTools.RemoveChild(gameObject);
            TutorialScreenActions.isTutorialShowing = false;
        }

    	protected void CenterViewOn(int pIndex)
        {
            // Centering triggers onGameObjectCentered, which either updates the points or closes
            // the tutorial on the trailing page.
            m_uiCenterOnChild.CenterOn(m_pages[pIndex].transform);
        }
    }
}
