using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using WinApp = System.Windows.Forms.Application;

namespace OctaneRenderPlugin.Tests
{
    // The host example's sample with the add-in started and its setup window open; modal dialogs
    // are answered from a queue, others closed and recorded.
    [Collection("Configuration")]
    public class ProxyTests : IDisposable
    {
        readonly string m_Home, m_OldHome, m_Obj;
        readonly Document m_Doc;
        readonly UIControlledApplication m_Host;
        readonly SetupForm m_Setup;
        readonly ElementId[] m_Chairs;
        readonly Queue<Action<Form>> m_Answers = new Queue<Action<Form>>();
        readonly List<string> m_Unexpected = new List<string>();
        Form m_Answered;

        public ProxyTests()
        {
            m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            m_Home = Path.Combine(Path.GetTempPath(), "proxytest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Home);
            new Configuration();   // makes the folder the add-in saves into
            // 3 triangles of Wood and 2 of Fabric; the sample's chairs have 72, the room 264
            m_Obj = Path.Combine(m_Home, "chair.obj");
            File.WriteAllText(m_Obj, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nusemtl Wood\nf 1 2 3 4\nf 1 2 5\nusemtl Fabric\nf 1 4 5\nf 2 3 5\n");

            WinApp.Idle += Answer;
            var app = new Autodesk.Revit.ApplicationServices.Application();
            m_Doc = RevitHost.ObjModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "sample.obj"), app);
            m_Chairs = new FilteredElementCollector(m_Doc).OfClass(typeof(FamilyInstance)).Where(e => e.Name == "Chair").Select(e => e.Id).ToArray();
            m_Host = new UIControlledApplication(new UIApplication(app));
            new Application().OnStartup(m_Host);
            m_Host.ControlledApplication.RaiseDocumentOpened(m_Doc);
            string message = null;
            new Command().Execute(null, ref message, null);
            m_Setup = UiManager.GetSetupForm();
            m_Setup.SelectMaterialTab();
        }

        public void Dispose()
        {
            WinApp.Idle -= Answer;
            UiManager.GetViewportForm()?.Close();
            UiManager.CloseSetupWindow();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Directory.Delete(m_Home, true);
        }

        void Answer(object sender, EventArgs e)
        {
            var top = WinApp.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (top == null || top == m_Answered) return;
            m_Answered = top;
            if (m_Answers.Count > 0) m_Answers.Dequeue()(top);
            else { m_Unexpected.Add(MessageOf(top)); top.Close(); }
        }

        // Mono's message box draws its text itself
        static string MessageOf(Form f) => f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);

        IEnumerable<object> SlotMaterials => m_Setup.selectionMaterialsComboBox.Items.Cast<object>();

        void Select(ElementId id)
        {
            Application.thisApp.m_UiApplication.ActiveUIDocument.Selection.SetElementIds(new[] { id });
            m_Setup.SetupFormTimerTickEvent(null, EventArgs.Empty);
        }

        // The proxy button's dialog, answered with these settings and OK
        void ProxyDialog(Action<ProxyForm> settings)
        {
            m_Answers.Enqueue(f => { settings((ProxyForm)f); ((ProxyForm)f).okButton.PerformClick(); });
            m_Setup.proxyButton.PerformClick();
            Assert.Empty(m_Answers);
        }

        void MakeProxy(ElementId chair, string file)
        {
            Select(chair);
            ProxyDialog(f => { f.isProxyCheckBox.Checked = true; f.fileTextBox.Text = file; f.scaleUpDown.Value = 1.5m; f.yRotationUpDown.Value = 90; });
        }

        RenderStatistics RenderAfterOpenViewport()
        {
            m_Setup.SettingsOpenViewportButton.PerformClick();
            Assert.Empty(m_Unexpected);
            var stats = new RenderStatistics();
            OctaneWrapper.GetRenderStatistics(ref stats);
            return stats;
        }

        // The chain that places the proxy on geometry group pin pinNumber
        static IntPtr Chain(int pinNumber, params string[] pins)
        {
            IntPtr node = OctaneWrapper.GetPinNode(OctaneWrapper.GetPinNodeByName(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode, "mesh"), pinNumber);
            foreach (string pin in pins) node = OctaneWrapper.GetPinNodeByName(node, pin);
            return node;
        }

