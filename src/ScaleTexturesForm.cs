/*
 * A modal dialog reads a factor from 0.001 to 1000 and, on OK, walks the given node's whole
 * subtree depth first. It multiplies x, y and z of each float node on a pin named "scale" by that
 * factor, then has the renderer pick up the changes with a restart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Scales all texture maps of a material together: every "scale" pin in the material's
    /// subtree is multiplied by the chosen factor.
    /// </summary>
    public class ScaleTexturesForm : Form
    {
        Node m_MaterialNode;
        public NumericUpDown scaleUpDown;

        public ScaleTexturesForm(Node materialNode)
        {
            m_MaterialNode = materialNode;

            Text = "Scale Texturemaps";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 80);

            Label label = new Label();
            label.Text = "Scale factor:";
            label.SetBounds(10, 14, 80, 20);
            scaleUpDown = new NumericUpDown();
            scaleUpDown.DecimalPlaces = 3;
            scaleUpDown.Minimum = 0.001M;
            scaleUpDown.Maximum = 1000M;
            scaleUpDown.Increment = 0.1M;
            scaleUpDown.Value = 1M;
            scaleUpDown.SetBounds(100, 12, 150, 20);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.SetBounds(94, 45, 75, 25);
            okButton.Click += new EventHandler(OkButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(175, 45, 75, 25);
            // This closes the dialog as Cancel without touching any value, and CancelButton below
            // makes Escape do the same.
            cancelButton.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { label, scaleUpDown, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScaleTextures(m_MaterialNode, (float)scaleUpDown.Value);
                RenderManager.UpdateChangeManager(false);
            }
            catch (Exception ex)
            {
                UiManager.DisplayException("ScaleTexturesForm.OkButton_Click", ex);
            }
            // This is set after the catch, so the dialog closes as OK even when scaling threw, and
            // pins scaled before the throw keep their new values.
            DialogResult = DialogResult.OK;
        }

        static void ScaleTextures(Node node, float factor)
        {
            if (node.m_PinName == "scale" && node.m_OctaneApiNodeType == OctaneNodeType.NODETYPE_FLOAT)
            {
                // For example, a scale of (0.5, 0.5, 0.5) with factor 2 becomes (1, 1, 1); w is
                // left as it was.
                node.m_NodeValueFloat4.x *= factor;
                node.m_NodeValueFloat4.y *= factor;
                node.m_NodeValueFloat4.z *= factor;
                // A node with no renderer counterpart changes only in the tree.
                if (node.m_OctaneApiNode != IntPtr.Zero)
                    node.SetOctaneApiNodeValue();
                node.SetTreeItemText();
            }
            // The walk goes on below a matched node too.
            for (Node child = node.m_FirstChild; child != null; child = child.m_NextSibling)
                ScaleTextures(child, factor);
        }
    }
}
