// Stand-in for the CAD host's API (Autodesk.Revit.UI, .UI.Selection, .UI.Events): commands, ribbon, active document, selection.
// Written from the add-in's calls; members marked "host-side" are how the host example (or a test) drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Revit's Result also has Cancelled, which this stub lacks, so a command here can only succeed
    /// or fail.
    /// </summary>
    public enum Result { Failed = -1, Succeeded = 0 }
    public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }
    /// <summary>
    /// This stub's class is empty, while Revit's ExternalCommandData carries the running
    /// UIApplication, the active view and journal data, so a command cannot reach the host through
    /// it here.
    /// </summary>
    public class ExternalCommandData { }

    public class UIApplication
    {
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application) { Application = application ?? throw new ArgumentNullException(nameof(application)); }
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        // the active document is the first open one of the application
        public UIDocument ActiveUIDocument { get { foreach (Document d in Application.Documents) return new UIDocument(d); return null; } }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document ?? throw new ArgumentNullException(nameof(document)); }
        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection => new Autodesk.Revit.UI.Selection.Selection(Document);
    }

    public class UIControlledApplication
    {
        readonly UIApplication m_UiApp;
        readonly List<RibbonPanel> m_Panels = new List<RibbonPanel>();
        public UIControlledApplication(UIApplication uiApplication) { m_UiApp = uiApplication; ControlledApplication = new ControlledApplication(uiApplication.Application); } // host-side
        public ControlledApplication ControlledApplication { get; }
        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            if (m_Panels.Any(p => p.Name == panelName)) throw new ArgumentException("A ribbon panel named " + panelName + " already exists.");
            var panel = new RibbonPanel(panelName);
            m_Panels.Add(panel);
            return panel;
        }
        public IList<RibbonPanel> RibbonPanels => m_Panels.ToList(); // host-side
        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        // host-side: raising the events (the sender is the UIApplication)
        public void RaiseIdling() => Idling?.Invoke(m_UiApp, new IdlingEventArgs());
        public void RaiseViewActivated() => ViewActivated?.Invoke(m_UiApp, new ViewActivatedEventArgs());
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> m_Items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            // Only push buttons are accepted here; Revit's AddItem also takes pulldown, split,
            // radio-group, combo-box and text-box data.
            if (!(itemData is PushButtonData)) throw new ArgumentException("Only push buttons can be added here.");
            if (m_Items.Any(i => i.Name == itemData.Name)) throw new ArgumentException("The panel already has an item named " + itemData.Name + ".");
            var item = new PushButton(itemData);
            m_Items.Add(item);
            return item;
        }
        public IList<RibbonItem> Items => m_Items.ToList(); // host-side
    }

    public class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }
        public string Name { get; }
    }
    public class ButtonData : RibbonItemData
    {
        internal ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public System.Drawing.Image LargeImage { get; set; }
        public System.Drawing.Image Image { get; set; }
    }
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }
    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { Data = data; }
        public RibbonItemData Data { get; } // host-side
        public string Name => Data.Name;
        public bool Enabled { get; set; } = true;
    }
    public class PushButton : RibbonItem { internal PushButton(RibbonItemData data) : base(data) { } }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        readonly Document m_Doc;
        internal Selection(Document document) { m_Doc = document; }
        public ICollection<ElementId> GetElementIds() => m_Doc.m_Selection.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new ArgumentNullException(nameof(elementIds));
            m_Doc.m_Selection = elementIds.Where(id => m_Doc.GetElement(id) != null).Distinct().ToList();
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
    public class ViewActivatedEventArgs : EventArgs { }
}
