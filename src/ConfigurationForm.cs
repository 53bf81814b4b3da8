/*
 * Edits the settings on a deep copy made by an XML round trip, so the live configuration is
 * untouched while the dialog is open. OK makes the copy the configuration's data and saves it.
 * Cancel simply drops the copy.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The Settings dialog: every configuration setting in a property grid. The grid edits a copy,
    /// which OK makes the configuration and saves; Cancel leaves the configuration as it was.
    /// </summary>
    public class ConfigurationForm : Form
    {
        private ConfigurationData m_EditedData;

        public ConfigurationForm()
        {
            Text = "Settings";
            Width = 460;
            Height = 600;
            StartPosition = FormStartPosition.CenterParent;

            // Serializing and then deserializing gives an independent object; only members that
            // XmlSerializer writes are carried over into the copy.
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationData));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, UiManager.Configuration);
            m_EditedData = (ConfigurationData)serializer.Deserialize(new StringReader(writer.ToString()));

            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.SelectedObject = m_EditedData;

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            // OK both closes the dialog, through its DialogResult, and commits the copy in the
            // Click handler.
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 36;
            // With right-to-left flow the first control added sits at the right edge, so Cancel is
            // rightmost and OK is to its left.
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);

            // Docking is laid out from the last-added control back, so the bottom panel claims its
            // strip before the grid fills the rest.
            Controls.Add(propertyGrid);
            Controls.Add(buttonPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Configuration configuration = UiManager.GetConfiguration();
            // The edited copy replaces the held data object itself before SaveSettings stores it.
            configuration.m_ConfigurationData = m_EditedData;
            configuration.SaveSettings();
        }
    }
}
