/*
 * Declares plain value types for interop marshaling: network render ports and scan settings,
 * material and category database records, and memory usage counters. C# structs default to
 * sequential layout, so field order and types must match the native structures they are exchanged
 * with. The string fields are marshaled as fixed inline character buffers.
 */
namespace OctaneRenderPlugin {
    using System.Runtime.InteropServices;


    /// <summary>
    /// Ports and scan settings are plain ints with no range checks here, so callers must supply
    /// valid values.
    /// </summary>
    public struct NetRenderSettings
    {
        // Master rendering port.
        public int mMasterPort;
        // Daemon port.
        public int mDaemonPort;

        // ip scanning setup
        // Specify output interface here for master daemon scanning, if -1 will scan all IPv4 interfaces
        public int mDaemonScanIfaceIx;

        // Specify interface id 1
        public int mScanRange1;
        // Specify interface id 2
        public int mScanRange2;
    };

    public struct OctaneDbMaterial
    {
        public int mID;

        public int mCategoryID;

        /// <summary>
        /// Marshaled as an inline 256-character buffer, so longer strings are cut to fit with the
        /// terminator.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mName;

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mNickname;

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mCopyright;
    };

    public struct OctaneDbCategory
    {

        public int mID;

        public int mParentID;

        public int mTypeID;

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mName;
    };

    public struct OutOfCoreMemoryUsage
    {
        public ulong usedOutOfCore;
        public ulong maxOutOfCore;
        public ulong usedByOctane;
        public ulong totalUsed;
        public ulong totalRam;
    };
}
