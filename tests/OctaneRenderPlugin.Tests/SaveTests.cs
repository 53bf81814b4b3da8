using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace OctaneRenderPlugin.Tests
{
    // The add-in's data kept in the host document: Save, then Reopen (closing and opening the
    // same in-memory document), as the host example does them.
    [Collection("Configuration")]
    public class SaveTests : IDisposable
    {
        readonly string m_Home = Path.Combine(Path.GetTempPath(), "savetest-" + Guid.NewGuid().ToString("N"));
        readonly string m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly Document m_Doc;
        readonly UIControlledApplication m_Host;
        readonly ElementId m_Chair, m_Walnut;
        readonly string m_Obj;

        public SaveTests()
        {
            Directory.CreateDirectory(m_Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Home);
            new Configuration();
            m_Obj = Path.Combine(m_Home, "seat.obj");
            File.WriteAllText(m_Obj, "o seat\nv 0 0 0\nv 1 0 0\nv 0 1 0\nusemtl Cushion\nf 1 2 3\n");

            var app = new Autodesk.Revit.ApplicationServices.Application();
            m_Doc = RevitHost.ObjModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "sample.obj"), app);
            m_Host = new UIControlledApplication(new UIApplication(app));
            new Application().OnStartup(m_Host);
            m_Host.ControlledApplication.RaiseDocumentOpened(m_Doc);
            m_Host.RaiseIdling();
            var elements = new FilteredElementCollector(m_Doc).ToList();
            m_Chair = elements.First(e => e is FamilyInstance && e.Name == "Chair").Id;
            m_Walnut = elements.First(e => e is Material && e.Name == "Walnut").Id;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Directory.Delete(m_Home, true);
        }

        void SaveAndReopen()
        {
            m_Host.ControlledApplication.RaiseDocumentSaving(m_Doc);
            m_Host.ControlledApplication.RaiseDocumentClosing(m_Doc);
            m_Host.ControlledApplication.RaiseDocumentOpened(m_Doc);
        }

        static Node Fov()
        {
            return RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera").GetChildNode("fov");
        }

        Node WalnutColour()
        {
            return MaterialManager.GetMaterialNode(new ElementIndex(m_Walnut)).GetChildNode("diffuse");
        }

        void ChangeAll()
        {
            Fov().m_NodeValueFloat4.x = 70;
            Fov().SetOctaneApiNodeValue();
            WalnutColour().m_NodeValueFloat4 = new Float4(0.1f, 0.2f, 0.3f, 0);
            WalnutColour().SetOctaneApiNodeValue();
            ProxyInfo proxy = new ProxyInfo();
            proxy.m_ElementIndex = new ElementIndex(m_Chair);
            proxy.m_ObjFilename = m_Obj;
            proxy.m_XScale = 2;
            ProxyManager.m_Proxys.Add(m_Chair, proxy);
            proxy.LoadObj();
        }

        [Fact]
        public void ARenderSettingAMaterialAndAProxyComeBackAfterSaveAndReopen()
        {
            ChangeAll();
            Node oldFov = Fov();

            SaveAndReopen();

            Assert.NotSame(oldFov, Fov());
            Assert.Equal(70, Fov().m_NodeValueFloat4.x);
            Assert.Equal(0.2f, WalnutColour().m_NodeValueFloat4.y, 3);
            Assert.Equal(m_Obj, ProxyManager.m_Proxys[m_Chair].m_ObjFilename);
            Assert.Equal(2, ProxyManager.m_Proxys[m_Chair].m_XScale);
            Assert.NotEqual(IntPtr.Zero, ProxyManager.m_Proxys[m_Chair].m_MeshApiNode);
        }

        [Fact]
        public void PurgeThenSaveAndReopenGiveTheDefaultsBack()
        {
            ChangeAll();
            SaveAndReopen();

            Application.thisApp.PurgeOctaneData();
            SaveAndReopen();

            Assert.Equal(50, Fov().m_NodeValueFloat4.x);
            Assert.NotEqual(0.2f, WalnutColour().m_NodeValueFloat4.y, 3);
            Assert.Empty(ProxyManager.m_Proxys);
        }

        [Fact]
        public void ALockedCameraComesBackLockedUnderItsOwnPinName()
        {
            UiManager.SetCameraLocked(true);
            try
            {
                SaveAndReopen();

                Node cameraNode = RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera");
                Assert.NotNull(cameraNode);
                Assert.True(cameraNode.m_IsCameraLocked);
                Assert.True(UiManager.IsCameraLocked());
            }
            finally
            {
                UiManager.SetCameraLocked(false);
            }
        }
    }
}
