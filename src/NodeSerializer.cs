/*
 * Serializable record of one renderer node: a reference number, a node type name, the parent's
 * reference number, a pin name, and a value held as a Float4, an Int3 or a string. Every field
 * starts at zero or empty, and each property reads and writes its field directly.
 */
using System;
using System.Runtime.CompilerServices;

namespace OctaneRenderPlugin
{
  [Serializable]
  public class NodeSerializer
  {
    int nodeReferenceNumber = 0;
    string nodeType = "";
    int parentNodeReferenceNumber = 0;
    string pinName = "";
    Float4 nodeValueFloat4 = new Float4(0, 0, 0, 0);
    Int3 nodeValueInt3 = new Int3(0, 0, 0);
    string nodeValueString = "";

    public int NodeReferenceNumber
    {
      get { return nodeReferenceNumber; }
      set { nodeReferenceNumber = value; }
    }

    public string NodeType
    {
      get { return nodeType; }
      set { nodeType = value; }
    }

    /// <summary>
    /// Links this record to its parent by number rather than by object reference, so a flat list of
    /// records can describe a tree of nodes.
    /// </summary>
    public int ParentNodeReferenceNumber
    {
      get { return parentNodeReferenceNumber; }
      set { parentNodeReferenceNumber = value; }
    }

    public string PinName
    {
      get { return pinName; }
      set { pinName = value; }
    }

    public Float4 NodeValueFloat4
    {
      get { return nodeValueFloat4; }
      set { nodeValueFloat4 = value; }
    }
    public Int3 NodeValueInt3
    {
      get { return nodeValueInt3; }
      set { nodeValueInt3 = value; }
    }

    public string NodeValueString
    {
      get { return nodeValueString; }
      set { nodeValueString = value; }
    }
  }
}
