using System;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The add-in's entry point, named in OctaneRenderPlugin.addin: it adds the ribbon button that
    /// runs Command and follows the host's events.
    /// </summary>
    public class Application : IExternalApplication
    {
        public static Application thisApp = null;

        /// <summary>
        /// The host hands no UIApplication to the add-in at start; the sender of its Idling event
        /// is the one.
        /// </summary>
        public UIApplication m_UiApplication = null;

        public Result OnStartup(UIControlledApplication application)
        {
            thisApp = this;
            RibbonPanel panel = application.CreateRibbonPanel("Render");
            PushButtonData buttonData = new PushButtonData("RenderSetup", "Render Setup", typeof(Command).Assembly.Location, typeof(Command).FullName);
            buttonData.LargeImage = Properties.Resources.OctaneRenderLargeImage;
            buttonData.Image = Properties.Resources.OctaneRenderSmallImage;
            buttonData.ToolTip = "Opens the render setup window.";
            panel.AddItem(buttonData);

            application.Idling += new EventHandler<IdlingEventArgs>(OnIdling);
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(OnViewActivated);
            application.ControlledApplication.DocumentOpened += new EventHandler<DocumentOpenedEventArgs>(OnDocumentOpened);
            application.ControlledApplication.DocumentSaving += new EventHandler<DocumentSavingEventArgs>(OnDocumentSaving);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            application.Idling -= OnIdling;
            application.ViewActivated -= OnViewActivated;
            application.ControlledApplication.DocumentOpened -= OnDocumentOpened;
            application.ControlledApplication.DocumentSaving -= OnDocumentSaving;
            return Result.Succeeded;
        }

        void OnIdling(object sender, IdlingEventArgs e)
        {
            m_UiApplication = sender as UIApplication;
        }

        /// <summary>
        /// With RefreshOnViewChange, an open viewport follows the host's active view: the view's
        /// render target becomes current and the scene is loaded again.
        /// </summary>
        void OnViewActivated(object sender, ViewActivatedEventArgs e)
        {
            try
            {
                if (!UiManager.IsViewportOpen() || !UiManager.Configuration.RefreshOnViewChange)
                    return;
                Node oldRenderTargetNode = RenderManager.GetCurrentRenderTargetNode();
                HostManager.HandleViewChangeEvent();
                if (RenderManager.GetCurrentRenderTargetNode() == oldRenderTargetNode)
                    RenderManager.LoadScene();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("OnViewActivated", ex);
            }
        }

        /// <summary>
        /// The add-in's data stored in an opened document replaces what it holds. An event can come
        /// before the first Idling, so the UIApplication is made from the document's application.
        /// </summary>
        void OnDocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            try
            {
                if (m_UiApplication == null)
                    m_UiApplication = new UIApplication(e.Document.Application);
                HostManager.m_LoadedDocument = null;
                UiManager.LoadOctane();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("OnDocumentOpened", ex);
            }
        }

        void OnDocumentSaving(object sender, DocumentSavingEventArgs e)
        {
            try
            {
                HostManager.SaveOctaneData();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("OnDocumentSaving", ex);
            }
        }

        /// <summary>
        /// Opens the render viewport and loads the active 3D view into the renderer.
        /// </summary>
        public void OpenViewport()
        {
            if (!UiManager.IsViewportOpen())
            {
                new ViewportForm().Show();
            }
            RenderManager.LoadScene();
        }

        /// <summary>
        /// Drops the add-in's render targets, proxies and materials; the default render target
        /// becomes current again.
        /// </summary>
        public void PurgeOctaneData()
        {
            Node oldRenderTargetNode = RenderManager.GetCurrentRenderTargetNode();
            ViewManager.ClearAllViews();
            ProxyManager.ClearAllProxies();
            ProxyManager.ClearProxyClipbord();
            MaterialManager.ClearAllMaterials();
            HostManager.DeleteOctaneData();

            Node renderTargetNode = ViewManager.GetDefaultSceneRenderTargetNode();
            if (renderTargetNode.m_OctaneApiNode == IntPtr.Zero)
                renderTargetNode.CreateOctaneApiNodesForAllPins();
            RenderManager.SetCurrentRenderTarget(renderTargetNode);
            RenderManager.DeleteOldRendertarget(oldRenderTargetNode);
            ViewManager.RecreateTree();
            if (UiManager.IsSetupWindowOpen())
                UiManager.GetSetupForm().RefreshSelectionControls();
            if (UiManager.IsViewportOpen())
                RenderManager.LoadScene();
        }
    }
}
