using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The render viewport. It shows the renderer's image of the current render target, refreshed
    /// every RefreshRate ms, with the render statistics below it. While the resolution is not
    /// locked, the render resolution follows panel1 less UiManager.m_ViewportPadding. The camera
    /// lock stops the Octane camera following the Revit view, and the navigation keys then move it.
    /// </summary>
    public class ViewportForm : Form
    {
        public Panel panel1;
        private ToolStrip m_ToolStrip;
        private ToolStripButton m_CameraLockButton;
        private ToolStripComboBox m_RenderPassComboBox;
        private StatusStrip m_StatusStrip;
        private ToolStripStatusLabel m_StatisticsLabel;
        private Timer m_RefreshTimer;
        private Bitmap m_Image = null;

        /// <summary>
        /// Progressive save: the images are numbered on from the last frame found in the output
        /// folder, so a new viewport session does not overwrite earlier frames.
        /// </summary>
        private int m_ProgressiveSaveFrame = 0;
        private DateTime m_LastProgressiveSave = DateTime.Now;

        /// <summary>
        /// FileSaveFormat indexes these two arrays: 0 png, 1 jpg, 2 bmp, 3 tif.
        /// </summary>
        private static readonly ImageFormat[] m_SaveFormats = new ImageFormat[] { ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp, ImageFormat.Tiff };
        private static readonly string[] m_SaveExtensions = new string[] { ".png", ".jpg", ".bmp", ".tif" };

        /// <summary>
        /// ViewportNavigationKeys selects a row: 0 is W/S forward and back, A/D left and right,
        /// E/Q up and down; 1 is the arrow keys with PageUp/PageDown for up and down.
        /// Columns: forward, back, left, right, up, down.
        /// </summary>
        private static readonly Keys[][] m_NavigationKeys = new Keys[][] {
            new Keys[] { Keys.W, Keys.S, Keys.A, Keys.D, Keys.E, Keys.Q },
            new Keys[] { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.PageUp, Keys.PageDown } };

        /// <summary>
        /// One key press moves the camera by this fraction of its distance to the target.
        /// </summary>
        private const float m_NavigationStep = 0.1f;

        public ViewportForm()
        {
            ConfigurationData config = UiManager.GetConfiguration().m_ConfigurationData;

            Text = "Octane Viewport";
            panel1 = new Panel();
            panel1.Dock = DockStyle.Fill;
            panel1.BackColor = Color.DimGray;
            panel1.Paint += new PaintEventHandler(panel1_Paint);
            panel1.SizeChanged += new EventHandler(panel1_SizeChanged);

            m_CameraLockButton = new ToolStripButton("Camera Lock", Properties.Resources.LOCK);
            m_CameraLockButton.CheckOnClick = true;
            m_CameraLockButton.Checked = UiManager.IsCameraLocked();
            m_CameraLockButton.ToolTipText = "Locks the Octane camera: it no longer follows the Revit view and is moved with the "
                + (config.ViewportNavigationKeys == 1 ? "arrow and PageUp/PageDown" : "W, A, S, D, Q and E") + " keys in the Viewport.";
            m_CameraLockButton.CheckedChanged += new EventHandler(cameraLockButton_CheckedChanged);

            m_RenderPassComboBox = new ToolStripComboBox();
            m_RenderPassComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_RenderPassComboBox.ToolTipText = "Render pass shown in the Viewport. Enable passes in the rendertarget's render passes node.";
            m_RenderPassComboBox.SelectedIndexChanged += new EventHandler(renderPassComboBox_SelectedIndexChanged);

            m_ToolStrip = new ToolStrip();
            m_ToolStrip.Items.Add(m_CameraLockButton);
            m_ToolStrip.Items.Add(new ToolStripSeparator());
            m_ToolStrip.Items.Add(new ToolStripLabel("Render Pass:"));
            m_ToolStrip.Items.Add(m_RenderPassComboBox);

            m_StatisticsLabel = new ToolStripStatusLabel();
            m_StatusStrip = new StatusStrip();
            m_StatusStrip.Items.Add(m_StatisticsLabel);

            // The fill panel is added first, so the tool and status strips dock around it.
            Controls.Add(panel1);
            Controls.Add(m_ToolStrip);
            Controls.Add(m_StatusStrip);

            // Manual placement so the saved ViewportX/Y apply, as SetupForm does with SetupX/Y.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(config.ViewportX, config.ViewportY);
            Size = new Size(config.ViewportWidth, config.ViewportHeight);

            // A Windows Forms timer ticks on the UI thread, so it can draw and read the node tree.
            m_RefreshTimer = new Timer();
            m_RefreshTimer.Interval = Math.Max(1, config.RefreshRate);
            m_RefreshTimer.Tick += new EventHandler(ViewportTimerTickEvent);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UiManager.SetViewportForm(this);
            try
            {
                SetupRenderPassCombobox();
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ViewportForm.OnLoad", ex);
            }
            m_RefreshTimer.Start();
        }

        /// <summary>
        /// The bounds saved are the normal-state ones, so a maximised or minimised viewport opens
        /// at its last normal place and size.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_RefreshTimer.Stop();
            UiManager.SetViewportForm(null);
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Configuration config = UiManager.GetConfiguration();
            config.m_ConfigurationData.ViewportX = bounds.X;
            config.m_ConfigurationData.ViewportY = bounds.Y;
            config.m_ConfigurationData.ViewportWidth = bounds.Width;
            config.m_ConfigurationData.ViewportHeight = bounds.Height;
            config.SaveSettings();
            if (m_Image != null)
            {
                m_Image.Dispose();
                m_Image = null;
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Fills the render pass combo with the enabled bool pins of the render target's render
        /// passes node. The selected pass stays selected while it is still enabled.
        /// </summary>
        public void SetupRenderPassCombobox()
        {
            string selectedPass = m_RenderPassComboBox.SelectedItem as string;
            m_RenderPassComboBox.Items.Clear();
            Node renderTargetNode = RenderManager.GetCurrentRenderTargetNode();
            Node renderPassesNode = renderTargetNode == null ? null : renderTargetNode.m_FirstChild;
            while (renderPassesNode != null && renderPassesNode.m_OctaneApiNodeType != OctaneNodeType.NT_RENDER_PASSES)
            {
                renderPassesNode = renderPassesNode.m_NextSibling;
            }
            if (renderPassesNode != null)
            {
                for (Node child = renderPassesNode.m_FirstChild; child != null; child = child.m_NextSibling)
                {
                    if (child.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_BOOL && child.m_NodeValueInt3.x != 0)
                    {
                        m_RenderPassComboBox.Items.Add(child.m_PinName);
                    }
                }
            }
            if (selectedPass != null && m_RenderPassComboBox.Items.Contains(selectedPass))
            {
                m_RenderPassComboBox.SelectedItem = selectedPass;
            }
            else if (m_RenderPassComboBox.Items.Count > 0)
            {
                m_RenderPassComboBox.SelectedIndex = 0;
            }
        }

        private void renderPassComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewportTimerTickEvent(sender, e);
        }

        private void cameraLockButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                UiManager.SetCameraLocked(m_CameraLockButton.Checked);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("cameraLockButton_CheckedChanged", ex);
            }
        }

        /// <summary>
        /// An unlocked resolution follows the panel. A panel no larger than the padding (for
        /// example a minimised window) leaves the resolution as it is.
        /// </summary>
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (UiManager.GetViewportForm() != this || UiManager.IsResolutionLocked())
                    return;
                if (panel1.Width <= UiManager.m_ViewportPadding || panel1.Height <= UiManager.m_ViewportPadding)
                    return;
                RenderManager.SetResolutionAndCameraPins();
                RenderManager.UpdateChangeManager(false);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("panel1_SizeChanged", ex);
            }
        }

        /// <summary>
        /// The image is drawn centred, so with the padding it sits inside an even grey border.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if (m_Image != null)
            {
                e.Graphics.DrawImageUnscaled(m_Image, (panel1.Width - m_Image.Width) / 2, (panel1.Height - m_Image.Height) / 2);
            }
        }

        /// <summary>
        /// The navigation keys move the camera only while it is locked. Otherwise every key keeps
        /// its normal meaning.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (m_CameraLockButton.Checked && MoveCamera(keyData))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Moves the camera's "pos" and "target" together, so the view direction is kept: along
        /// the view direction, sideways, or along the Octane up axis (Y).
        /// </summary>
        private bool MoveCamera(Keys key)
        {
            Keys[] keys = m_NavigationKeys[UiManager.GetConfiguration().m_ConfigurationData.ViewportNavigationKeys == 1 ? 1 : 0];
            int direction = Array.IndexOf(keys, key);
            if (direction < 0)
                return false;
            try
            {
                Node cameraNode = RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera");
                Node posNode = cameraNode == null ? null : cameraNode.GetChildNode("pos");
                Node targetNode = cameraNode == null ? null : cameraNode.GetChildNode("target");
                if (posNode == null || targetNode == null)
                    return true;

                Float4 pos = posNode.m_NodeValueFloat4;
                Float4 target = targetNode.m_NodeValueFloat4;
                float fx = target.x - pos.x, fy = target.y - pos.y, fz = target.z - pos.z;
                float step = m_NavigationStep * (float)Math.Sqrt(fx * fx + fy * fy + fz * fz);
                float dx, dy, dz;
                if (direction < 2)
                {
                    dx = fx;
                    dy = fy;
                    dz = fz;
                }
                else if (direction < 4)
                {
                    // forward x up, with up = (0, 1, 0), points to the right
                    dx = -fz;
                    dy = 0;
                    dz = fx;
                }
                else
                {
                    dx = 0;
                    dy = 1;
                    dz = 0;
                }
                float length = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                if (length == 0)
                    return true;
                // back, left and down are the negatives of forward, right and up
                float scale = (direction == 1 || direction == 2 || direction == 5 ? -step : step) / length;
                posNode.m_NodeValueFloat4 = new Float4(pos.x + dx * scale, pos.y + dy * scale, pos.z + dz * scale, pos.w);
                targetNode.m_NodeValueFloat4 = new Float4(target.x + dx * scale, target.y + dy * scale, target.z + dz * scale, target.w);
                posNode.SetOctaneApiNodeValue();
                targetNode.SetOctaneApiNodeValue();
                posNode.SetTreeItemText();
                targetNode.SetTreeItemText();
                RenderManager.UpdateChangeManager(false);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("MoveCamera", ex);
            }
            return true;
        }

        /// <summary>
        /// Fetches the image of the chosen render pass and the statistics and runs the progressive
        /// save; a newly chosen pass is fetched at once. After an error the
        /// timer stays stopped, so the message is not repeated on every tick.
        /// </summary>
        private void ViewportTimerTickEvent(object sender, EventArgs args)
        {
            try
            {
                int width = 0, height = 0;
                OctaneWrapper.GetRenderImageSize(ref width, ref height);
                if (width > 0 && height > 0)
                {
                    // BGRA bytes are the memory layout of a 32bpp ARGB bitmap, whose stride is
                    // always width * 4.
                    byte[] pixels = new byte[width * height * 4];
                    OctaneWrapper.GetRenderImage(pixels, width, height, m_RenderPassComboBox.SelectedItem as string);
                    Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                    BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                    image.UnlockBits(data);
                    if (m_Image != null)
                        m_Image.Dispose();
                    m_Image = image;
                    panel1.Invalidate();
                }

                RenderStatistics stats = new RenderStatistics();
                OctaneWrapper.GetRenderStatistics(ref stats);
                string text = String.Format("{0} x {1}  Meshes: {2}  Triangles: {3}  Materials: {4}  Samples: {5}",
                    width, height, stats.mMeshCount, stats.mTriangleCount, stats.mMaterialCount, stats.mSampleCount);
                ConfigurationData config = UiManager.GetConfiguration().m_ConfigurationData;
                if (config.DisplayDiagnostics)
                {
                    text += String.Format("  |  Loaded: {0} elements, {1} triangles, {2} without material",
                        RenderManager.m_LoadedElements, RenderManager.m_LoadedTriangles, RenderManager.m_ElementsWithoutMaterial);
                }
                m_StatisticsLabel.Text = text;

                // ProgressiveSaveInterval is in ms, like RefreshRate.
                if (config.ProgressiveSaveEnabled && m_Image != null && (DateTime.Now - m_LastProgressiveSave).TotalMilliseconds >= config.ProgressiveSaveInterval)
                {
                    m_LastProgressiveSave = DateTime.Now;
                    SaveProgressiveImage(config);
                }
            }
            catch (Exception ex)
            {
                m_RefreshTimer.Stop();
                UiManager.DisplayException("ViewportTimerTickEvent", ex);
            }
        }

        private void SaveProgressiveImage(ConfigurationData config)
        {
            int format = config.FileSaveFormat >= 0 && config.FileSaveFormat < m_SaveFormats.Length ? config.FileSaveFormat : 0;
            Directory.CreateDirectory(config.ProgressiveSaveOutputFolder);
            string fileName;
            do
            {
                ++m_ProgressiveSaveFrame;
                fileName = Path.Combine(config.ProgressiveSaveOutputFolder, "viewport" + m_ProgressiveSaveFrame.ToString("D5") + m_SaveExtensions[format]);
            } while (File.Exists(fileName));
            m_Image.Save(fileName, m_SaveFormats[format]);
        }
    }
}
