using System;
using System.Windows.Forms;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Starts the renderer, owns the setup window and the viewport, and holds the configuration.
    /// </summary>
    public static class UiManager
    {
        /// <summary>
        /// In unlocked mode the render resolution is the viewport panel's size less this padding.
        /// </summary>
        public static int m_ViewportPadding = 16;

        static Configuration m_Configuration = null;
        static SetupForm m_SetupForm = null;
        static bool m_SetupWindowOpen = false;
        static ViewportForm m_ViewportForm = null;
        static bool m_OctaneLoaded = false;
        static bool m_CameraLocked = false;

        public static ConfigurationData Configuration
        {
            get { return GetConfiguration().m_ConfigurationData; }
        }

        public static Configuration GetConfiguration()
        {
            if (m_Configuration == null)
            {
                m_Configuration = new Configuration();
            }
            return m_Configuration;
        }

        /// <summary>
        /// Starts the renderer on the first run of the command; later runs find it started. When
        /// the add-in starts on a document that was open already, its stored data is loaded.
        /// </summary>
        public static void LoadOctane()
        {
            if (!m_OctaneLoaded)
            {
                if (!OctaneWrapper.StartOctane())
                {
                    throw new Exception("The renderer could not be started.");
                }
                Node.LoadComboBoxOptions();
                m_OctaneLoaded = true;
            }
            if (HostManager.GetCurrentDocument() != HostManager.m_LoadedDocument)
                HostManager.LoadOctaneData();
        }

        /// <summary>
        /// Opens the one setup window, or brings it to the front when it is open already.
        /// </summary>
        public static void ShowSetupForm()
        {
            if (m_SetupForm != null)
            {
                m_SetupForm.Activate();
                return;
            }
            m_SetupForm = new SetupForm();
            m_SetupForm.FormClosed += new FormClosedEventHandler(SetupFormClosed);
            m_SetupForm.PopulateCudaDevices();
            m_SetupWindowOpen = true;
            ViewManager.RecreateTree();
            m_SetupForm.Show();
        }

        static void SetupFormClosed(object sender, FormClosedEventArgs e)
        {
            m_SetupWindowOpen = false;
            m_SetupForm = null;
        }

        public static void DisplayException(string where, Exception e)
        {
            MessageBox.Show("Exception in " + where + " : " + e.Message, "Error");
        }

        public static SetupForm GetSetupForm()
        {
            return m_SetupForm;
        }

        public static bool IsSetupWindowOpen()
        {
            return m_SetupWindowOpen;
        }

        public static void CloseSetupWindow()
        {
            if (m_SetupForm != null)
                m_SetupForm.Close();
        }

        public static ViewportForm GetViewportForm()
        {
            return m_ViewportForm;
        }

        /// <summary>
        /// The animation buttons start disabled; they work while a viewport renders.
        /// </summary>
        public static void SetViewportForm(ViewportForm viewportForm)
        {
            m_ViewportForm = viewportForm;
            if (m_SetupForm != null)
            {
                m_SetupForm.animateSunStudyButton.Enabled = viewportForm != null;
                m_SetupForm.animateWalkthroughButton.Enabled = viewportForm != null;
                m_SetupForm.exportAnimationButton.Enabled = viewportForm != null;
            }
        }

        public static bool IsViewportOpen()
        {
            return m_ViewportForm != null;
        }

        public static bool IsCameraLocked()
        {
            return m_CameraLocked;
        }

        /// <summary>
        /// A locked camera no longer follows the host's view; the flag is kept on the render
        /// target's camera node too, so it is saved with it.
        /// </summary>
        public static void SetCameraLocked(bool locked)
        {
            m_CameraLocked = locked;
            if (!locked)
            {
                // Unlocked, the camera goes back to following the host's view.
                RenderManager.UpdateCameraMonitor();
                RenderManager.UpdateChangeManager(false);
            }
            Node renderTarget = RenderManager.GetCurrentRenderTargetNode();
            Node cameraNode = renderTarget != null ? renderTarget.GetChildNode("camera") : null;
            if (cameraNode != null)
                cameraNode.m_IsCameraLocked = locked;
        }

        public static bool IsResolutionLocked()
        {
            if (m_SetupForm != null)
                return m_SetupForm.resolutionLockCheckBox.Checked;
            return Configuration.ResolutionLocked;
        }

        public static void SaveResolutionLockToConfiguration()
        {
            Configuration.ResolutionLocked = IsResolutionLocked();
            GetConfiguration().SaveSettings();
        }
    }
}
