/*
 * A static manager for one separate UI root used for overlays, created from the
 * UnifiedUIRootPrefab resource and kept apart from the main UI. Popups are added as children of
 * its UI camera object and tracked in a list, which UnifiedUIRoot polls to switch that camera on
 * and off. The root's orientation is fixed when it is created, based on the size of the first
 * UIRoot's panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
    public class UnifiedUIRootTools
    {
        private static GameObject m_instance;
        private static GameObject m_uiCamera;
        private static List<GameObject> m_childList;
        private static bool m_isPortrait = true;

        public static GameObject Instance
        {
            get { return m_instance; }
        }

        public static GameObject RootCamera
        {
            get { return m_uiCamera; }
        }

        public static bool IsPortrait
        {
            get { return m_isPortrait; }
        }

        public static void CreateUnifiedUIRoot()
        {
            if (m_instance != null)
            {
                return;
            }

            //orientation is taken from the main UI root
            UIPanel rootPanel = UIRoot.list[0].GetComponent<UIPanel>();
            // A panel narrower than it is tall counts as portrait, so a square panel counts as
            // landscape.
            m_isPortrait = rootPanel.width < rootPanel.height;

            GameObject rootPrefab = Resources.Load("UnifiedUIRootPrefab") as GameObject;
            m_instance = Object.Instantiate(rootPrefab) as GameObject;
            m_instance.transform.position = new Vector3(1000f, 1000f, 0f);

            UICamera uiCamera = m_instance.GetComponentInChildren<UICamera>();
            m_uiCamera = uiCamera.gameObject;
            m_childList = new List<GameObject>();
        }

        public static GameObject AddChild(Transform pChild)
        {
            return AddChild(pChild.gameObject);
        }

        public static GameObject AddChild(GameObject pChild)
        {
            // Creates the root on demand, so callers need not call CreateUnifiedUIRoot first.
            if (m_instance == null)
            {
                CreateUnifiedUIRoot();
            }

            // The camera is switched on at once, so the new overlay is active before its caller fills it.
            m_uiCamera.SetActive(true);
            GameObject child = NGUITools.AddChild(m_uiCamera, pChild);
            m_childList.Add(child);
            return child;
        }

        public static void RemoveChild(GameObject pChild)
        {
            m_childList.Remove(pChild);
            // The child is detached at once because Object.Destroy only takes effect at the end of
            // the frame.
            pChild.transform.parent = null;
            Object.Destroy(pChild);
        }

        public static void DestroyUnifiedUIRoot()
        {
            if (m_instance != null)
            {
                Object.Destroy(m_instance);
            }
            m_instance = null;
        }

        /// <summary>
        /// Counts children by activeSelf; the list exists only after the root has been created.
        /// </summary>
        public static int GetActiveChildCount()
        {
            int count = 0;
            foreach (GameObject child in m_childList)
            {
                if (child.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
