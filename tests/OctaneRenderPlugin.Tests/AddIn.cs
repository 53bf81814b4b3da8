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
    // Every class that touches the add-in's statics or XDG_CONFIG_HOME runs in this one collection, alone.
    [CollectionDefinition(AddIn.Collection, DisableParallelization = true)]
    public class AddInCollection { }

    /// <summary>
    /// The add-in started as the host example starts it, on a fresh copy of the sample model (264 triangles,
    /// 8 elements), with its configuration folder (XDG_CONFIG_HOME) and local DB in a temporary Home and a
    /// fresh ConfigurationData in use. Modal dialogs are answered from Answers; others are closed and recorded.
    /// Dispose closes the windows, puts the configuration and the environment back, and fails on a recorded dialog
    /// that the test did not take.
    /// </summary>
    public sealed class AddIn : IDisposable
    {
        public const string Collection = "Configuration";

        public readonly string Home = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));
        public readonly Document Document;
        public readonly UIControlledApplication Host;
        public readonly ConfigurationData Config = new ConfigurationData();
        public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
        public readonly List<string> Unexpected = new List<string>();
        readonly string m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly ConfigurationData m_OldConfig;
        Form m_Answered;

        public AddIn()
        {
            WinApp.Idle += Answer;
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("OCTANE_LOCALDB_FOLDER", Path.Combine(Home, "localdb"));
            new Configuration();   // makes the folder the add-in saves into
            m_OldConfig = UiManager.GetConfiguration().m_ConfigurationData;
            UiManager.GetConfiguration().m_ConfigurationData = Config;

            var app = new Autodesk.Revit.ApplicationServices.Application();
            Document = RevitHost.ObjModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "sample.obj"), app);
            Host = new UIControlledApplication(new UIApplication(app));
            new Application().OnStartup(Host);
            Host.ControlledApplication.RaiseDocumentOpened(Document);
            Host.RaiseIdling();
        }

        public void Dispose()
        {
            UiManager.GetViewportForm()?.Close();
            UiManager.CloseSetupWindow();
            UiManager.SetCameraLocked(false);
            WinApp.Idle -= Answer;
            UiManager.GetConfiguration().m_ConfigurationData = m_OldConfig;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Environment.SetEnvironmentVariable("OCTANE_LOCALDB_FOLDER", null);
            Directory.Delete(Home, true);
            Assert.Empty(Unexpected);   // a dialog no test waited for: without the answerer it would block the run
        }

        void Answer(object sender, EventArgs e)
        {
            Form top = WinApp.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (top == null || top == m_Answered) return;
            m_Answered = top;
            if (Answers.Count > 0) Answers.Dequeue()(top);
            else { Unexpected.Add(top.Text + ": " + MessageText(top)); top.Close(); }
        }

        // Mono's message box draws its text itself
        public static object MessageText(Form box) => box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);

        // Mono's file dialog: the name typed into its combo box, then Save or Open
        public void AnswerFileDialog(string file)
        {
            Answers.Enqueue(f =>
            {
                All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        /// <summary>The ribbon button's command; a second run brings the open window back.</summary>
        public SetupForm OpenSetup()
        {
            string message = "";
            Assert.Equal(Result.Succeeded, new Command().Execute(new ExternalCommandData(), ref message, new ElementSet()));
            return UiManager.GetSetupForm();
        }

        public static SetupForm Setup => UiManager.GetSetupForm();

        public static ViewportForm OpenViewport()
        {
            Setup.SettingsOpenViewportButton.PerformClick();
            return UiManager.GetViewportForm();
        }

        public string WriteFile(string name, string text)
        {
            string path = Path.Combine(Home, name);
            File.WriteAllText(path, text);
            return path;
        }

        public IEnumerable<T> Named<T>(string name) where T : Element => new FilteredElementCollector(Document).OfType<T>().Where(e => e.Name == name);

        /// <summary>The host's selection, then the setup window's timer picks it up.</summary>
        public void Select(params ElementId[] ids)
        {
            new UIDocument(Document).Selection.SetElementIds(ids);
            Setup.SetupFormTimerTickEvent(null, EventArgs.Empty);
        }

        // The host saves the document and opens it again (the same one, in memory).
        public void SaveAndReopen()
        {
            Host.ControlledApplication.RaiseDocumentSaving(Document);
            Host.ControlledApplication.RaiseDocumentOpened(Document);
        }

        public static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];

        public static Control SettingsBox => Find<GroupBox>(Setup, "groupBoxSettings");

        public static void Pump(int milliseconds)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; System.Threading.Thread.Sleep(10))
                WinApp.DoEvents();
        }

        public static Node Child(Node node, params string[] pins) => pins.Aggregate(node, (n, p) => n.GetChildNode(p));

        public static Node RenderTarget(params string[] pins) => Child(RenderManager.GetCurrentRenderTargetNode(), pins);

        // In the renderer: the node on the render target's geometry group pin pinNumber, then down the named pins
        public static IntPtr MeshPin(int pinNumber, params string[] pins)
        {
            IntPtr node = OctaneWrapper.GetPinNode(OctaneWrapper.GetPinNodeByName(RenderManager.GetCurrentRenderTargetNode().m_OctaneApiNode, "mesh"), pinNumber);
            foreach (string pin in pins) node = OctaneWrapper.GetPinNodeByName(node, pin);
            return node;
        }

        public static Float4 Value(IntPtr node) { var value = new Float4(); OctaneWrapper.GetFloat4Param(node, 0, ref value); return value; }

        public static RenderStatistics Statistics() { var stats = new RenderStatistics(); OctaneWrapper.GetRenderStatistics(ref stats); return stats; }
    }
}