        static Float4 Value(IntPtr node) { var value = new Float4(); OctaneWrapper.GetFloat4Param(node, 0, ref value); return value; }

        static Float4 Offset(int pinNumber, string pin) => Value(Chain(pinNumber, "geometry", "geometry", "geometry", "transform", pin));
        static IntPtr ProxyMesh(int pinNumber) => Chain(pinNumber, "geometry", "geometry", "geometry", "geometry");

        [Fact]
        public void AChairMadeAProxyRendersAsTheMeshScaledTurnedAndPlacedAtTheChair()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            Assert.Equal(IsProxy, m_Setup.proxyButton.Text);
            Assert.Equal(264 - 72 + 5, RenderAfterOpenViewport().mTriangleCount);

            XYZ at = ((LocationPoint)m_Doc.GetElement(m_Chairs[0]).Location).Point;
            Float4 move = Value(Chain(1, "geometry", "transform", "translation"));
            Assert.Equal(new[] { Math.Round(at.X * 304.8), Math.Round(at.Z * 304.8), Math.Round(at.Y * 304.8) }, new double[] { move.x, move.y, move.z });
            Assert.Equal(90, Offset(1, "rotation").y);
            Assert.Equal(1500, Offset(1, "scale").z);   // the file in metres, the scene in millimetres
        }

        [Fact]
        public void CopyAndPasteGiveTheOtherChairTheProxyAndItsSlotMaterials()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            m_Setup.copyProxyButton.PerformClick();
            Select(m_Chairs[1]);
            m_Setup.pasteProxyButton.PerformClick();

            Assert.Equal(264 - 2 * 72 + 2 * 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Equal(1500, Offset(2, "scale").x);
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
            Select(m_Chairs[0]);
            m_Answers.Enqueue(f => { var p = (ProxyForm)f; p.isProxyCheckBox.Checked = true; p.fileTextBox.Text = m_Obj; p.zRotationUpDown.Value = 30; p.saveDefaultButton.PerformClick(); });
            m_Answers.Enqueue(f => f.Close());   // the message "Saved as the proxy default", then the dialog
            m_Answers.Enqueue(f => f.Close());
            m_Setup.proxyButton.PerformClick();

            Select(m_Chairs[1]);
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
            nodeType.SelectedItem = OctaneWrapper.ApiNodeTypesStr[(int)OctaneNodeType.NODETYPE_MATERIAL_GLOSSY, 2];

            Assert.Equal((int)OctaneNodeType.NODETYPE_MATERIAL_GLOSSY, OctaneWrapper.GetNodeType(OctaneWrapper.GetPinNodeByName(ProxyMesh(1), "Fabric")));
        }

        [Fact]
        public void UntickingTheProxyBringsBackTheElementsOwnGeometry()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            ProxyDialog(f => f.isProxyCheckBox.Checked = false);
            Assert.Equal(264, RenderAfterOpenViewport().mTriangleCount);
        }

        [Fact]
        public void AnOrbxPackageLoadsAsTheProxyMesh()
        {
            string orbx = Path.Combine(m_Home, "package.orbx");
            Assert.True(OctaneWrapper.SaveNodeToFile(OctaneWrapper.LoadObjMesh(m_Obj, 4), orbx));
            MakeProxy(m_Chairs[0], orbx);
            Assert.Equal(264 - 72 + 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Contains("package_Wood", SlotMaterials.Select(i => i.ToString()));
        }

        [Fact]
        public void AMissingMeshFileIsReportedOncePerSceneLoad()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            m_Setup.replicateProxyButton.PerformClick();
            File.Delete(m_Obj);
            m_Setup.SettingsOpenViewportButton.PerformClick();
            Assert.Single(m_Unexpected);
            Assert.Contains(m_Obj, m_Unexpected[0]);
        }

        [Fact]
        public void ProxiesSavedInTheDocumentComeBackWhenItIsOpened()
        {
            MakeProxy(m_Chairs[0], m_Obj);
            m_Host.ControlledApplication.RaiseDocumentSaving(m_Doc);
            m_Host.ControlledApplication.RaiseDocumentOpened(m_Doc);
            Assert.Equal(264 - 72 + 5, RenderAfterOpenViewport().mTriangleCount);
            Assert.Equal(1500, Offset(1, "scale").y);
        }

        const string IsProxy = "Is a proxy";   // ProxyManager.IS_PROXY_STRING
    }
}
