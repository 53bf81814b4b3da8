// Host example standing in for the CAD host: loads a model and the add-in (from its manifest), shows the add-in's ribbon
// buttons, the element list (= the document's selection) and the 3D view picker, and raises the host's events.
// Usage: RevitHost.exe [model.obj] [--addin path/to/Manifest.addin]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ApiApplication = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;

namespace RevitHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory, model = Path.Combine(exeDir, "sample", "sample.obj"), addin = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--addin" && i + 1 < args.Length) addin = args[++i]; else model = args[i];
            // default: the add-in's build output, repo/src/bin/<config>/net48, seen from repo/stubs/RevitHost/bin/<config>/net48
            var candidates = new[] { "Debug", "Release" }.Select(c => Path.GetFullPath(Path.Combine(exeDir, "..", "..", "..", "..", "..", "src", "bin", c, "net48", "OctaneRenderPlugin.addin"))).ToList();
            addin = addin ?? candidates.FirstOrDefault(File.Exists) ?? candidates[0];
            Document doc;
            var app = new ApiApplication();
            try { doc = ObjModel.Load(model, app); }
            catch (Exception e) { Console.Error.WriteLine("Cannot load model " + model + ": " + e.Message); return 1; }
            System.Windows.Forms.Application.EnableVisualStyles();
            // an exception that escapes an add-in's window is reported; the host keeps running
            System.Windows.Forms.Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, "Add-in error");
            System.Windows.Forms.Application.Run(new HostForm(app, doc, addin));
            return 0;
        }
    }

    public class HostForm : Form
    {
        readonly UIApplication m_UiApp;
        readonly UIControlledApplication m_UiCtl;
        readonly Document m_Doc;
        readonly List<IExternalApplication> m_AddIns = new List<IExternalApplication>();
        readonly FlowLayoutPanel m_Ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, MinimumSize = new Size(0, 24), BorderStyle = BorderStyle.FixedSingle };
        readonly ComboBox m_Views = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        readonly ListBox m_List = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
        readonly ToolStripStatusLabel m_Status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        readonly Timer m_Timer = new Timer { Interval = 250 };
        List<Element> m_Listed;
        string m_AddinDir = "", m_AddinStatus;
        bool m_Syncing;

        public HostForm(ApiApplication app, Document doc, string addinPath)
        {
            m_Doc = doc; m_UiApp = new UIApplication(app); m_UiCtl = new UIControlledApplication(m_UiApp);
            Text = "Host example - " + doc.Title; ClientSize = new Size(1000, 620);
            m_List.Font = new Font(FontFamily.GenericSansSerif, 10f);

            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            bar.Controls.Add(new Label { Text = "3D view:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            bar.Controls.Add(m_Views);
            foreach (var (label, action) in new (string, Action)[] { ("Add 3D View", AddView), ("Save", Save), ("Reopen", Reopen) })
            {
                var b = new Button { Text = label, AutoSize = true };
                b.Click += (s, e) => action();
                bar.Controls.Add(b);
            }
            var status = new StatusStrip();
            status.Items.Add(m_Status);
            Controls.Add(m_List); Controls.Add(new Label { Text = "Model elements (the list's selection is the document's selection):", Dock = DockStyle.Top, Height = 20 });
            Controls.Add(bar); Controls.Add(m_Ribbon); Controls.Add(status);

            m_Listed = new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(e => e.Category != null).ToList();
            m_List.Items.AddRange(m_Listed.Select(e => (object)(e.Name + "   [" + e.Category.Name + "]   #" + e.Id)).ToArray());
            m_List.SelectedIndexChanged += (s, e) => { if (!m_Syncing) m_UiApp.ActiveUIDocument.Selection.SetElementIds(m_List.SelectedIndices.Cast<int>().Select(i => m_Listed[i].Id).ToList()); };
            FillViews();
            m_Views.SelectedIndexChanged += (s, e) => ActivateView(m_Views.SelectedItem as View3D);

            m_AddinStatus = LoadAddIns(addinPath);
            BuildRibbon();
            Raise(() => m_UiCtl.ControlledApplication.RaiseDocumentOpened(m_Doc), "DocumentOpened");
            m_Timer.Tick += (s, e) => { Raise(m_UiCtl.RaiseIdling, "Idling"); SyncFromDocument(); };
            m_Timer.Start();
            FormClosing += (s, e) =>
            {
                m_Timer.Stop();
                foreach (var a in m_AddIns) Raise(() => a.OnShutdown(m_UiCtl), "OnShutdown");
            };
            SetStatus(null);
        }

        void SetStatus(string message) => m_Status.Text = "Active view " + m_Doc.ActiveView?.ViewName + "  |  " + (message != null ? message + "  |  " : "") + m_AddinStatus;

        void Raise(Action action, string what)
        {
            try { action(); }
            catch (Exception e) { SetStatus(what + " handler failed: " + e.Message); }
        }

        string LoadAddIns(string manifest)
        {
            if (!File.Exists(manifest)) return "No add-in: manifest " + manifest + " not found";
            m_AddinDir = Path.GetDirectoryName(Path.GetFullPath(manifest));
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string name = new AssemblyName(e.Name).Name, file = Path.Combine(m_AddinDir, name + ".dll");
                return name == "RevitAPI" ? typeof(Document).Assembly : File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            var names = new List<string>();
            try
            {
                var xml = new XmlDocument();
                xml.Load(manifest);
                // Only entries of Type Application are read; Revit also registers manifest entries
                // of Type Command as commands of their own, which this host ignores.
                foreach (XmlElement addIn in xml.SelectNodes("/RevitAddIns/AddIn[@Type='Application']"))
                {
                    string file = Path.Combine(m_AddinDir, addIn["Assembly"]?.InnerText ?? ""), cls = addIn["FullClassName"]?.InnerText;
                    if (!File.Exists(file)) return "No add-in: assembly " + file + " not found";
                    var app = Assembly.LoadFrom(file).CreateInstance(cls) as IExternalApplication;
                    if (app == null) return "No add-in: " + cls + " is not an external application in " + file;
                    if (app.OnStartup(m_UiCtl) != Result.Succeeded) return "Add-in " + cls + ": OnStartup failed";
                    m_AddIns.Add(app); names.Add(addIn["Name"]?.InnerText ?? cls);
                }
            }
            catch (Exception e) { return "Add-in not loaded: " + (e is TargetInvocationException t ? t.InnerException : e).Message; }
            return names.Count == 0 ? "No add-in application in " + manifest : "Add-in loaded: " + string.Join(", ", names);
        }

        void BuildRibbon()
        {
            foreach (RibbonPanel panel in m_UiCtl.RibbonPanels)
            {
                m_Ribbon.Controls.Add(new Label { Text = panel.Name, AutoSize = true, ForeColor = SystemColors.GrayText, Padding = new Padding(8, 20, 0, 0) });
                foreach (RibbonItem item in panel.Items)
                {
                    var data = (PushButtonData)item.Data;
                    System.Drawing.Image image = data.LargeImage ?? data.Image;
                    var b = new Button { Text = data.Text, AutoSize = true, Tag = item, TextImageRelation = TextImageRelation.ImageAboveText, Image = image == null ? null : new Bitmap(image, 32, 32) };
                    if (data.ToolTip != null) new ToolTip().SetToolTip(b, data.ToolTip);
                    b.Click += (s, e) => RunCommand(data);
                    m_Ribbon.Controls.Add(b);
                }
            }
        }

        void RunCommand(PushButtonData data)
        {
            try
            {
                string file = Path.IsPathRooted(data.AssemblyName) ? data.AssemblyName : Path.Combine(m_AddinDir, data.AssemblyName);
                var command = Assembly.LoadFrom(file).CreateInstance(data.ClassName) as IExternalCommand;
                if (command == null) throw new TypeLoadException(data.ClassName + " is not an external command in " + file);
                string message = "";
                if (command.Execute(new ExternalCommandData(), ref message, new ElementSet()) == Result.Failed) MessageBox.Show(this, message, data.Text);
            }
            catch (Exception e) { MessageBox.Show(this, e.ToString(), data.Text + " failed"); }
        }

        void FillViews()
        {
            m_Syncing = true;
            m_Views.Items.Clear();
            m_Views.DisplayMember = "ViewName";
            foreach (View3D v in new FilteredElementCollector(m_Doc).OfClass(typeof(View3D))) m_Views.Items.Add(v);
            m_Views.SelectedItem = m_Doc.ActiveView;
            m_Syncing = false;
        }

        void ActivateView(View3D view)
        {
            if (m_Syncing || view == null || view == m_Doc.ActiveView) return;
            m_Doc.ActiveView = view;
            Raise(m_UiCtl.RaiseViewActivated, "ViewActivated");
            SetStatus("View activated");
        }

        void AddView()
        {
            int n = m_Views.Items.Count + 1;
            double angle = -Math.PI / 2 + n * 1.2;
            View3D view = ObjModel.AddView3D(m_Doc, "{3D} " + n, new XYZ(Math.Cos(angle), Math.Sin(angle), 0.6));
            FillViews();
            m_Views.SelectedItem = view; // activates it
        }

        /// <summary>
        /// Only DocumentSaving is raised and nothing is written to disk, whereas Revit follows a
        /// save with DocumentSaved.
        /// </summary>
        void Save() { Raise(() => m_UiCtl.ControlledApplication.RaiseDocumentSaving(m_Doc), "DocumentSaving"); SetStatus("Saved"); }

        void Reopen()
        {
            // The same in-memory document is announced again with no DocumentOpening and no
            // closing events, which Revit raises around a real close and open.
            Raise(() => m_UiCtl.ControlledApplication.RaiseDocumentOpened(m_Doc), "DocumentOpened");
            SetStatus("Reopened");
        }

        // the list shows the document's selection, the buttons their Enabled state
        void SyncFromDocument()
        {
            var selected = new HashSet<ElementId>(m_UiApp.ActiveUIDocument.Selection.GetElementIds());
            var shown = new HashSet<ElementId>(m_List.SelectedIndices.Cast<int>().Select(i => m_Listed[i].Id));
            if (!selected.SetEquals(shown))
            {
                m_Syncing = true;
                m_List.BeginUpdate();
                for (int i = 0; i < m_Listed.Count; i++) m_List.SetSelected(i, selected.Contains(m_Listed[i].Id));
                m_List.EndUpdate();
                m_Syncing = false;
            }
            foreach (Control b in m_Ribbon.Controls) if (b.Tag is RibbonItem item) b.Enabled = item.Enabled;
        }
    }
}
