/*
 * Exercises the render viewport through the add-in harness: each test gets a fresh AddIn, adjusts
 * its config, opens the setup window and then the viewport, and disposes the harness afterwards.
 * Tests drive the viewport through its tool strip items, key messages and form size. They check
 * results on render target nodes, the native renderer log, files in the add-in home folder and the
 * saved configuration. Tests in the AddIn.Collection collection share one xUnit collection, so
 * xUnit does not run them in parallel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using static OctaneRenderPlugin.Tests.AddIn;

namespace OctaneRenderPlugin.Tests
{
    // The viewport opened from the setup window on the sample model.
    [Collection(AddIn.Collection)]
    public class ViewportTests : IDisposable
    {
        readonly AddIn m_AddIn = new AddIn();
        readonly ViewportForm m_Viewport;

        public ViewportTests()
        {
            // The config is set before the setup window opens, so the viewport opens with this
            // size and X position and saves into the harness home folder.
            m_AddIn.Config.ProgressiveSaveOutputFolder = m_AddIn.Home;
            m_AddIn.Config.ViewportX = 30;
            m_AddIn.Config.ViewportWidth = 500;
            m_AddIn.Config.ViewportHeight = 400;
            m_AddIn.OpenSetup();
            m_Viewport = OpenViewport();
        }

        public void Dispose() { m_AddIn.Dispose(); }

        T Item<T>() where T : ToolStripItem
        {
            // Searches every control of the viewport for tool strips and returns the first item of
            // type T, so a test reaching for a kind of item gets whichever comes first; First
            // throws if the viewport has none.
            return All(m_Viewport).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<T>()).First();
        }

        bool PressKey(Keys key)
        {
            // Sends the key straight to PreProcessMessage; the result tells whether the viewport
            // handled the key.
            Message keyDown = Message.Create(m_Viewport.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            return m_Viewport.PreProcessMessage(ref keyDown);
        }

        /// <summary>
        /// Reads the float4 value of a pin on the render target's camera node.
        /// </summary>
        static Float4 CameraPin(string pinName) => RenderTarget("camera", pinName).m_NodeValueFloat4;

        [DllImport("OctaneWrapper", EntryPoint = "GetLogStr")]
        static extern IntPtr GetLogStr();

        /// <summary>
        /// The native log is read as an ANSI string, so a test can check its tail.
        /// </summary>
        static string RendererLog() => Marshal.PtrToStringAnsi(GetLogStr());

        [Fact]
        public void OpenViewportShowsTheRenderAndTheLoadedModelsStatistics()
        {
            // Pumping lets the load finish and the status label update.
            Pump(400);
            Assert.Contains("Triangles: 264", Item<ToolStripStatusLabel>().Text);
            Assert.DoesNotContain("Loaded:", Item<ToolStripStatusLabel>().Text);

            // Diagnostics add the "Loaded:" element and triangle counts to the same label.
            m_AddIn.Config.DisplayDiagnostics = true;
            Pump(400);
            Assert.Contains("Loaded: 8 elements, 264 triangles", Item<ToolStripStatusLabel>().Text);
        }

        [Fact]
        public void CancelDuringALoadStopsItAndTheNextLoadRunsWhole()
        {
            SetupForm setupForm = Setup;
            Control status = Find<Label>(setupForm, "statusLabel");
            Button cancel = Find<Button>(setupForm, "cancelButton");
            // Clicks cancel on the first status text change, while the load is still running.
            EventHandler clickCancel = (s, e) => { if (cancel.Visible) cancel.PerformClick(); };
            IntPtr renderTarget = RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode;
            // The mesh pin is cleared first, so the later check shows whether the cancelled load
            // left it unset.
            OctaneWrapper.SetPinNodeByPinName(renderTarget, "mesh", IntPtr.Zero);

            bool buttonsBack = false;
            // The queued answer handles the message box shown after cancelling, noting whether the
            // open button was already back and what the box said.
            m_AddIn.Answers.Enqueue(f => { buttonsBack = setupForm.SettingsOpenViewportButton.Visible && (string)MessageText(f) == "Load cancelled."; f.Close(); });
            status.TextChanged += clickCancel;
            setupForm.SettingsOpenViewportButton.PerformClick();
            // Unhooked before the second click, so that load is not cancelled.
            status.TextChanged -= clickCancel;
            Assert.True(buttonsBack);
            Assert.Equal(IntPtr.Zero, OctaneWrapper.GetPinNodeByName(renderTarget, "mesh"));
            Assert.True(setupForm.SettingsOpenViewportButton.Visible);
            Assert.False(cancel.Visible);

            setupForm.SettingsOpenViewportButton.PerformClick();
            Assert.Equal(264, RenderManager.m_LoadedTriangles);
        }

        [Fact]
        public void UnlockedResolutionFollowsThePanelAndLockedItStays()
        {
            Setup.resolutionLockCheckBox.Checked = false;
            m_Viewport.Size = new Size(600, 450);
            Node resolution = RenderManager.GetResolutionNode();
            // Unlocked, the resolution is the panel size less the padding.
            Assert.Equal(m_Viewport.panel1.Width - UiManager.m_ViewportPadding, resolution.m_NodeValueInt3.x);
            Assert.Equal(m_Viewport.panel1.Height - UiManager.m_ViewportPadding, resolution.m_NodeValueInt3.y);

            Setup.resolutionLockCheckBox.Checked = true;
            // Once locked, a later resize must leave the width as it was.
            int lockedWidth = resolution.m_NodeValueInt3.x;
            m_Viewport.Size = new Size(520, 420);
            Assert.Equal(lockedWidth, resolution.m_NodeValueInt3.x);
        }

        [Fact]
        public void RenderPassComboListsTheEnabledPassesAndHandsTheChosenOneToTheRenderer()
        {
            SetupForm setupForm = Setup;
            Node passes = RenderTarget("renderPasses");
            Action<string, bool> enable = (pinName, on) =>
            {
                // A pass is switched by selecting its tree node and setting the first check box in
                // the settings box.
                setupForm.settingsTreeView.SelectedNode = passes.GetChildNode(pinName).m_TreeNode;
                SettingsBox.Controls.OfType<CheckBox>().First().Checked = on;
            };
            ToolStripComboBox combo = Item<ToolStripComboBox>();
            try
            {
                enable("diffuse", true);
                // The combo lists only the enabled passes, in this order.
                Assert.Equal(new object[] { "beauty", "diffuse" }, combo.Items.Cast<object>());
                combo.SelectedItem = "diffuse";
                Assert.EndsWith("Image asked for render pass \"diffuse\"\n", RendererLog());
                enable("beauty", false);
                Assert.Equal(new object[] { "diffuse" }, combo.Items.Cast<object>());
                enable("beauty", true);
                // Re-enabling beauty keeps diffuse as the chosen pass.
                Assert.Equal("diffuse", combo.SelectedItem);
            }
            finally
            {
                // Diffuse is turned off again, so the render target is left as it was for other
                // tests.
                enable("diffuse", false);
            }
        }

        [Fact]
        public void LockedCameraMovesWithTheSelectedNavigationKeys()
        {
            // While the camera is unlocked, the viewport does not handle W.
            Assert.False(PressKey(Keys.W));
            Item<ToolStripButton>().PerformClick();
            Assert.True(UiManager.IsCameraLocked());

            Float4 pos = CameraPin("pos"), target = CameraPin("target");
            Assert.True(PressKey(Keys.W));
            // one step is a tenth of the way to the target; the target moves with the camera
            Assert.Equal(pos.x + 0.1f * (target.x - pos.x), CameraPin("pos").x, 2);
            Assert.Equal(target.z + 0.1f * (target.z - pos.z), CameraPin("target").z, 2);

            // Setting 1 switches the key set, so E is no longer handled and PageUp raises the
            // camera.
            m_AddIn.Config.ViewportNavigationKeys = 1;
            float y = CameraPin("pos").y;
            Assert.False(PressKey(Keys.E));
            Assert.True(PressKey(Keys.PageUp));
            Assert.True(CameraPin("pos").y > y);

            Item<ToolStripButton>().PerformClick();
            Assert.False(UiManager.IsCameraLocked());
            pos = CameraPin("pos");
            // After unlocking again, W is ignored and the camera z stays put.
            Assert.False(PressKey(Keys.W));
            Assert.Equal(pos.z, CameraPin("pos").z);
        }

        [Fact]
        public void ProgressiveSaveNumbersOnFromTheLastImageInTheChosenFormat()
        {
            // An existing image numbered 00001 makes the next progressive save use 00002.
            m_AddIn.WriteFile("viewport00001.jpg", "");
            m_AddIn.Config.FileSaveFormat = 1;
            // An interval of 0 lets the save happen within the pump below.
            m_AddIn.Config.ProgressiveSaveInterval = 0;
            m_AddIn.Config.ProgressiveSaveEnabled = true;
            Pump(400);

            byte[] bytes = File.ReadAllBytes(Path.Combine(m_AddIn.Home, "viewport00002.jpg"));
            // The placeholder was empty, so matching first bytes show the new file holds written
            // image data.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
        }

        [Fact]
        public void ClosingTheSetupWindowClosesTheViewportAndKeepsItsPlace()
        {
            // X, width and height come from the config set in the constructor.
            Assert.Equal(new Rectangle(30, 100, 500, 400), m_Viewport.Bounds);
            m_Viewport.Bounds = new Rectangle(60, 70, 560, 430);

            UiManager.CloseSetupWindow();

            Assert.False(UiManager.IsViewportOpen());
            // A fresh Configuration reads back what closing the setup window saved.
            ConfigurationData saved = new Configuration().m_ConfigurationData;
            Assert.Equal(new[] { 60, 70, 560, 430 }, new[] { saved.ViewportX, saved.ViewportY, saved.ViewportWidth, saved.ViewportHeight });
        }
    }
}
