/*
 * Builds a fixed dialog with three 0–255 spinners and a preview panel. The Color property reads
 * the spinners as an opaque colour. Setting it writes all three spinners, then paints the preview
 * once. Closing the form, by OK or Cancel, stores its position in the configuration and saves the
 * settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// The colour dialog of a colour node: red, green and blue from 0 to 255 with a preview. It
    /// opens where it was last closed (ColorChooserX/Y).
    /// </summary>
    public class ColorChooser2 : Form
    {
        /// <summary>
        /// Index 0, 1 and 2 hold red, green and blue, in the order the Color property reads and
        /// writes them.
        /// </summary>
        private NumericUpDown[] m_Channels = new NumericUpDown[3];
        private Panel m_Preview = new Panel();
        /// <summary>
        /// Set while the Color setter writes the spinners, so their ValueChanged events do not
        /// repaint the preview with a half-written colour.
        /// </summary>
        private bool m_IgnoreChanges = false;

        public ColorChooser2(Node node)
        {
            Text = "Colour: " + node.m_PinName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(260, 150);
            // Manual placement makes the Location read from the configuration take effect.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(UiManager.Configuration.ColorChooserX, UiManager.Configuration.ColorChooserY);

            string[] names = { "Red", "Green", "Blue" };
            for (int i = 0; i < 3; i++)
            {
                Label label = new Label();
                label.Text = names[i];
                label.Location = new Point(10, 14 + i * 30);
                label.Size = new Size(50, 20);
                m_Channels[i] = new NumericUpDown();
                // The minimum stays at the spinner's default of 0, so each channel is 0–255 and
                // the getter's casts always fit FromArgb.
                m_Channels[i].Maximum = 255;
                m_Channels[i].Location = new Point(64, 12 + i * 30);
                m_Channels[i].Size = new Size(70, 20);
                m_Channels[i].ValueChanged += new EventHandler(Channel_ValueChanged);
                Controls.Add(label);
                Controls.Add(m_Channels[i]);
            }
            m_Preview.Location = new Point(150, 12);
            m_Preview.Size = new Size(96, 80);
            m_Preview.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(m_Preview);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(90, 112);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(172, 112);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public Color Color
        {
            // No alpha is passed, so the result is opaque; spinners at 255, 128 and 0 give (255,
            // 128, 0).
            get { return Color.FromArgb((int)m_Channels[0].Value, (int)m_Channels[1].Value, (int)m_Channels[2].Value); }
            set
            {
                m_IgnoreChanges = true;
                m_Channels[0].Value = value.R;
                m_Channels[1].Value = value.G;
                m_Channels[2].Value = value.B;
                m_IgnoreChanges = false;
                // The preview is painted once, after all three channels hold the new colour.
                m_Preview.BackColor = Color;
            }
        }

        private void Channel_ValueChanged(object sender, EventArgs e)
        {
            if (!m_IgnoreChanges)
                m_Preview.BackColor = Color;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The position is saved whichever button closed the form, so the next chooser opens at
            // the same place.
            UiManager.Configuration.ColorChooserX = Location.X;
            UiManager.Configuration.ColorChooserY = Location.Y;
            UiManager.GetConfiguration().SaveSettings();
            base.OnFormClosed(e);
        }
    }
}
