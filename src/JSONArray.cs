/*
 * An ordered list node of a JSON tree that keeps its children in a List and implements the
 * JSONNode indexers, removal, enumeration, text rendering and binary serialization over that list.
 * Out-of-range reads return a JSONLazyCreator bound to this array instead of throwing.
 * Out-of-range writes and all keyed writes append, so string keys are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;

namespace GSOfficeWawi
{
  public class JSONArray : JSONNode, IEnumerable
  {
    private List<JSONNode> m_List = new List<JSONNode>();

    public override JSONNode this[int aIndex]
    {
      get
      {
        if (aIndex < 0 || aIndex >= m_List.Count)
          return new JSONLazyCreator(this);
        return m_List[aIndex];
      }
      set
      {
        // Any index outside the list appends instead of placing at that position. Setting a[100]
        // on a two-item array stores the value at index 2.
        if (aIndex < 0 || aIndex >= m_List.Count)
          m_List.Add(value);
        else
          m_List[aIndex] = value;
      }
    }

    public override JSONNode this[string aKey]
    {
      get { return new JSONLazyCreator(this); }
      set { m_List.Add(value); }
    }

    public override int Count
    {
      get { return m_List.Count; }
    }

    /// <summary>
    /// The key is discarded; the item is always appended at the end.
    /// </summary>
    public override void Add(string aKey, JSONNode aItem)
    {
      m_List.Add(aItem);
    }

    public override JSONNode Remove(int aIndex)
    {
      if (aIndex < 0 || aIndex >= m_List.Count)
        return null;
      JSONNode tmp = m_List[aIndex];
      m_List.RemoveAt(aIndex);
      return tmp;
    }

    /// <summary>
    /// Returns the given node whether or not it was in the list.
    /// </summary>
    public override JSONNode Remove(JSONNode aNode)
    {
      m_List.Remove(aNode);
      return aNode;
    }

    public override IEnumerable<JSONNode> Childs
    {
      get
      {
        foreach (JSONNode N in m_List)
          yield return N;
      }
    }

    public IEnumerator GetEnumerator()
    {
      foreach (JSONNode N in m_List)
        yield return N;
    }

    public override string ToString()
    {
      string result = "[ ";
      foreach (JSONNode N in m_List)
      {
        // "[ " alone is 2 characters long, so no separator is added before the first element.
        if (result.Length > 2) { result += ", "; }

        result += N.ToString();
      }
      result += " ]";
      return result;
    }

    public override string ToString(string aPrefix)
    {
      string result = "[ ";
      foreach (JSONNode N in m_List)
      {
        // After the first element the string is longer than 3, so later elements get a comma
        // before their newline and indented prefix.
        if (result.Length > 3) { result += ", "; }
        result += "\n" + aPrefix + "   ";
        result += N.ToString(aPrefix + "   ");
      }
      result += "\n" + aPrefix + "]";
      return result;
    }

    /// <summary>
    /// Writes the Array tag byte, then the child count as a 4-byte integer, then each child's own
    /// serialization in list order.
    /// </summary>
    public override void Serialize(System.IO.BinaryWriter aWriter)
    {
      aWriter.Write((byte)JSONBinaryTag.Array);

      aWriter.Write(m_List.Count);

      for (int i = 0; i < m_List.Count; i++)
      {
        m_List[i].Serialize(aWriter);
      }
    }
  }
}
