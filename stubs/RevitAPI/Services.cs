// Stand-in for the CAD host's API (Autodesk.Revit.Attributes, .ApplicationServices, .Creation, .Utility).
// Written from the add-in's calls; members marked "host-side" are how the host example (or a test) runs a session.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// Only Manual is defined for either mode here, whereas Revit's TransactionMode also has
    /// ReadOnly, and the two attribute constructors drop their argument.
    /// </summary>
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode mode) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption option) { } }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        static int s_Count;
        // host-side: a session of the host; its journal is a new file in the temp folder
        public Application()
        {
            RecordingJournalFilename = Path.Combine(Path.GetTempPath(), "journal." + Process.GetCurrentProcess().Id + "." + Interlocked.Increment(ref s_Count) + ".txt");
            File.WriteAllText(RecordingJournalFilename, "' journal of the host session started " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) + Environment.NewLine);
        }
        public string RecordingJournalFilename { get; }
        public void WriteJournalComment(string comment, bool timeStamp)
        {
            string stamp = timeStamp ? DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " : "";
            File.AppendAllText(RecordingJournalFilename, "' " + stamp + (comment ?? "").Replace("\r", "").Replace("\n", Environment.NewLine + "' ") + Environment.NewLine);
        }
        public Creation.Application Create { get; } = new Creation.Application();
        public DocumentSet Documents { get; } = new DocumentSet();
    }

    public class ControlledApplication
    {
        readonly Application m_App;
        public ControlledApplication(Application application) { m_App = application; } // host-side
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        // host-side: raising the events (the sender is the application)
        public void RaiseDocumentOpened(Document document) => DocumentOpened?.Invoke(m_App, new DocumentOpenedEventArgs(document));
        public void RaiseDocumentSaving(Document document) => DocumentSaving?.Invoke(m_App, new DocumentSavingEventArgs(document));
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        internal Application() { }
        public Options NewGeometryOptions() => new Options();
    }
}

namespace Autodesk.Revit.Utility
{
    /// <summary>
    /// Both enums have no members in this stub, unlike Revit's, so every asset and property built
    /// here has the enum's default value.
    /// </summary>
    public enum AssetType { }
    public enum AssetPropertyType { }
    public class AssetProperty
    {
        readonly string m_Name;
        readonly List<AssetProperty> m_Connected;
        // host-side: a named property and the properties connected to it
        public AssetProperty(string name, AssetPropertyType type, params AssetProperty[] connected) { m_Name = name; Type = type; m_Connected = connected.ToList(); }
        public AssetPropertyType Type { get; }
        public int NumberOfConnectedProperties => m_Connected.Count;
        public IList<AssetProperty> GetAllConnectedProperties() => m_Connected.ToList();
        public IList<string> GetConnectedPropertiesNames() => m_Connected.Select(p => p.m_Name).ToList();
    }
    public class AssetProperties : AssetProperty
    {
        readonly List<AssetProperty> m_Items;
        public AssetProperties(string name, AssetPropertyType type, IEnumerable<AssetProperty> items) : base(name, type) { m_Items = items.ToList(); } // host-side
        public int Size => m_Items.Count;
        public AssetProperty this[int index] => m_Items[index];
    }
    public class Asset : AssetProperties
    {
        public Asset(string title, AssetType assetType, IEnumerable<AssetProperty> items) : base(title, default(AssetPropertyType), items) { Title = title; AssetType = assetType; } // host-side
        public AssetType AssetType { get; }
        public string Title { get; }
    }
}
