using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static OctaneRenderPlugin.OctaneNodeType;
using WinApp = System.Windows.Forms.Application;

namespace OctaneRenderPlugin.Tests
{
    // The Materials tab on the sample room, viewport open; dialogs answered from a queue, others recorded.
    [Collection("Configuration")]
    public class MaterialTests : IDisposable
    {
        readonly string m_Home, m_OldHome;
        readonly Document m_Doc;
        readonly SetupForm m_Setup;
        readonly ConfigurationData m_OldConfig, m_Config = new ConfigurationData();
        readonly Queue<Action<Form>> m_Answers = new Queue<Action<Form>>();
        readonly List<string> m_Unexpected = new List<string>();
        Form m_Answered;

        public MaterialTests()
        {
            m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            m_Home = Path.Combine(Path.GetTempPath(), "mattest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(m_Home, "tex", "3"));
            File.WriteAllText(Path.Combine(m_Home, "tex", "3", "Woods & Plastics.Finish Carpentry.Wood.Walnut.png"), "");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Home);
            new Configuration();
            Environment.SetEnvironmentVariable("OCTANE_LOCALDB_FOLDER", Path.Combine(m_Home, "localdb"));

            var app = new Autodesk.Revit.ApplicationServices.Application();
            m_Doc = RevitHost.ObjModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "sample.obj"), app);
            var host = new UIControlledApplication(new UIApplication(app));
            new Application().OnStartup(host);
            host.ControlledApplication.RaiseDocumentOpened(m_Doc);
            host.RaiseIdling();
            MaterialManager.ClearAllMaterials();    // ids repeat from one document to the next
            m_OldConfig = UiManager.GetConfiguration().m_ConfigurationData;
            UiManager.GetConfiguration().m_ConfigurationData = m_Config;
            m_Config.TexturemapPath = Path.Combine(m_Home, "tex") + "/";
            m_Config.LiveDbTexturemapFolder = Path.Combine(m_Home, "live");
            WinApp.Idle += Answer;
            string message = null;
            new Command().Execute(null, ref message, null);
            m_Setup = UiManager.GetSetupForm();
            m_Setup.SelectMaterialTab();
            m_Setup.SetupFormTimerTickEvent(null, EventArgs.Empty);
            m_Setup.SettingsOpenViewportButton.PerformClick();
        }

        public void Dispose()
        {
            UiManager.GetViewportForm()?.Close();
            m_Setup.Close();
            WinApp.Idle -= Answer;
            UiManager.GetConfiguration().m_ConfigurationData = m_OldConfig;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Environment.SetEnvironmentVariable("OCTANE_LOCALDB_FOLDER", null);
            Directory.Delete(m_Home, true);
        }

        void Answer(object sender, EventArgs e)
        {
            Form top = WinApp.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (top == null || top == m_Answered) return;
            m_Answered = top;
            if (m_Answers.Count > 0) m_Answers.Dequeue()(top);
            else { m_Unexpected.Add(top.Text); top.Close(); }
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        // Mono's file dialog: the name typed into its combo box, then Save or Open
        void AnswerFileDialog(string file)
        {
            m_Answers.Enqueue(f =>
            {
                All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        // the material chosen in the Scene Materials combo, as the tree shows it
        Node Show(string name)
        {
            m_Setup.sceneMaterialsComboBox.SelectedItem = m_Setup.sceneMaterialsComboBox.Items.Cast<HostManager.UserData>().First(u => u.Text == name);
            return Root();
        }

        Node Root()
        {
            m_Setup.materialTreeView.SelectedNode = m_Setup.materialTreeView.Nodes[0];
            return (Node)m_Setup.materialTreeView.Nodes[0].Tag;
        }

        static IntPtr MeshPin(string name)
        {
            IntPtr group = OctaneWrapper.GetPinNodeByName(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode, "mesh");
            return OctaneWrapper.GetPinNodeByName(OctaneWrapper.GetPinNode(group, 0), name);
        }

        static Node Child(Node node, params string[] pins) => pins.Aggregate(node, (n, p) => n.GetChildNode(p));

        void AssertShownAndWired(string name, OctaneNodeType type)
        {
            Node root = Root();
            Assert.Equal(new object[] { name, type, root.m_OctaneApiNode }, new object[] { root.m_PinName, root.m_OctaneApiNodeType, MeshPin(name) });
            Assert.True(MaterialManager.NodeIsAMaterial(root));
            Assert.Empty(m_Unexpected);
        }

        [Fact]
        public void SceneMaterialIsConvertedOnceAndNamedAsTheMeshPin()
        {
            Node walnut = Show("Walnut");
            AssertShownAndWired("Walnut", NODETYPE_MATERIAL_GLOSSY);
            Assert.Same(walnut, MaterialManager.GetMaterialNode(walnut.m_ElementIndex));
            Assert.Equal(0.5f, Child(walnut, "specular").m_NodeValueFloat4.x, 5);
            Assert.Equal(0.3f, Child(walnut, "roughness").m_NodeValueFloat4.x, 5);
        }

        [Fact]
        public void ThresholdsGiveGlassDiffuseAndALightSource()
        {
            Assert.Equal(NODETYPE_MATERIAL_SPECULAR, Show("Glass Block").m_OctaneApiNodeType);
            float tint = 1 - (1 - Node.ConvertRgbToLinear(new Float4(204 / 255f, 0, 0, 0)).x) * 0.3f;   // 30 percent
            Assert.Equal(tint, Child(Root(), "transmission").m_NodeValueFloat4.x, 4);
            Assert.Equal(NODETYPE_MATERIAL_DIFFUSE, Show("Concrete").m_OctaneApiNodeType);
            Node color = Child(Root(), "diffuse");   // its image is not there
            Assert.Equal(NODETYPE_TEXTURE_RGBSPECTRUM, color.m_OctaneApiNodeType);
            Assert.Equal(Node.ConvertRgbToLinear(new Float4(0, 0, 148 / 255f, 0)).z, color.m_NodeValueFloat4.z, 5);

            ElementId lamp = m_Doc.AddElement(new Material("Lamp", new Color(255, 255, 255), 0, 128, 100, true));
            Node emission = Child(MaterialManager.GetMaterialNode(new ElementIndex(lamp)), "emission");
            Assert.Equal(new[] { 40000f, 0.5f }, new[] { Child(emission, "power").m_NodeValueFloat4.x, Child(emission, "efficiency").m_NodeValueFloat4.x });
        }

        [Fact]
        public void CatalogueImageIsScaledToTheTileAndScaleTexturemapsDoublesIt()
        {
            Node image = Child(Show("Walnut"), "diffuse");
            Assert.True(image.m_OctaneApiNodeType == NODETYPE_TEXTURE_IMAGE && File.Exists(image.m_NodeValueString));
            Node scale = Child(image, "transform", "scale");
            Assert.Equal(254 / 120.481926f, scale.m_NodeValueFloat4.y, 4);
            m_Answers.Enqueue(f => { ((ScaleTexturesForm)f).scaleUpDown.Value = 2; f.AcceptButton.PerformClick(); });
            All(m_Setup.groupBoxMaterials).OfType<Button>().First(b => b.Text == "Scale Texturemaps").PerformClick();
            Assert.Equal(2 * 254 / 120.481926f, scale.m_NodeValueFloat4.y, 4);
        }

        [Fact]
        public void PastedRootReplacesTheMaterialOnTheMesh()
        {
            Show("Glass Block");
            MaterialManager.MenuCommand_Copy();
            Show("Fabric");
            MaterialManager.MenuCommand_Paste();
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_SPECULAR);
            var stats = new RenderStatistics();
            OctaneWrapper.GetRenderStatistics(ref stats);
            Assert.Equal(6, stats.mMaterialCount);   // five and "Unknown"
        }

        [Fact]
        public void NodeTypeChangeOfTheRootRewiresTheMeshAndTheSavedDefaultComesBack()
        {
            Show("Fabric");
            MaterialManager.MenuCommand_SaveToDefault();
            m_Setup.groupBoxMaterials.Controls.OfType<ComboBox>().First().SelectedItem = "Glossy Material";
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_GLOSSY);
            MaterialManager.MenuCommand_LoadFromDefault();
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_DIFFUSE);
        }

        [Fact]
        public void OcsDefaultLoadsWhenThereIsNoXmlDefault()
        {
            string defaults = Directory.CreateDirectory(Path.Combine(m_Home, "OctaneRender for Revit", "Defaults")).FullName;
            OctaneWrapper.SaveNodeToFile(Show("Glass Block").m_OctaneApiNode, Path.Combine(defaults, "Brick_ Common.ocs"));
            Show("Brick, Common");
            MaterialManager.MenuCommand_LoadFromDefault();
            AssertShownAndWired("Brick, Common", NODETYPE_MATERIAL_SPECULAR);
        }

        [Fact]
        public void MaterialExportedAsXmlOrToLocalDbImportsIntoAnotherAndIsReconvertedFromRevit()
        {
            foreach (var (file, export, import) in new (string, Action, Action)[] {
                (Path.Combine(m_Home, "glass.xml"), MaterialManager.MenuCommand_Export, MaterialManager.MenuCommand_Import),
                (Path.Combine(OctaneWrapper.GetLocalDbFolder(), "glass.orbx"), MaterialManager.MenuCommand_ExportMaterialToORBX, () => MaterialManager.MenuCommand_LoadMaterialFromORBX(true)) })
            {
                foreach (var (name, command) in new (string, Action)[] { ("Glass Block", export), ("Concrete", import) })
                {
                    Show(name);
                    AnswerFileDialog(file);
                    command();
                }
                AssertShownAndWired("Concrete", NODETYPE_MATERIAL_SPECULAR);
                MaterialManager.MenuCommand_ReconvertMaterial();
                AssertShownAndWired("Concrete", NODETYPE_MATERIAL_DIFFUSE);
            }
        }

        [Fact]
        public void MaterialCopiedToTheClipboardPastesIntoAnother()
        {
            Show("Glass Block");
            MaterialManager.MenuCommand_CopyMaterialToClipboard();
            Show("Walnut");
            MaterialManager.MenuCommand_PasteMaterialFromClipboard();
            AssertShownAndWired("Walnut", NODETYPE_MATERIAL_SPECULAR);
        }

        [Fact]
        public void AllSceneMaterialsAreSavedToDefaults()
        {
            MaterialManager.MenuCommand_SaveAllMaterialsToDefault();
            Assert.All(new[] { "Concrete", "Brick, Common", "Walnut", "Fabric", "Glass Block" }, name => Assert.True(Node.DefaultFileExists(name)));
        }

        [Fact]
        public void LiveDbMaterialBringsItsTextureAndScalesItAndIsKeptAsAFavourite()
        {
            Show("Concrete");
            m_Answers.Enqueue(f =>
            {
                ListBox[] lists = All(f).OfType<ListBox>().ToArray();
                lists[0].SelectedIndex = 1;   // Wood
                lists[1].SelectedIndex = 0;
                f.AcceptButton.PerformClick();
            });
            MaterialManager.MenuCommand_LoadFromLiveDB();
            AssertShownAndWired("Concrete", NODETYPE_MATERIAL_DIFFUSE);
            Node image = Child(Root(), "diffuse");
            Assert.Equal(Path.Combine(m_Config.LiveDbTexturemapFolder, "oak_floor.png"), image.m_NodeValueString);
            Assert.Equal(100, Child(image, "transform", "scale").m_NodeValueFloat4.x, 3);

            MaterialManager.MenuCommand_SaveAsFavourite();
            Show("Fabric");
            m_Setup.favouritesComboBox.SelectedItem = "Concrete";
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_DIFFUSE);
            Assert.Equal(image.m_NodeValueString, Child(Root(), "diffuse").m_NodeValueString);
            Assert.Equal(-1, m_Setup.favouritesComboBox.SelectedIndex);
        }
    }
}
