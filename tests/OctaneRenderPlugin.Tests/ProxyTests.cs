/*
 * Turns the sample's chairs into proxies through the setup window's proxy dialog, then checks what
 * the renderer receives. The OBJ written in the constructor has five triangles: a quad split into
 * two plus one more of Wood, and two of Fabric. Triangle counts follow 264 for the room, minus 72
 * for each chair replaced, plus 5 for each proxy. Offset and ProxyMesh walk the pin chain under
 * mesh pin 1 or 2 to reach a proxy's transform and its mesh. Slot materials appear in the
 * selection combo as the file name, an underscore and the OBJ material name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using static OctaneRenderPlugin.Tests.AddIn;

namespace OctaneRenderPlugin.Tests
{
    // The sample with the add-in started and its setup window open.
    [Collection(AddIn.Collection)]
    public class ProxyTests : IDisposable
    {
        readonly AddIn m_AddIn = new AddIn();
        readonly string m_Obj;
        readonly SetupForm m_Setup;
        readonly ElementId[] m_Chairs;

        public ProxyTests()
        {
            // 3 triangles of Wood and 2 of Fabric; the sample's chairs have 72, the room 264
            m_Obj = m_AddIn.WriteFile("chair.obj", "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nusemtl Wood\nf 1 2 3 4\nf 1 2 5\nusemtl Fabric\nf 1 4 5\nf 2 3 5\n");
            // Ids of every chair in the sample. Several tests use the first two, so the sample
            // must hold at least two chairs.
            m_Chairs = m_AddIn.Named<FamilyInstance>("Chair").Select(e => e.Id).ToArray();
            m_Setup = m_AddIn.OpenSetup();
            m_Setup.AccountActivated = true;   // the jobs of this tab begin behind the renderer's activation check
            m_Setup.SelectMaterialTab();
        }

        public void Dispose() { m_AddIn.Dispose(); }

        IEnumerable<object> SlotMaterials => m_Setup.selectionMaterialsComboBox.Items.Cast<object>();

        // The proxy button's dialog, answered with these settings and OK
        void ProxyDialog(Action<ProxyForm> settings)
        {
            // The queued answer applies the settings and presses OK on the dialog that the proxy
            // button opens.
            m_AddIn.Answers.Enqueue(f => { settings((ProxyForm)f); ((ProxyForm)f).okButton.PerformClick(); });
            m_Setup.proxyButton.PerformClick();
            // An empty queue proves the dialog actually opened and took the answer.
            Assert.Empty(m_AddIn.Answers);
        }

        void MakeProxy(ElementId chair, string file)
        {
            m_AddIn.Select(chair);
            // Scale 1.5 and a 90 degree turn about y, so the placement checks have non-default
            // values to find.
            ProxyDialog(f => { f.isProxyCheckBox.Checked = true; f.fileTextBox.Text = file; f.scaleUpDown.Value = 1.5m; f.yRotationUpDown.Value = 90; });
        }

        RenderStatistics RenderAfterOpenViewport()
        {
            OpenViewport();
            Assert.Empty(m_AddIn.Unexpected);
            return Statistics();
        }

        /// <summary>
        /// Pin number 1 is the first proxy's mesh and 2 the second. The path leads through the
        /// proxy's geometry wrapper to its transform.
        /// </summary>
        static Float4 Offset(int pinNumber, string pin) => Value(MeshPin(pinNumber, "geometry", "geometry", "geometry", "transform", pin));
        static IntPtr ProxyMesh(int pinNumber) => MeshPin(pinNumber, "geometry", "geometry", "geometry", "geometry");

        [Fact]
        public void AChairMadeAProxyRendersAsTheMeshScaledTurnedAndPlacedAtTheChair()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            Assert.Equal(IsProxy, m_Setup.proxyButton.Text);
            // 264 - 72 + 5 = 197: one chair's own triangles are replaced by the five of the OBJ.
            Assert.Equal(264 - 72 + 5, RenderAfterOpenViewport().mTriangleCount);

            XYZ at = ((LocationPoint)m_AddIn.Document.GetElement(m_Chairs[0]).Location).Point;
            Float4 move = Value(MeshPin(1, "geometry", "transform", "translation"));
            // The chair's location is in feet. Each axis is times 304.8 and rounded to whole
            // millimetres, with host Z placed in the renderer's y and host Y in its z.
            Assert.Equal(new[] { Math.Round(at.X * 304.8), Math.Round(at.Z * 304.8), Math.Round(at.Y * 304.8) }, new double[] { move.x, move.y, move.z });
            Assert.Equal(90, Offset(1, "rotation").y);
            Assert.Equal(1500, Offset(1, "scale").z);   // the file in metres, the scene in millimetres
        }

        [Fact]
        public void CopyAndPasteGiveTheOtherChairTheProxyAndItsSlotMaterials()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            m_Setup.copyProxyButton.PerformClick();
            m_AddIn.Select(m_Chairs[1]);
            m_Setup.pasteProxyButton.PerformClick();

            // 264 - 2 * 72 + 2 * 5 = 130: both chairs now carry the proxy.
            Assert.Equal(264 - 2 * 72 + 2 * 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Equal(1500, Offset(2, "scale").x);
            // Both proxies' Fabric slots point at the same renderer node, so the paste shares the
            // slot material instead of making a new one.
            Assert.Equal(OctaneWrapper.GetPinNodeByName(ProxyMesh(1), "Fabric"), OctaneWrapper.GetPinNodeByName(ProxyMesh(2), "Fabric"));
        }

        [Fact]
        public void ReplicateMakesEveryInstanceOfTheSameNameAProxy()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            m_Setup.replicateProxyButton.PerformClick();
            Assert.Equal(264 - 2 * 72 + 2 * 5, RenderAfterOpenViewport().mTriangleCount);
        }

        [Fact]
        public void AFamilyDefaultIsTakenByInstancesOnSelectionChange()
        {
            m_AddIn.Select(m_Chairs[0]);
            // Saves the settings as the family default instead of pressing OK. The next two
            // answers close the confirmation message and then the dialog itself.
            m_AddIn.Answers.Enqueue(f => { var p = (ProxyForm)f; p.isProxyCheckBox.Checked = true; p.fileTextBox.Text = m_Obj; p.zRotationUpDown.Value = 30; p.saveDefaultButton.PerformClick(); });
            m_AddIn.Answers.Enqueue(f => f.Close());   // the message "Saved as the proxy default", then the dialog
            m_AddIn.Answers.Enqueue(f => f.Close());
            m_Setup.proxyButton.PerformClick();

            // The chair the dialog ran on is not made a proxy by OK here. The count of 130 shows
            // that both chairs take the default once the selection changes.
            m_AddIn.Select(m_Chairs[1]);
            Assert.Equal(IsProxy, m_Setup.proxyButton.Text);
            Assert.Equal(264 - 2 * 72 + 2 * 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Equal(30, Offset(2, "rotation").z);
        }

        [Fact]
        public void ChangingASlotMaterialsTypePutsTheNewMaterialOnTheProxyMesh()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            RenderAfterOpenViewport();
            m_Setup.selectionMaterialsComboBox.SelectedItem = SlotMaterials.Single(i => i.ToString() == "chair_Fabric");
            m_Setup.materialTreeView.SelectedNode = m_Setup.materialTreeView.Nodes[0];
            ComboBox nodeType = m_Setup.groupBoxMaterials.Controls.OfType<ComboBox>().First();
            // The node-type table's entry for glossy gives the text the combo lists for it.
            nodeType.SelectedItem = OctaneWrapper.ApiNodeTypesStr[(int)OctaneNodeType.NODETYPE_MATERIAL_GLOSSY, 2];

            Assert.Equal((int)OctaneNodeType.NODETYPE_MATERIAL_GLOSSY, OctaneWrapper.GetNodeType(OctaneWrapper.GetPinNodeByName(ProxyMesh(1), "Fabric")));
        }

        [Fact]
        public void ReopenAndPurgeRefreshTheSelectedChairsProxyButtonAndSlotList()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            // The saving event stores the proxy in the document before the proxy is unticked. The
            // opened event then brings the stored one back.
            m_AddIn.Host.ControlledApplication.RaiseDocumentSaving(m_AddIn.Document);
            ProxyDialog(f => f.isProxyCheckBox.Checked = false);
            m_AddIn.Host.ControlledApplication.RaiseDocumentOpened(m_AddIn.Document);   // the stored proxy comes back
            Assert.Equal(IsProxy, m_Setup.proxyButton.Text);

            // Purge must also refresh the selected chair's button and drop its slot materials from
            // the list.
            Application.thisApp.PurgeOctaneData();
            Assert.NotEqual(IsProxy, m_Setup.proxyButton.Text);
            Assert.DoesNotContain("chair_Fabric", SlotMaterials.Select(i => i.ToString()));
        }

        [Fact]
        public void UntickingTheProxyBringsBackTheElementsOwnGeometry()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            ProxyDialog(f => f.isProxyCheckBox.Checked = false);
            // With the proxy unticked, the full 264 triangles come back, the chair's own geometry
            // included.
            Assert.Equal(264, RenderAfterOpenViewport().mTriangleCount);
        }

        [Fact]
        public void AnOrbxPackageLoadsAsTheProxyMesh()
        {
            string orbx = Path.Combine(m_AddIn.Home, "package.orbx");
            // Saves the loaded OBJ mesh as an ORBX package, so that the same proxy flow can be run
            // from a package. Its slots are then named after the package file.
            Assert.True(OctaneWrapper.SaveNodeToFile(OctaneWrapper.LoadObjMesh(m_Obj, 4), orbx));
            MakeProxy(m_Chairs[0], orbx);
            Assert.Equal(264 - 72 + 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Contains("package_Wood", SlotMaterials.Select(i => i.ToString()));
        }

        [Fact]
        public void AMissingMeshFileIsReportedOncePerSceneLoad()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            // Replicate makes both chairs proxies of the same file before the file is deleted.
            m_Setup.replicateProxyButton.PerformClick();
            File.Delete(m_Obj);
            m_Setup.SettingsOpenViewportButton.PerformClick();
            // Two proxies share the missing file, yet the scene load reports it exactly once, and
            // the report names the file.
            Assert.Single(m_AddIn.Unexpected);
            Assert.Contains(m_Obj, m_AddIn.Unexpected[0]);
            // The expected report is cleared after being checked.
            m_AddIn.Unexpected.Clear();
        }

        const string IsProxy = "Is a proxy";   // ProxyManager.IS_PROXY_STRING
    }
}
