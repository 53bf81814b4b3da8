/*
 * Drives the Materials tab against the sample room with the viewport open. Scene materials are
 * picked through the Scene Materials combo, and MaterialManager menu commands are applied to the
 * selected one. Results are read back from the root of the material tree. AssertShownAndWired
 * checks the root's name and node type, checks that it is a material, and checks that the mesh's
 * material pin in the renderer points at the root's own API node. Setup order matters: the texture
 * folders exist and the tab is activated and selected before the viewport opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using static OctaneRenderPlugin.OctaneNodeType;
using static OctaneRenderPlugin.Tests.AddIn;

namespace OctaneRenderPlugin.Tests
{
    // The Materials tab on the sample room, viewport open.
    [Collection(AddIn.Collection)]
    public class MaterialTests : IDisposable
    {
        readonly AddIn m_AddIn = new AddIn();
        readonly SetupForm m_Setup;

        public MaterialTests()
        {
            // An empty file is enough, because the catalogue-image test only checks that the
            // resolved path exists.
            Directory.CreateDirectory(Path.Combine(m_AddIn.Home, "tex", "3"));
            m_AddIn.WriteFile(Path.Combine("tex", "3", "Woods & Plastics.Finish Carpentry.Wood.Walnut.png"), "");
            // Both folders sit under the test home so that nothing outside it is read or written.
            m_AddIn.Config.TexturemapPath = Path.Combine(m_AddIn.Home, "tex") + "/";
            m_AddIn.Config.LiveDbTexturemapFolder = Path.Combine(m_AddIn.Home, "live");
            m_Setup = m_AddIn.OpenSetup();
            m_Setup.AccountActivated = true;   // the jobs of this tab begin behind the renderer's activation check
            m_Setup.SelectMaterialTab();
            // Calls the timer handler directly once, so the tab's pending work runs now rather
            // than on the timer's schedule.
            m_Setup.SetupFormTimerTickEvent(null, EventArgs.Empty);
            OpenViewport();
        }

        public void Dispose() { m_AddIn.Dispose(); }

        // the material chosen in the Scene Materials combo, as the tree shows it
        Node Show(string name)
        {
            // First throws if no scene material has this text, so a misspelt name fails loudly.
            m_Setup.sceneMaterialsComboBox.SelectedItem = m_Setup.sceneMaterialsComboBox.Items.Cast<HostManager.UserData>().First(u => u.Text == name);
            return Root();
        }

        Node Root()
        {
            // Selecting the root as well as reading its tag puts the settings panel on the root.
            // That lets later steps use the panel's node-type combo.
            m_Setup.materialTreeView.SelectedNode = m_Setup.materialTreeView.Nodes[0];
            return (Node)m_Setup.materialTreeView.Nodes[0].Tag;
        }

        void AssertShownAndWired(string name, OctaneNodeType type)
        {
            Node root = Root();
            // Compared as one array, so a failure shows the name, the type and the wiring
            // together. MeshPin(0, name) is the renderer node currently on the mesh pin that
            // carries the material's name.
            Assert.Equal(new object[] { name, type, root.m_OctaneApiNode }, new object[] { root.m_PinName, root.m_OctaneApiNodeType, MeshPin(0, name) });
            Assert.True(MaterialManager.NodeIsAMaterial(root));
            Assert.Empty(m_AddIn.Unexpected);
        }

        [Fact]
        public void SceneMaterialIsConvertedOnceAndNamedAsTheMeshPin()
        {
            Node walnut = Show("Walnut");
            AssertShownAndWired("Walnut", NODETYPE_MATERIAL_GLOSSY);
            // Assert.Same proves that a second lookup returns the cached node instead of
            // converting the material again.
            Assert.Same(walnut, MaterialManager.GetMaterialNode(walnut.m_ElementIndex));
            Assert.Equal(0.5f, Child(walnut, "specular").m_NodeValueFloat4.x, 5);
            Assert.Equal(0.3f, Child(walnut, "roughness").m_NodeValueFloat4.x, 5);
        }

        [Fact]
        public void ThresholdsGiveGlassDiffuseAndALightSource()
        {
            Assert.Equal(NODETYPE_MATERIAL_SPECULAR, Show("Glass Block").m_OctaneApiNodeType);
            // The red channel 204 of 255 is 0.8 before linearising. The expected transmission lies
            // 30 percent of the way from white toward that linear value: 1 - (1 - linear) * 0.3.
            float tint = 1 - (1 - Node.ConvertRgbToLinear(new Float4(204 / 255f, 0, 0, 0)).x) * 0.3f;   // 30 percent
            Assert.Equal(tint, Child(Root(), "transmission").m_NodeValueFloat4.x, 4);
            Assert.Equal(NODETYPE_MATERIAL_DIFFUSE, Show("Concrete").m_OctaneApiNodeType);
            Node color = Child(Root(), "diffuse");   // its image is not there
            Assert.Equal(NODETYPE_TEXTURE_RGBSPECTRUM, color.m_OctaneApiNodeType);
            // With no image, the colour falls back to a flat RGB spectrum. Its blue is 148/255,
            // about 0.580, linearised the same way.
            Assert.Equal(Node.ConvertRgbToLinear(new Float4(0, 0, 148 / 255f, 0)).z, color.m_NodeValueFloat4.z, 5);

            // A material added after the tab has loaded is still converted on request through
            // GetMaterialNode, which lets the emission branch be checked.
            ElementId lamp = m_AddIn.Document.AddElement(new Material("Lamp", new Color(255, 255, 255), 0, 128, 100, true));
            Node emission = Child(MaterialManager.GetMaterialNode(new ElementIndex(lamp)), "emission");
            Assert.Equal(new[] { 40000f, 0.5f }, new[] { Child(emission, "power").m_NodeValueFloat4.x, Child(emission, "efficiency").m_NodeValueFloat4.x });
        }

        [Fact]
        public void CatalogueImageIsScaledToTheTileAndScaleTexturemapsDoublesIt()
        {
            Node image = Child(Show("Walnut"), "diffuse");
            // Both conditions sit in one assertion: the diffuse pin holds an image node, and its
            // path names an existing file.
            Assert.True(image.m_OctaneApiNodeType == NODETYPE_TEXTURE_IMAGE && File.Exists(image.m_NodeValueString));
            Node scale = Child(image, "transform", "scale");
            // The expected y scale is 254 / 120.481926, about 2.108. The scale node is kept and
            // read again after the command, so the command must update this node in place.
            Assert.Equal(254 / 120.481926f, scale.m_NodeValueFloat4.y, 4);
            // The queued answer receives the dialog the button opens. It sets the factor to 2 and
            // accepts, so the scale becomes about 4.216.
            m_AddIn.Answers.Enqueue(f => { ((ScaleTexturesForm)f).scaleUpDown.Value = 2; f.AcceptButton.PerformClick(); });
            All(m_Setup.groupBoxMaterials).OfType<Button>().First(b => b.Text == "Scale Texturemaps").PerformClick();
            Assert.Equal(2 * 254 / 120.481926f, scale.m_NodeValueFloat4.y, 4);
        }

        [Fact]
        public void APackagedTextureKeepsItsPackageUntilTheImageButtonChoosesAFile()
        {
            Node image = Child(Show("Walnut"), "diffuse");
            string file = image.m_NodeValueString, chosen = m_AddIn.WriteFile("oak.png", "");
            image.m_Package = "walnut.orbx";   // as loaded from an ORBX package
            m_Setup.materialTreeView.SelectedNode = image.m_TreeNode;
            // Finds the image button by its text being a tail of the current file path.
            Button imageButton = All(m_Setup.groupBoxMaterials).OfType<Button>().First(b => b.Text.Length > 0 && file.EndsWith(b.Text));
            // Answers the question about replacing a packaged texture with Yes.
            Action<Form> replace = f => All(f).OfType<Button>().First(b => b.Text == "Yes").PerformClick();

            m_AddIn.Answers.Enqueue(replace);
            m_AddIn.Answers.Enqueue(f => f.Close());   // the file dialog, cancelled
            imageButton.PerformClick();
            // Agreeing to replace and then cancelling the file dialog must leave both the package
            // and the path as they were.
            Assert.Equal(new[] { "walnut.orbx", file }, new[] { image.m_Package, image.m_NodeValueString });

            m_AddIn.Answers.Enqueue(replace);
            m_AddIn.AnswerFileDialog(chosen);
            imageButton.PerformClick();
            // Only when a file is actually chosen is the package cleared to an empty string and
            // the path set to that file.
            Assert.Equal(new[] { "", chosen }, new[] { image.m_Package, image.m_NodeValueString });
        }

        [Fact]
        public void PastedRootReplacesTheMaterialOnTheMesh()
        {
            Show("Glass Block");
            MaterialManager.MenuCommand_Copy();
            Show("Fabric");
            MaterialManager.MenuCommand_Paste();
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_SPECULAR);
            // Paste must replace the Fabric material on the mesh without adding a material to the
            // scene count.
            Assert.Equal(6, Statistics().mMaterialCount);   // five and "Unknown"
        }

        [Fact]
        public void NodeTypeChangeOfTheRootRewiresTheMeshAndTheSavedDefaultComesBack()
        {
            Show("Fabric");
            // The default is saved while Fabric is still diffuse. Loading it after the switch to
            // glossy must bring diffuse back and rewire the mesh again.
            MaterialManager.MenuCommand_SaveToDefault();
            m_Setup.groupBoxMaterials.Controls.OfType<ComboBox>().First().SelectedItem = "Glossy Material";
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_GLOSSY);
            MaterialManager.MenuCommand_LoadFromDefault();
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_DIFFUSE);
        }

        [Fact]
        public void OcsDefaultLoadsWhenThereIsNoXmlDefault()
        {
            string defaults = Directory.CreateDirectory(Path.Combine(m_AddIn.Home, "OctaneRender for Revit", "Defaults")).FullName;
            // The default file for "Brick, Common" is named "Brick_ Common.ocs", with the comma as
            // an underscore. Only an .ocs file is written here, so the load must fall back to it.
            OctaneWrapper.SaveNodeToFile(Show("Glass Block").m_OctaneApiNode, Path.Combine(defaults, "Brick_ Common.ocs"));
            Show("Brick, Common");
            MaterialManager.MenuCommand_LoadFromDefault();
            AssertShownAndWired("Brick, Common", NODETYPE_MATERIAL_SPECULAR);
        }

        [Fact]
        public void MaterialExportedAsXmlOrToLocalDbImportsIntoAnotherAndIsReconvertedFromRevit()
        {
            // Runs the same round trip twice: once through an XML file in the test home, and once
            // through an ORBX file in the local database folder. Each pass exports Glass Block,
            // imports the result into Concrete, and answers both file dialogs with the same path.
            foreach (var (file, export, import) in new (string, Action, Action)[] {
                (Path.Combine(m_AddIn.Home, "glass.xml"), MaterialManager.MenuCommand_Export, MaterialManager.MenuCommand_Import),
                (Path.Combine(OctaneWrapper.GetLocalDbFolder(), "glass.orbx"), MaterialManager.MenuCommand_ExportMaterialToORBX, () => MaterialManager.MenuCommand_LoadMaterialFromORBX(true)) })
            {
                foreach (var (name, command) in new (string, Action)[] { ("Glass Block", export), ("Concrete", import) })
                {
                    Show(name);
                    m_AddIn.AnswerFileDialog(file);
                    command();
                }
                AssertShownAndWired("Concrete", NODETYPE_MATERIAL_SPECULAR);
                // Reconverting rebuilds the material from the host's own definition, which turns
                // Concrete back into a diffuse material.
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
            // Each of the five scene materials needs its own default afterwards. A single missing
            // one fails the test.
            Assert.All(new[] { "Concrete", "Brick, Common", "Walnut", "Fabric", "Glass Block" }, name => Assert.True(Node.DefaultFileExists(name)));
        }

        [Fact]
        public void LiveDbMaterialBringsItsTextureAndScalesItAndIsKeptAsAFavourite()
        {
            Show("Concrete");
            // Answers the live database dialog. The first list chooses the category, the second
            // chooses its first entry, and then the dialog is accepted.
            m_AddIn.Answers.Enqueue(f =>
            {
                ListBox[] lists = All(f).OfType<ListBox>().ToArray();
                lists[0].SelectedIndex = 1;   // Wood
                lists[1].SelectedIndex = 0;
                f.AcceptButton.PerformClick();
            });
            MaterialManager.MenuCommand_LoadFromLiveDB();
            AssertShownAndWired("Concrete", NODETYPE_MATERIAL_DIFFUSE);
            Node image = Child(Root(), "diffuse");
            // The texture is expected inside the configured live database folder, joined to its
            // file name with a backslash.
            Assert.Equal(m_AddIn.Config.LiveDbTexturemapFolder + @"\oak_floor.png", image.m_NodeValueString);
            Assert.Equal(100, Child(image, "transform", "scale").m_NodeValueFloat4.x, 3);

            MaterialManager.MenuCommand_SaveAsFavourite();
            Show("Fabric");
            // Choosing the saved favourite for Fabric must carry over the same texture path as
            // Concrete's.
            m_Setup.favouritesComboBox.SelectedItem = "Concrete";
            AssertShownAndWired("Fabric", NODETYPE_MATERIAL_DIFFUSE);
            Assert.Equal(image.m_NodeValueString, Child(Root(), "diffuse").m_NodeValueString);
            // After applying, the favourites combo returns to no selection.
            Assert.Equal(-1, m_Setup.favouritesComboBox.SelectedIndex);
        }
    }
}
