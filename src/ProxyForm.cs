/*
 * A modal dialog edits the geometry proxy settings of the element that is selected when it opens.
 * The constructor loads the element's entry in ProxyManager.m_Proxys, or the defaults of a new
 * ProxyInfo, into the controls. OK copies the controls back through CopySettingsTo: it adds or
 * removes the proxy, then either reloads the mesh or pushes the new values to the live render.
 * Save as Family Default binary-serializes the same settings to a per-family file under the
 * configuration folder. The static helpers find that file from an element id, and
 * LoadProxyFromFamilyDefault reads it into an existing proxy entry.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The proxy dialog of the selected element (ProxyManager.m_CurrentSelectedElementIndex): makes
    /// it a geometry proxy or not, with its mesh file, scale, rotation and the file's unit. These
    /// can be saved as its family's default, which ProxyManager.ApplyAllDefaultProxies gives to
    /// every instance of the family.
    /// </summary>
    public class ProxyForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Family defaults are files named after the family in this folder of the configuration
        /// folder, each a ProxyDefaultData written by a binary formatter.
        /// </summary>
        public const string proxyDefaultsFolder = "\\OctaneRender for Revit\\ProxyDefaults";
        /// <summary>
        /// Appended to the cleansed family name, e.g. family "Desk" gives Desk.bin.
        /// </summary>
        public const string proxyDefaultsFileExtension = ".bin";

        /// <summary>
        /// The renderer's scale unit codes are 1 to 11 in this order (m_OctaneScale, default 4).
        /// </summary>
        public static readonly string[] ScaleUnits = new string[] { "Millimetres", "Centimetres", "Decimetres", "Metres", "Decametres", "Hectometres", "Kilometres", "Inches", "Feet", "Yards", "Miles" };

        /// <summary>
        /// Copied once in the constructor, so a later change of
        /// ProxyManager.m_CurrentSelectedElementIndex does not retarget an open dialog.
        /// </summary>
        private ElementIndex m_ElementIndex;

        public CheckBox isProxyCheckBox;
        public TextBox fileTextBox;
        public Button browseButton;
        public CheckBox scaleAllAxisCheckBox;
        public NumericUpDown scaleUpDown, xScaleUpDown, yScaleUpDown, zScaleUpDown;
        public NumericUpDown xRotationUpDown, yRotationUpDown, zRotationUpDown;
        public ComboBox scaleUnitComboBox;
        public Button saveDefaultButton, okButton, cancelButton;

        public ProxyForm()
        {
            m_ElementIndex = ProxyManager.m_CurrentSelectedElementIndex;
            Element element = HostManager.GetElement(m_ElementIndex.m_ProxyIndex);
            // The title falls back to an empty name when the element is not found.
            InitializeComponent(element == null ? "" : element.Name);

            // The dialog opens with the proxy's settings, or for a plain element with the defaults
            // of a new proxy.
            ProxyInfo proxyInfo;
            // On a miss TryGetValue leaves proxyInfo null, so a fresh ProxyInfo supplies the
            // starting values.
            bool isProxy = ProxyManager.m_Proxys.TryGetValue(m_ElementIndex.m_ProxyIndex, out proxyInfo);
            if (!isProxy)
                proxyInfo = new ProxyInfo();
            isProxyCheckBox.Checked = isProxy;
            fileTextBox.Text = proxyInfo.m_ObjFilename;
            scaleAllAxisCheckBox.Checked = proxyInfo.m_ScaleAllAxis;
            SetValue(scaleUpDown, proxyInfo.m_Scale);
            SetValue(xScaleUpDown, proxyInfo.m_XScale);
            SetValue(yScaleUpDown, proxyInfo.m_YScale);
            SetValue(zScaleUpDown, proxyInfo.m_ZScale);
            SetValue(xRotationUpDown, proxyInfo.m_XRotation);
            SetValue(yRotationUpDown, proxyInfo.m_YRotation);
            SetValue(zRotationUpDown, proxyInfo.m_ZRotation);
            // Maps the 1-based unit code to a combo index and clamps out-of-range codes: 4 gives
            // index 3 (Metres), 0 or less gives 0 (Millimetres), and 15 gives 10 (Miles).
            scaleUnitComboBox.SelectedIndex = Math.Max(0, Math.Min(ScaleUnits.Length, proxyInfo.m_OctaneScale) - 1);
            saveDefaultButton.Enabled = GetFamilyDefaultFile(m_ElementIndex.m_ProxyIndex) != null;
            // Applies the enabled rules once for the initial check box states; afterwards the two
            // check boxes call it on every change.
            UpdateEnabledControls(null, null);
        }

        /// <summary>
        /// Labels and up-downs are added to Controls inside AddLabel and AddUpDown; the other
        /// controls are added by the AddRange at the end, so every control is in the collection
        /// that UpdateEnabledControls walks.
        /// </summary>
        private void InitializeComponent(string elementName)
        {
            Text = "Geometry Proxy - " + elementName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 250);

            isProxyCheckBox = new CheckBox() { Text = "Replace the element by a mesh file (proxy)", Location = new System.Drawing.Point(12, 12), AutoSize = true };
            isProxyCheckBox.CheckedChanged += new System.EventHandler(this.UpdateEnabledControls);
            AddLabel("Mesh file:", 44);
            fileTextBox = new TextBox() { Location = new System.Drawing.Point(130, 41), Width = 240 };
            browseButton = new Button() { Text = "...", Location = new System.Drawing.Point(376, 40), Size = new System.Drawing.Size(32, 22) };
            browseButton.Click += new System.EventHandler(this.browseButton_Click);

            scaleAllAxisCheckBox = new CheckBox() { Text = "Scale all axes:", Location = new System.Drawing.Point(12, 72), AutoSize = true };
            scaleAllAxisCheckBox.CheckedChanged += new System.EventHandler(this.UpdateEnabledControls);
            scaleUpDown = AddUpDown(130, 72, 0.001, 1000, 3);
            AddLabel("Scale X, Y, Z:", 104);
            xScaleUpDown = AddUpDown(130, 102, 0.001, 1000, 3);
            yScaleUpDown = AddUpDown(225, 102, 0.001, 1000, 3);
            zScaleUpDown = AddUpDown(320, 102, 0.001, 1000, 3);
            AddLabel("Rotation X, Y, Z:", 134);
            xRotationUpDown = AddUpDown(130, 132, -360, 360, 1);
            yRotationUpDown = AddUpDown(225, 132, -360, 360, 1);
            zRotationUpDown = AddUpDown(320, 132, -360, 360, 1);
            AddLabel("File unit:", 164);
            scaleUnitComboBox = new ComboBox() { Location = new System.Drawing.Point(130, 161), Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            scaleUnitComboBox.Items.AddRange(ScaleUnits);

            saveDefaultButton = new Button() { Text = "Save as Family Default", Location = new System.Drawing.Point(12, 210), Size = new System.Drawing.Size(150, 26) };
            saveDefaultButton.Click += new System.EventHandler(this.saveDefaultButton_Click);
            okButton = new Button() { Text = "OK", Location = new System.Drawing.Point(252, 210), Size = new System.Drawing.Size(75, 26) };
            okButton.Click += new System.EventHandler(this.okButton_Click);
            cancelButton = new Button() { Text = "Cancel", Location = new System.Drawing.Point(333, 210), Size = new System.Drawing.Size(75, 26), DialogResult = DialogResult.Cancel };
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.AddRange(new Control[] { isProxyCheckBox, fileTextBox, browseButton, scaleAllAxisCheckBox, scaleUnitComboBox, saveDefaultButton, okButton, cancelButton });
        }

        private void AddLabel(string text, int y)
        {
            Controls.Add(new Label() { Text = text, Location = new System.Drawing.Point(12, y), AutoSize = true });
        }

        private NumericUpDown AddUpDown(int x, int y, double minimum, double maximum, int decimalPlaces)
        {
            NumericUpDown upDown = new NumericUpDown() { Location = new System.Drawing.Point(x, y), Width = 88, DecimalPlaces = decimalPlaces, Minimum = (decimal)minimum, Maximum = (decimal)maximum };
            // Being in Controls puts the up-down under the enable and disable loop in
            // UpdateEnabledControls.
            Controls.Add(upDown);
            return upDown;
        }

        private static void SetValue(NumericUpDown upDown, double value)
        {
            // Clamps to the control's range because assigning an out-of-range Value throws, e.g. a
            // stored scale of 0 shows as 0.001 and a rotation of 450 shows as 360.
            upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (decimal)value));
        }

        private void UpdateEnabledControls(object sender, EventArgs e)
        {
            bool enabled = isProxyCheckBox.Checked;
            // Labels are included, so with proxy off the whole form greys out except the proxy
            // check box, OK and Cancel.
            foreach (Control control in Controls)
            {
                if (control != isProxyCheckBox && control != okButton && control != cancelButton)
                    control.Enabled = enabled;
            }
            // Only one scale mode can be edited: the single scale when all axes are scaled
            // together, otherwise the three axis scales.
            scaleUpDown.Enabled = enabled && scaleAllAxisCheckBox.Checked;
            xScaleUpDown.Enabled = yScaleUpDown.Enabled = zScaleUpDown.Enabled = enabled && !scaleAllAxisCheckBox.Checked;
            // Needs both a checked proxy box and a family instance, because the default file is
            // keyed by family.
            saveDefaultButton.Enabled = enabled && GetFamilyDefaultFile(m_ElementIndex.m_ProxyIndex) != null;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Mesh files (*.obj, *.orbx)|*.obj;*.orbx|All files|*.*";
            openFileDialog.Title = "Proxy Mesh File";
            // Opens in the folder of the current file only when the text names an existing file.
            if (File.Exists(fileTextBox.Text))
                openFileDialog.InitialDirectory = Path.GetDirectoryName(fileTextBox.Text);
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                fileTextBox.Text = openFileDialog.FileName;
        }

        private void CopySettingsTo(ProxyInfo proxyInfo)
        {
            proxyInfo.m_ObjFilename = fileTextBox.Text;
            // Must follow the file name assignment, because the .orbx flag is derived from it.
            proxyInfo.SetIsOrbx();
            proxyInfo.m_ScaleAllAxis = scaleAllAxisCheckBox.Checked;
            proxyInfo.m_Scale = (double)scaleUpDown.Value;
            proxyInfo.m_XScale = (double)xScaleUpDown.Value;
            proxyInfo.m_YScale = (double)yScaleUpDown.Value;
            proxyInfo.m_ZScale = (double)zScaleUpDown.Value;
            proxyInfo.m_XRotation = (double)xRotationUpDown.Value;
            proxyInfo.m_YRotation = (double)yRotationUpDown.Value;
            proxyInfo.m_ZRotation = (double)zRotationUpDown.Value;
            // Converts back to the 1-based unit code, e.g. Feet at index 8 becomes 9.
            proxyInfo.m_OctaneScale = scaleUnitComboBox.SelectedIndex + 1;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                ElementId elementId = m_ElementIndex.m_ProxyIndex;
                bool needsRefresh = false;
                if (!isProxyCheckBox.Checked)
                {
                    // Reports a refresh only when an entry was actually removed; unchecking a
                    // plain element changes nothing.
                    needsRefresh = ProxyManager.m_Proxys.Remove(elementId);
                }
                else
                {
                    if (!File.Exists(fileTextBox.Text))
                    {
                        MessageBox.Show("Choose an existing .obj or .orbx mesh file.", "Geometry Proxy");
                        // Returns without closing, so the user can correct the path.
                        return;
                    }
                    if (!ProxyManager.m_Proxys.ContainsKey(elementId))
                        ProxyManager.AddProxy();
                    // The indexer throws unless the AddProxy call above created an entry under
                    // this element id.
                    ProxyInfo proxyInfo = ProxyManager.m_Proxys[elementId];
                    // Captured before CopySettingsTo overwrites them, so that the comparison below
                    // can detect a new file or unit.
                    string oldFile = proxyInfo.m_ObjFilename;
                    int oldScale = proxyInfo.m_OctaneScale;
                    CopySettingsTo(proxyInfo);

                    // A new file or unit means a new mesh, which a render shows only after the
                    // scene is reloaded; other changes go to the live transform nodes.
                    if (proxyInfo.m_MeshApiNode == IntPtr.Zero || oldFile != proxyInfo.m_ObjFilename || oldScale != proxyInfo.m_OctaneScale)
                    {
                        // LoadObj replaces the mesh and scatter handles. The new mesh is not yet
                        // in the render's transform chain, hence the refresh.
                        proxyInfo.LoadObj();
                        needsRefresh = true;
                    }
                    else if (proxyInfo.m_RotationApiNode != IntPtr.Zero)
                    {
                        // Connected proxies whose file and unit are unchanged are updated in place
                        // without a reload.
                        proxyInfo.UpdateLiveParameters();
                        RenderManager.UpdateChangeManager(false);
                    }
                    else
                    {
                        // The proxy has a mesh but no transform chain yet, so only a refresh shows
                        // it.
                        needsRefresh = true;
                    }
                }
                // The refresh message appears only when a viewport is open to show the change.
                if (needsRefresh && UiManager.IsViewportOpen())
                {
                    MessageBox.Show("You will need to refresh the scene in order to view this change");
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Any failure is reported and the dialog stays open.
                UiManager.DisplayException("ProxyForm.okButton_Click", ex);
            }
        }

        private void saveDefaultButton_Click(object sender, EventArgs e)
        {
            try
            {
                ProxyInfo settings = new ProxyInfo();
                // A scratch ProxyInfo reuses the same dialog-to-settings mapping; its CsvFilename
                // stays at the ProxyInfo default because the dialog has no control for it.
                CopySettingsTo(settings);
                ProxyDefaultData data = new ProxyDefaultData() { ObjFilename = settings.m_ObjFilename, CsvFilename = settings.m_CsvFilename, ScaleAllAxis = settings.m_ScaleAllAxis, Scale = settings.m_Scale,
                    XScale = settings.m_XScale, YScale = settings.m_YScale, ZScale = settings.m_ZScale, XRotation = settings.m_XRotation, YRotation = settings.m_YRotation, ZRotation = settings.m_ZRotation, OctaneScale = settings.m_OctaneScale };
                // Creates the folder on first use; FileMode.Create then replaces any earlier
                // default of the family.
                Directory.CreateDirectory(GetFamilyDefaultsFolder());
                using (FileStream stream = new FileStream(GetFamilyDefaultFile(m_ElementIndex.m_ProxyIndex), FileMode.Create))
                {
                    new BinaryFormatter().Serialize(stream, data);
                }
                MessageBox.Show("Saved as the proxy default of family " + GetFamily(m_ElementIndex.m_ProxyIndex).Name + ".", "Geometry Proxy");
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ProxyForm.saveDefaultButton_Click", ex);
            }
        }

        private static Family GetFamily(ElementId elementId)
        {
            FamilyInstance familyInstance = HostManager.GetElement(elementId) as FamilyInstance;
            // Non-family elements and instances without a symbol yield null, and callers treat
            // null as having no family default.
            if (familyInstance == null || familyInstance.Symbol == null)
                return null;
            return familyInstance.Symbol.Family;
        }

        private static string GetFamilyDefaultsFolder()
        {
            // The configuration supplies a special folder, and the constant, which starts with a
            // backslash, is appended to its path.
            return Environment.GetFolderPath(UiManager.GetConfiguration().GetConfigurationPath()) + proxyDefaultsFolder;
        }

        /// <summary>
        /// The family default file of the element's family, or null when it is not a family
        /// instance.
        /// </summary>
        private static string GetFamilyDefaultFile(ElementId elementId)
        {
            Family family = GetFamily(elementId);
            if (family == null)
                return null;
            // The family name goes through Node.CleanseFileName before it becomes a file name.
            return GetFamilyDefaultsFolder() + "\\" + Node.CleanseFileName(family.Name) + proxyDefaultsFileExtension;
        }

        /// <summary>
        /// Runs for every family instance on each selection change, so it only looks for the file.
        /// </summary>
        public static bool FamilyHasProxyDefault(ElementId elementId)
        {
            string fileName = GetFamilyDefaultFile(elementId);
            // A non-family element returns false without touching the disk.
            return fileName != null && File.Exists(fileName);
        }

        /// <summary>
        /// Fills the element's entry in ProxyManager.m_Proxys, which must exist, from its family
        /// default.
        /// </summary>
        public static void LoadProxyFromFamilyDefault(ElementId elementId)
        {
            ProxyDefaultData data;
            // Opening throws when the file is missing, so FamilyHasProxyDefault should be true for
            // this element first.
            using (FileStream stream = new FileStream(GetFamilyDefaultFile(elementId), FileMode.Open, FileAccess.Read))
            {
                data = (ProxyDefaultData)new BinaryFormatter().Deserialize(stream);
            }
            // Settings are written into the existing entry; the indexer throws if the element has
            // no entry. No mesh is loaded here.
            ProxyInfo proxyInfo = ProxyManager.m_Proxys[elementId];
            proxyInfo.m_ObjFilename = data.ObjFilename;
            // Recomputes the .orbx flag from the file name just read.
            proxyInfo.SetIsOrbx();
            proxyInfo.m_CsvFilename = data.CsvFilename;
            proxyInfo.m_ScaleAllAxis = data.ScaleAllAxis;
            proxyInfo.m_Scale = data.Scale;
            proxyInfo.m_XScale = data.XScale;
            proxyInfo.m_YScale = data.YScale;
            proxyInfo.m_ZScale = data.ZScale;
            proxyInfo.m_XRotation = data.XRotation;
            proxyInfo.m_YRotation = data.YRotation;
            proxyInfo.m_ZRotation = data.ZRotation;
            proxyInfo.m_OctaneScale = data.OctaneScale;
            // Points the entry at this element.
            proxyInfo.m_ElementIndex = new ElementIndex(elementId);
        }
    }
}
