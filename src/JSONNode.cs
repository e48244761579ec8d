using System.Collections.Generic;
using System.IO;

namespace GSOfficeWawi
{
  public enum JSONBinaryTag
  {
    Array = 1,
  }

  /// <summary>
  /// Base of the JSON nodes. A plain node has no children: reads give null, writes do nothing.
  /// </summary>
  public class JSONNode
  {
    public virtual JSONNode this[int aIndex] { get { return null; } set { } }

    public virtual JSONNode this[string aKey] { get { return null; } set { } }

    public virtual int Count { get { return 0; } }

    public virtual void Add(string aKey, JSONNode aItem) { }

    public virtual JSONNode Remove(int aIndex) { return null; }

    public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

    public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

    public virtual string ToString(string aPrefix) { return ToString(); }

    public virtual void Serialize(BinaryWriter aWriter) { }
  }

  /// <summary>
  /// Placeholder for a node read where none exists; it remembers the node it was read from.
  /// </summary>
  public class JSONLazyCreator : JSONNode
  {
    private JSONNode m_Node;

    public JSONLazyCreator(JSONNode aNode)
    {
      m_Node = aNode;
    }
  }
}
