/*
 * Exercises the setup window and the managers behind it. The tests cover opening and closing the
 * window and saving its state, the activation gate, following the host selection, editing node
 * values and types, and render targets stored per view, as defaults or in exported files. They
 * also cover CUDA and out-of-core settings, unit and axis conversion, host lookups, freeing old
 * render targets and the camera following the host view. Each test starts from a fresh AddIn whose
 * active view is the first 3D view. A second 3D view lets tests switch the active view to one
 * without a stored render target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using static OctaneRenderPlugin.Tests.AddIn;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using View = Autodesk.Revit.DB.View;

namespace OctaneRenderPlugin.Tests
{
    [Collection(AddIn.Collection)]
    public class StartTests : IDisposable
    {
        private readonly AddIn m_AddIn = new AddIn();
        private readonly View3D m_View, m_SecondView;

        public StartTests()
        {
            m_View = (View3D)m_AddIn.Document.ActiveView;
            // A second 3D view, added so that switching away from the first view has somewhere to
            // go.
            m_SecondView = RevitHost.ObjModel.AddView3D(m_AddIn.Document, "{3D} 2", new XYZ(1, -1, 0.5));
        }

        public void Dispose() { m_AddIn.Dispose(); }

        private static Float4 PinValue(Node node, string pinName)
        {
            return Value(OctaneWrapper.GetPinNodeByName(node.m_OctaneApiNode, pinName));
        }

        [Fact]
        public void CommandOpensOneSetupWindowAtItsSavedPlaceWithTheTreeAndTheDevices()
        {
            UiManager.Configuration.SetupX = 150;
            UiManager.Configuration.SetupY = 60;
            SetupForm form = m_AddIn.OpenSetup();

            // Opening twice returns the same form, so only one setup window exists.
            Assert.Same(form, m_AddIn.OpenSetup());
            Assert.Equal(new Point(150, 60), form.Location);
            Assert.Same(ViewManager.GetDefaultSceneRenderTargetNode(), form.settingsTreeView.Nodes[0].Tag);
            // The first CUDA label starts with the renderer's name for device 0.
            Assert.StartsWith(OctaneWrapper.GetDeviceName(0), form.m_CudaDeviceLabels[0].Text);
        }

        [Fact]
        public void TheTabsBehindTheActivationCheckBounceToActivationWhileTheRendererRefuses()
        {
            SetupForm form = m_AddIn.OpenSetup();
            var shown = new List<object>();
            // Records the text of the message the tab change raises, then closes it.
            m_AddIn.Answers.Enqueue(f => { shown.Add(MessageText(f)); f.Close(); });
            form.SelectMaterialTab();
            Assert.Equal(new object[] { "Activate the plugin to access this Tab." }, shown);
            // Without activation, the request for the Materials tab ends on the activation tab
            // instead.
            Assert.Equal("activationTabPage", form.tabControl1.SelectedTab.Name);

            m_AddIn.Answers.Enqueue(f => { shown.Add(f.Text); f.Close(); });
            Find<Button>(form, "activateButton").PerformClick();
            // The renderer refuses activation here: the dialog titled "Activation refused"
            // appears, and the form stays unactivated.
            Assert.Equal("Activation refused", shown[1]);
            Assert.False(form.AccountActivated);
        }

        [Fact]
        public void ClosingSavesThePlaceTheShutterSpeedAndTheResolutionLock()
        {
            SetupForm form = m_AddIn.OpenSetup();
            form.Location = new Point(210, 120);
            form.shutterSpeedTextBox.Text = "25";
            // Taking the opposite of the current lock ensures the saved value differs from what
            // was there before, whichever it was.
            bool locked = !UiManager.IsResolutionLocked();
            form.resolutionLockCheckBox.Checked = locked;
            form.Close();

            Assert.False(UiManager.IsSetupWindowOpen());
            Assert.Equal(25, HostManager.m_ShutterSpeed);
            ConfigurationData saved = new Configuration().m_ConfigurationData;
            // The position, shutter speed and lock are read back through a new Configuration, so
            // they must have reached the file on close.
            Assert.Equal(new object[] { 210, 120, locked }, new object[] { saved.SetupX, saved.SetupY, saved.ResolutionLocked });

            // a box with no number keeps the shutter speed, and the rest of the close still runs
            form = m_AddIn.OpenSetup();
            OpenViewport();
            form.shutterSpeedTextBox.Text = "";
            form.resolutionLockCheckBox.Checked = !locked;
            form.Close();
            // An empty shutter box keeps 25. Closing still closes the viewport and saves the
            // flipped lock.
            Assert.Equal(new object[] { false, false, 25, !locked },
                new object[] { UiManager.IsSetupWindowOpen(), UiManager.IsViewportOpen(), HostManager.m_ShutterSpeed, new Configuration().m_ConfigurationData.ResolutionLocked });
        }

        [Fact]
        public void TheTimerFollowsTheHostSelection()
        {
            SetupForm form = m_AddIn.OpenSetup();
            m_AddIn.Select(m_AddIn.Named<FamilyInstance>("Table").First().Id);

            Assert.Contains("Walnut", form.selectionMaterialsComboBox.Items.Cast<object>().Select(item => item.ToString()));
            // Selecting the table lists its Walnut material, and the button reports it is not a
            // proxy.
            Assert.Equal("Not a proxy", form.proxyButton.Text);

            // a mesh and a one-face solid without their own material list their category's
            Mesh triangle = new Mesh(new[] { XYZ.Zero, XYZ.BasisX, XYZ.BasisY }, new[] { 0, 1, 2 }, ElementId.InvalidElementId);
            // The category materials come from the sample, so they exist before the two new
            // elements are added with the invalid element id as their own material.
            Category fabric = new Category("Furniture", m_AddIn.Named<Material>("Fabric").First()), concrete = new Category("Floors", m_AddIn.Named<Material>("Concrete").First());
            ElementId stool = m_AddIn.Document.AddElement(new FamilyInstance("Stool", null, fabric, null) { LocalGeometry = { triangle } });
            ElementId step = m_AddIn.Document.AddElement(new FamilyInstance("Step", null, concrete, null) { LocalGeometry = { new Solid(new Face[] { new PlanarFace(triangle, XYZ.Zero, XYZ.BasisX, XYZ.BasisY) }) } });
            m_AddIn.Select(stool, step);
            // Sorted before comparing, because the combo's order is not fixed here. Each element
            // adds its category's material once.
            Assert.Equal(new[] { "", "Concrete", "Fabric" }, form.selectionMaterialsComboBox.Items.Cast<object>().Select(item => item.ToString()).OrderBy(name => name));
        }

        [Fact]
        public void SettingsOkSavesAnEditedCopyOfTheConfiguration()
        {
            int refreshRate = UiManager.Configuration.RefreshRate;
            using (ConfigurationForm form = new ConfigurationForm())
            {
                form.Show();
                ((ConfigurationData)form.Controls.OfType<PropertyGrid>().First().SelectedObject).RefreshRate = refreshRate + 1;
                Assert.Equal(refreshRate, UiManager.Configuration.RefreshRate);
                form.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }
            // After OK, a freshly read Configuration has the edited rate, so OK writes the copy to
            // disk.
            Assert.Equal(refreshRate + 1, new Configuration().m_ConfigurationData.RefreshRate);
        }

        [Fact]
        public void AFloatTypedIntoTheEditBoxReachesTheRendererAndTheTree()
        {
            SetupForm form = m_AddIn.OpenSetup();
            Node camera = RenderTarget("camera");
            form.settingsTreeView.SelectedNode = camera.GetChildNode("fstop").m_TreeNode;
            // Setting the text of the settings panel's edit box is enough to send the value on.
            SettingsBox.Controls.OfType<TextBox>().First().Text = "5.6";

            Assert.Equal(5.6, PinValue(camera, "fstop").x, 4);
            // The tree item's text is rebuilt with the new value, in the form "F-stop : 5.6".
            Assert.Equal("F-stop : 5.6", camera.GetChildNode("fstop").m_TreeNode.Text);
        }

        [Fact]
        public void AColourOutsideZeroToOneGetsItsColourButton()
        {
            SetupForm form = m_AddIn.OpenSetup();
            Node sky = RenderTarget("environment", "sky_color");
            sky.m_NodeValueFloat4 = new Float4(4, 0.5f, -1, 0);
            form.settingsTreeView.SelectedNode = sky.m_TreeNode;

            // Red above 1 shows as 255 and blue below 0 as 0, so out-of-range components are
            // clamped for the button rather than wrapping.
            Assert.Equal(Color.FromArgb(255, 187, 0), SettingsBox.Controls.OfType<Button>().Single().BackColor);
        }

        [Fact]
        public void ExportThenImportBringTheRenderTargetBackAndAFileThatFailsToLoadChangesNothing()
        {
            m_AddIn.OpenSetup();
            Node fov = RenderTarget("camera", "fov");
            fov.m_NodeValueFloat4.x = 70;
            fov.SetOctaneApiNodeValue();
            string file = Path.Combine(m_AddIn.Home, "rendertarget.xml");
            // The same path answers both the export and the import dialogs. In between, the value
            // is changed to 40, so the import must bring back 70.
            m_AddIn.AnswerFileDialog(file);
            ViewManager.MenuCommand_Export();
            fov.m_NodeValueFloat4.x = 40;
            fov.SetOctaneApiNodeValue();
            m_AddIn.AnswerFileDialog(file);
            ViewManager.MenuCommand_Import();
            Node imported = RenderManager.GetCurrentRenderTargetNode();
            Assert.Equal(70, PinValue(imported.GetChildNode("camera"), "fov").x, 4);

            // A truncated XML file makes the import fail. Its error message is closed by the
            // queued answer.
            m_AddIn.AnswerFileDialog(m_AddIn.WriteFile("broken.xml", "<NodeSerializerArrayContainer><NodeSer"));
            m_AddIn.Answers.Enqueue(f => f.Close());   // the load's error message
            ViewManager.MenuCommand_Import();
            // After the failed import, both the current and the default render targets are still
            // the instances imported before, with 70 unchanged.
            Assert.Same(imported, RenderManager.GetCurrentRenderTargetNode());
            Assert.Same(imported, ViewManager.GetDefaultSceneRenderTargetNode());
            Assert.Equal(70, RenderTarget("camera", "fov").m_NodeValueFloat4.x);
        }

        [Fact]
        public void ANewNodeTypeAndDisconnectRewireTheRendererAndLeaveOneTreeItem()
        {
            SetupForm form = m_AddIn.OpenSetup();
            Node environment = RenderTarget("environment");
            ChooseNodeType(form, environment.GetChildNode("texture"), "Checks Texture");
            Node texture = environment.GetChildNode("texture");

            // The new texture node's API node must be what the renderer's environment texture pin
            // now holds.
            Assert.Equal(texture.m_OctaneApiNode, OctaneWrapper.GetPinNodeByName(environment.m_OctaneApiNode, "texture"));
            // Only one tree item for the texture pin remains, so the old item was replaced rather
            // than added to.
            Assert.Single(environment.m_TreeNode.Nodes.Cast<TreeNode>(), item => ((Node)item.Tag).m_PinName == "texture");
            Assert.NotEmpty(texture.m_TreeNode.Nodes);

            ChooseNodeType(form, texture, Node.DELETE_NODE_STRING);
            // Disconnecting clears the renderer pin and the node's child items, and the combo then
            // shows the not-connected entry.
            Assert.Equal(IntPtr.Zero, OctaneWrapper.GetPinNodeByName(environment.m_OctaneApiNode, "texture"));
            Assert.Empty(texture.m_TreeNode.Nodes);
            Assert.Equal(Node.NOT_CONNECTED_STRING, SettingsBox.Controls.OfType<ComboBox>().First().SelectedItem);
        }

        private static void ChooseNodeType(SetupForm form, Node node, string type)
        {
            form.settingsTreeView.SelectedNode = node.m_TreeNode;
            // Relies on the node-type combo being the first ComboBox in the settings panel.
            SettingsBox.Controls.OfType<ComboBox>().First().SelectedItem = type;
        }

        [Fact]
        public void SaveToViewGivesTheViewItsOwnRenderTargetAndDeleteGoesBackToTheDefault()
        {
            SetupForm form = m_AddIn.OpenSetup();
            Node defaultNode = RenderManager.GetCurrentRenderTargetNode();
            ElementIndex view = HostManager.GetActive3dView();
            ViewManager.MenuCommand_SaveToView();

            Node viewNode = ViewManager.GetViewNode(view);
            Assert.Same(viewNode, RenderManager.GetCurrentRenderTargetNode());
            Assert.Same(viewNode, form.settingsTreeView.Nodes[0].Tag);
            // The view gets its own renderer node, not a second reference to the default one.
            Assert.NotEqual(defaultNode.m_OctaneApiNode, viewNode.m_OctaneApiNode);

            ViewManager.MenuCommand_DeleteFromView();
            Assert.Null(ViewManager.GetViewNode(view));
            Assert.Same(defaultNode, RenderManager.GetCurrentRenderTargetNode());
            // Deleting the view's copy switches back to the default without freeing the default's
            // renderer node.
            Assert.NotEqual(IntPtr.Zero, defaultNode.m_OctaneApiNode);
        }

        [Fact]
        public void ReopeningTheWindowShowsTheActiveViewsRenderTarget()
        {
            m_AddIn.OpenSetup();
            ViewManager.MenuCommand_SaveToView();
            Node viewNode = RenderManager.GetCurrentRenderTargetNode();
            UiManager.CloseSetupWindow();

            m_AddIn.Document.ActiveView = m_SecondView;
            // The second view has no stored target, so the window shows the default. Returning to
            // the first view shows its own target again.
            Assert.Same(ViewManager.GetDefaultSceneRenderTargetNode(), m_AddIn.OpenSetup().settingsTreeView.Nodes[0].Tag);
            UiManager.CloseSetupWindow();
            m_AddIn.Document.ActiveView = m_View;
            Assert.Same(viewNode, m_AddIn.OpenSetup().settingsTreeView.Nodes[0].Tag);
        }

        [Fact]
        public void LoadFromDefaultBringsBackTheSavedDefault()
        {
            m_AddIn.OpenSetup();
            Node fstop = RenderTarget("camera", "fstop");
            fstop.m_NodeValueFloat4.x = 5.6f;
            fstop.SetOctaneApiNodeValue();
            ViewManager.MenuCommand_SaveToDefault();
            fstop.m_NodeValueFloat4.x = 8;
            fstop.SetOctaneApiNodeValue();
            // The default was saved at 5.6 and then changed to 8, so loading must give 5.6 and
            // make the default node current.
            ViewManager.MenuCommand_LoadFromDefault();

            Node loaded = RenderManager.GetCurrentRenderTargetNode();
            Assert.Same(ViewManager.GetDefaultSceneRenderTargetNode(), loaded);
            Assert.Equal(5.6, PinValue(loaded.GetChildNode("camera"), "fstop").x, 4);
        }

        [Fact]
        public void PurgeDropsTheViewsRenderTargetsAndShowsTheDefault()
        {
            SetupForm form = m_AddIn.OpenSetup();
            ViewManager.MenuCommand_SaveToView();
            Node viewNode = RenderManager.GetCurrentRenderTargetNode();
            Application.thisApp.PurgeOctaneData();

            Assert.Null(ViewManager.GetViewNode(HostManager.GetActive3dView()));
            // Purge frees the view's renderer node as well as dropping its entry.
            Assert.Equal(IntPtr.Zero, viewNode.m_OctaneApiNode);
            Assert.Same(ViewManager.GetDefaultSceneRenderTargetNode(), RenderManager.GetCurrentRenderTargetNode());
            Assert.Same(RenderManager.GetCurrentRenderTargetNode(), form.settingsTreeView.Nodes[0].Tag);
        }

        [Fact]
        public void CudaApplySendsTheTicksToTheDeviceAndResetTicksItAgain()
        {
            SetupForm form = m_AddIn.OpenSetup();
            form.AccountActivated = true;   // the Cuda Devices tab is behind the renderer's activation check
            form.m_CudaCheckBoxes[0].Checked = false;
            RenderManager.MenuCommand_ApplyCudaDevices();
            // Applying with device 0 unticked turns off its render activity.
            Assert.False(OctaneWrapper.GetDeviceRenderActivity(0));

            RenderManager.MenuCommand_ResetCudaDevices();
            // Reset ticks device 0 again.
            Assert.True(form.m_CudaCheckBoxes[0].Checked);
        }

        [Fact]
        public void OutOfCoreApplyKeepsTheCurrentLimitAndHeadroomForBoxesThatHoldNoNumber()
        {
            SetupForm form = m_AddIn.OpenSetup();
            form.AccountActivated = true;   // the Cuda Devices tab is behind the renderer's activation check
            form.tabControl1.SelectedTab = Find<TabPage>(form, "cudaDevicesTabPage");
            Find<CheckBox>(form, "outOfCoreEnabledCheckBox").Checked = true;
            TextBox limit = Find<TextBox>(form, "outOfCoreLimitTextBox"), headroom = Find<TextBox>(form, "outOfCoreHeadroomTextBox");
            Button apply = Find<Button>(form, "applyOutOfCoreSettingsButton");
            limit.Text = "6";
            headroom.Text = "512";
            apply.PerformClick();
            limit.Text = "abc";
            headroom.Text = "";
            // The second apply has text that is not a number and an empty box. Both must keep the
            // values set by the first apply.
            apply.PerformClick();

            var usage = new OutOfCoreMemoryUsage();
            OctaneWrapper.GetOutOfCoreMemoryUsage(ref usage);
            // The limit is in gigabytes and the headroom in megabytes: 6 << 30 is 6442450944 bytes
            // and 512 << 20 is 536870912 bytes.
            Assert.Equal(new[] { 6UL << 30, 512UL << 20 }, new[] { usage.maxOutOfCore, OctaneWrapper.GetOutOfCoreGpuHeadroom() });
        }

        [Fact]
        public void HostLengthsAreWholeMillimetresAndTheHostsZIsTheRenderersY()
        {
            // One foot is 304.8 mm, which rounds to 305. Half a foot back is -152.4, which rounds
            // to -152.
            Assert.Equal(305, HostManager.ConvertFeetToMillimetres(1));
            Assert.Equal(-152, HostManager.ConvertFeetToMillimetres(-0.5));
            ApiVector v = HostManager.ConvertAxis(1, 2, 3);
            // The host's (1, 2, 3) becomes (1, 3, 2), because y and z swap places.
            Assert.Equal(new[] { 1f, 3f, 2f }, new[] { v.x, v.y, v.z });
        }

        [Fact]
        public void HostLookupsAnswerNullWhereThereIsNothing()
        {
            // Both the null id and an id with no element give null rather than throwing.
            Assert.Null(HostManager.GetElement(HostManager.NullElementId()));
            Assert.Null(HostManager.GetElement(new ElementId(999999)));
            View browser = (View)HostManager.GetElement(HostManager.GetProjectBrowserElement().m_ViewIndex);
            Assert.Equal(ViewType.ProjectBrowser, browser.ViewType);
            m_AddIn.Document.ActiveView = browser;
            // With the project browser active there is no active 3D view, and the lookup returns
            // null.
            Assert.Null(HostManager.GetActive3dView());
        }

        [Fact]
        public void AnOldRenderTargetIsFreedOnlyWhenItIsNeitherCurrentNorAView()
        {
            Node current = RenderManager.GetCurrentRenderTargetNode();
            // The current target is not freed, so its renderer node stays non-zero.
            RenderManager.DeleteOldRendertarget(current);
            Assert.NotEqual(IntPtr.Zero, current.m_OctaneApiNode);

            Node viewNode = Node.CreateNodesFromOctaneApiNodes(OctaneWrapper.CreateNode(OctaneNodeType.NT_RENDER_TARGET), "{3D}");
            ViewManager.AppendViewNode(viewNode, HostManager.GetActive3dView());
            // A target registered for a view is also kept. Once the view entry is deleted, the
            // same call frees it and zeroes the node.
            RenderManager.DeleteOldRendertarget(viewNode);
            Assert.NotEqual(IntPtr.Zero, viewNode.m_OctaneApiNode);

            ViewManager.DeleteViewNode(HostManager.GetActive3dView());
            RenderManager.DeleteOldRendertarget(viewNode);
            Assert.Equal(IntPtr.Zero, viewNode.m_OctaneApiNode);
        }

        [Fact]
        public void TheCameraFollowsTheHostViewUnlessItIsLocked()
        {
            Node camera = RenderTarget("camera");
            ViewOrientation3D orientation = m_View.GetOrientation();
            RenderManager.UpdateCameraMonitor();

            // The expected height is the host eye's Z converted to millimetres, which lands in the
            // renderer's y.
            float height = HostManager.ConvertFeetToMillimetres(orientation.EyePosition.Z);
            Assert.Equal(height, PinValue(camera, "pos").y);
            Assert.Equal(orientation.UpDirection.Z, PinValue(camera, "up").y, 4);
            // The up vector is mapped with the same axis swap, host Z to y and host Y to z.
            Assert.Equal(orientation.UpDirection.Y, PinValue(camera, "up").z, 4);

            UiManager.SetCameraLocked(true);
            m_AddIn.Document.ActiveView = m_SecondView;
            RenderManager.UpdateCameraMonitor();
            // With the camera locked, changing to the second view and updating again leaves the
            // height unchanged.
            Assert.Equal(height, PinValue(camera, "pos").y);
        }
    }
}
