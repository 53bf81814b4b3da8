/*
 * Checks that the add-in's render settings, material edits, proxies and camera lock are kept in
 * the host document across a save and reopen, and that a purge followed by a save and reopen gives
 * the defaults back. ChangeAll edits the camera field of view and Walnut's diffuse colour, pushing
 * each to the renderer. It also registers a chair proxy directly in ProxyManager and loads its
 * mesh. Helpers look nodes up again on every call, so after a reopen they return the rebuilt
 * nodes.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using static OctaneRenderPlugin.Tests.AddIn;

namespace OctaneRenderPlugin.Tests
{
    // The add-in's data kept in the host document: Save, then Reopen (closing and opening the
    // same in-memory document), as the host example does them.
    [Collection(AddIn.Collection)]
    public class SaveTests : IDisposable
    {
        readonly AddIn m_AddIn = new AddIn();
        readonly ElementId m_Chair, m_Walnut;
        readonly string m_Obj;

        public SaveTests()
        {
            m_Obj = m_AddIn.WriteFile("seat.obj", "o seat\nv 0 0 0\nv 1 0 0\nv 0 1 0\nusemtl Cushion\nf 1 2 3\n");
            m_Chair = m_AddIn.Named<FamilyInstance>("Chair").First().Id;
            m_Walnut = m_AddIn.Named<Material>("Walnut").First().Id;
        }

        public void Dispose() { m_AddIn.Dispose(); }

        /// <summary>
        /// Looked up on every call, so it follows the render target that is current after a reopen.
        /// </summary>
        static Node Fov() => RenderTarget("camera", "fov");

        Node WalnutColour() => MaterialManager.GetMaterialNode(new ElementIndex(m_Walnut)).GetChildNode("diffuse");

        void ChangeAll()
        {
            // The field is changed first and then pushed to the renderer, so the renderer and the
            // node agree before the save.
            Fov().m_NodeValueFloat4.x = 70;
            Fov().SetOctaneApiNodeValue();
            WalnutColour().m_NodeValueFloat4 = new Float4(0.1f, 0.2f, 0.3f, 0);
            WalnutColour().SetOctaneApiNodeValue();
            ProxyInfo proxy = new ProxyInfo();
            proxy.m_ElementIndex = new ElementIndex(m_Chair);
            proxy.m_ObjFilename = m_Obj;
            proxy.m_XScale = 2;
            // Add throws if the chair already has an entry. LoadObj runs after registration and
            // fills the mesh node that the test later expects to be non-zero.
            ProxyManager.m_Proxys.Add(m_Chair, proxy);
            proxy.LoadObj();
        }

        [Fact]
        public void ARenderSettingAMaterialAndAProxyComeBackAfterSaveAndReopen()
        {
            ChangeAll();
            Node oldFov = Fov();
            m_AddIn.OpenSetup();
            Setup.settingsTreeView.SelectedNode = RenderTarget("camera", "lensShift").m_TreeNode;
            // After reopen, the pin is expected to keep the Float2 type even though that type
            // holds no value.
            SettingsBox.Controls.OfType<System.Windows.Forms.ComboBox>().First().SelectedItem = "Float2 Value";   // a type that carries no value
            string image = m_AddIn.WriteFile("night.png", "");
            m_AddIn.AnswerFileDialog(image);
            RenderManager.MenuCommand_LoadBackgroundImage();
            // Saving to the view stores a copy of the render target, so the reopen also exercises
            // reading a view's copy back.
            ViewManager.MenuCommand_SaveToView();   // the view's copy is read back from the serialized tree

            m_AddIn.SaveAndReopen();

            // A different node instance proves the tree was rebuilt from stored data rather than
            // kept in memory.
            Assert.NotSame(oldFov, Fov());
            Assert.Equal(70, Fov().m_NodeValueFloat4.x);
            Assert.Equal(image, RenderTarget("cameraEnvironment", "texture").m_NodeValueString);
            Assert.Equal(OctaneNodeType.NODETYPE_FLOAT2, RenderTarget("camera", "lensShift").m_OctaneApiNodeType);
            Assert.Equal(0.2f, WalnutColour().m_NodeValueFloat4.y, 3);
            Assert.Equal(m_Obj, ProxyManager.m_Proxys[m_Chair].m_ObjFilename);
            Assert.Equal(2, ProxyManager.m_Proxys[m_Chair].m_XScale);
            Assert.NotEqual(IntPtr.Zero, ProxyManager.m_Proxys[m_Chair].m_MeshApiNode);
        }

        [Fact]
        public void PurgeThenSaveAndReopenGiveTheDefaultsBack()
        {
            ChangeAll();
            m_AddIn.SaveAndReopen();

            Application.thisApp.PurgeOctaneData();
            // Purge runs between two save-and-reopen cycles, so the second cycle reads back what
            // the purge left. That is the 50 degree default field of view, the unchanged Walnut
            // colour and no proxies.
            m_AddIn.SaveAndReopen();

            Assert.Equal(50, Fov().m_NodeValueFloat4.x);
            Assert.NotEqual(0.2f, WalnutColour().m_NodeValueFloat4.y, 3);
            Assert.Empty(ProxyManager.m_Proxys);
        }

        [Fact]
        public void TheCommandLoadsTheStoredDataOfADocumentOpenBeforeTheAddInStartedAndASaveBeforeLeavesIt()
        {
            Fov().m_NodeValueFloat4.x = 70;
            Fov().SetOctaneApiNodeValue();
            m_AddIn.Host.ControlledApplication.RaiseDocumentSaving(m_AddIn.Document);
            // what a newly started add-in holds: nothing of this document
            HostManager.m_LoadedDocument = null;
            ViewManager.ClearAllViews();
            m_AddIn.Host.ControlledApplication.RaiseDocumentSaving(m_AddIn.Document);   // stores nothing over the unloaded data

            m_AddIn.OpenSetup();

            // The stored 70 is loaded when the command first opens the setup window. This shows
            // the second saving event did not overwrite it with defaults.
            Assert.Equal(70, Fov().m_NodeValueFloat4.x);
        }

        [Fact]
        public void ALockedCameraComesBackLockedUnderItsOwnPinName()
        {
            // After reopen, the lock must hold both on the rebuilt camera node and in the UI
            // state.
            UiManager.SetCameraLocked(true);
            m_AddIn.SaveAndReopen();

            Node cameraNode = RenderTarget("camera");
            Assert.NotNull(cameraNode);
            Assert.True(cameraNode.m_IsCameraLocked);
            Assert.True(UiManager.IsCameraLocked());
        }
    }
}
