using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace OctaneRenderPlugin.Tests
{
    // The viewport opened from the setup window on the host example's sample model (264
    // triangles, 8 elements), with a fresh configuration for each test.
    [Collection("Configuration")]
    public class ViewportTests : IDisposable
    {
        readonly string m_Home = Path.Combine(Path.GetTempPath(), "vptest-" + Guid.NewGuid().ToString("N"));
        readonly string m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly ConfigurationData m_OldData;
        readonly ConfigurationData m_Data = new ConfigurationData();
        ViewportForm m_Viewport;

        public ViewportTests()
        {
            Directory.CreateDirectory(m_Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Home);
            new Configuration();
            m_OldData = UiManager.GetConfiguration().m_ConfigurationData;
            UiManager.GetConfiguration().m_ConfigurationData = m_Data;
            m_Data.ProgressiveSaveOutputFolder = m_Home;
            m_Data.ViewportX = 30;
            m_Data.ViewportWidth = 500;
            m_Data.ViewportHeight = 400;

            // started as the host starts the add-in, then the ribbon button and Open Viewport
            var app = new Autodesk.Revit.ApplicationServices.Application();
            var doc = ObjModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "sample.obj"), app);
            var host = new UIControlledApplication(new UIApplication(app));
            new Application().OnStartup(host);
            host.ControlledApplication.RaiseDocumentOpened(doc);
            host.RaiseIdling();
            string message = null;
            new Command().Execute(null, ref message, null);
            UiManager.GetSetupForm().SettingsOpenViewportButton.PerformClick();
            m_Viewport = UiManager.GetViewportForm();
        }

        public void Dispose()
        {
            UiManager.SetCameraLocked(false);
            UiManager.CloseSetupWindow();
            UiManager.GetConfiguration().m_ConfigurationData = m_OldData;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Directory.Delete(m_Home, true);
        }

        static void Pump(int milliseconds)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; System.Threading.Thread.Sleep(10))
                System.Windows.Forms.Application.DoEvents();
        }

        static IEnumerable<Control> AllControls(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        T Item<T>() where T : ToolStripItem
        {
            return AllControls(m_Viewport).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<T>()).First();
        }

        bool PressKey(Keys key)
        {
            Message keyDown = Message.Create(m_Viewport.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            return m_Viewport.PreProcessMessage(ref keyDown);
        }

        static Float4 CameraPin(string pinName)
        {
            return RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera").GetChildNode(pinName).m_NodeValueFloat4;
        }

        [Fact]
        public void OpenViewportShowsTheRenderAndTheLoadedModelsStatistics()
        {
            Pump(400);
            Assert.Contains("Triangles: 264", Item<ToolStripStatusLabel>().Text);
            Assert.DoesNotContain("Loaded:", Item<ToolStripStatusLabel>().Text);

            m_Data.DisplayDiagnostics = true;
            Pump(400);
            Assert.Contains("Loaded: 8 elements, 264 triangles", Item<ToolStripStatusLabel>().Text);
        }

        [Fact]
        public void CancelDuringALoadStopsItAndTheNextLoadRunsWhole()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            Control status = setupForm.Controls.Find("statusLabel", true)[0];
            Button cancel = (Button)setupForm.Controls.Find("cancelButton", true)[0];
            EventHandler clickCancel = (s, e) => { if (cancel.Visible) cancel.PerformClick(); };
            IntPtr renderTarget = RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode;
            OctaneWrapper.SetPinNodeByPinName(renderTarget, "mesh", IntPtr.Zero);

            status.TextChanged += clickCancel;
            setupForm.SettingsOpenViewportButton.PerformClick();
            status.TextChanged -= clickCancel;
            Assert.Equal(IntPtr.Zero, OctaneWrapper.GetPinNodeByName(renderTarget, "mesh"));
            Assert.True(setupForm.SettingsOpenViewportButton.Visible);
            Assert.False(cancel.Visible);

            setupForm.SettingsOpenViewportButton.PerformClick();
            Assert.Equal(264, RenderManager.m_LoadedTriangles);
        }

        [Fact]
        public void UnlockedResolutionFollowsThePanelAndLockedItStays()
        {
            UiManager.GetSetupForm().resolutionLockCheckBox.Checked = false;
            m_Viewport.Size = new Size(600, 450);
            Node resolution = RenderManager.GetResolutionNode();
            Assert.Equal(m_Viewport.panel1.Width - UiManager.m_ViewportPadding, resolution.m_NodeValueInt3.x);
            Assert.Equal(m_Viewport.panel1.Height - UiManager.m_ViewportPadding, resolution.m_NodeValueInt3.y);

            UiManager.GetSetupForm().resolutionLockCheckBox.Checked = true;
            int lockedWidth = resolution.m_NodeValueInt3.x;
            m_Viewport.Size = new Size(520, 420);
            Assert.Equal(lockedWidth, resolution.m_NodeValueInt3.x);
        }

        [Fact]
        public void RenderPassComboListsTheEnabledPassesAndKeepsTheChosenOne()
        {
            SetupForm setupForm = UiManager.GetSetupForm();
            Node passes = RenderManager.GetCurrentRenderTargetNode().GetChildNode("renderPasses");
            Action<string, bool> enable = (pinName, on) =>
            {
                setupForm.settingsTreeView.SelectedNode = passes.GetChildNode(pinName).m_TreeNode;
                AllControls(setupForm).OfType<GroupBox>().First(g => g.Text == "Node Parameters").Controls.OfType<CheckBox>().First().Checked = on;
            };
            ToolStripComboBox combo = Item<ToolStripComboBox>();
            try
            {
                enable("diffuse", true);
                Assert.Equal(new object[] { "beauty", "diffuse" }, combo.Items.Cast<object>());
                combo.SelectedItem = "diffuse";
                enable("beauty", false);
                Assert.Equal(new object[] { "diffuse" }, combo.Items.Cast<object>());
                enable("beauty", true);
                Assert.Equal("diffuse", combo.SelectedItem);
            }
            finally
            {
                enable("diffuse", false);
            }
        }

        [Fact]
        public void LockedCameraMovesWithTheSelectedNavigationKeys()
        {
            Assert.False(PressKey(Keys.W));
            Item<ToolStripButton>().PerformClick();
            Assert.True(UiManager.IsCameraLocked());

            Float4 pos = CameraPin("pos"), target = CameraPin("target");
            Assert.True(PressKey(Keys.W));
            // one step is a tenth of the way to the target; the target moves with the camera
            Assert.Equal(pos.x + 0.1f * (target.x - pos.x), CameraPin("pos").x, 2);
            Assert.Equal(target.z + 0.1f * (target.z - pos.z), CameraPin("target").z, 2);

            m_Data.ViewportNavigationKeys = 1;
            float y = CameraPin("pos").y;
            Assert.False(PressKey(Keys.E));
            Assert.True(PressKey(Keys.PageUp));
            Assert.True(CameraPin("pos").y > y);

            Item<ToolStripButton>().PerformClick();
            Assert.False(UiManager.IsCameraLocked());
            pos = CameraPin("pos");
            Assert.False(PressKey(Keys.W));
            Assert.Equal(pos.z, CameraPin("pos").z);
        }

        [Fact]
        public void ProgressiveSaveNumbersOnFromTheLastImageInTheChosenFormat()
        {
            File.WriteAllText(Path.Combine(m_Home, "viewport00001.jpg"), "");
            m_Data.FileSaveFormat = 1;
            m_Data.ProgressiveSaveInterval = 0;
            m_Data.ProgressiveSaveEnabled = true;
            Pump(400);

            byte[] bytes = File.ReadAllBytes(Path.Combine(m_Home, "viewport00002.jpg"));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
        }

        [Fact]
        public void ClosingTheSetupWindowClosesTheViewportAndKeepsItsPlace()
        {
            Assert.Equal(new Rectangle(30, 100, 500, 400), m_Viewport.Bounds);
            m_Viewport.Bounds = new Rectangle(60, 70, 560, 430);

            UiManager.CloseSetupWindow();

            Assert.False(UiManager.IsViewportOpen());
            ConfigurationData saved = new Configuration().m_ConfigurationData;
            Assert.Equal(new[] { 60, 70, 560, 430 }, new[] { saved.ViewportX, saved.ViewportY, saved.ViewportWidth, saved.ViewportHeight });
        }
    }
}
