using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// A parsed XML document. Comments and whitespace are dropped on load, so child counts and
/// indexes only see elements and text.
/// </summary>
public class BelviriaXML
{
    XmlDocument doc = new XmlDocument();

    public BelviriaXML(TextAsset xmlAsset) : this(xmlAsset.text)
    {
    }

    public BelviriaXML(string xmlText)
    {
        XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
        using (XmlReader reader = XmlReader.Create(new StringReader(xmlText), settings))
            doc.Load(reader);
    }

    /// <summary>
    /// Number of elements with this tag anywhere in the document.
    /// </summary>
    public int GetElementLength(string tagName)
    {
        return doc.GetElementsByTagName(tagName).Count;
    }

    public XmlNodeList GetElementsByTagName(string tagName)
    {
        return doc.GetElementsByTagName(tagName);
    }

    public XmlNodeList SelectNodes(string xpath)
    {
        return doc.SelectNodes(xpath);
    }
}

/// <summary>
/// One node of a BelviriaXML document.
/// </summary>
public class BelviriaXMLNode
{
    XmlNode node;

    public BelviriaXMLNode(XmlNode node)
    {
        this.node = node;
    }

    /// <summary>
    /// Tag name of the node.
    /// </summary>
    public string Name
    {
        get { return node.Name; }
    }

    /// <summary>
    /// Text inside the node.
    /// </summary>
    public string Value
    {
        get { return node.InnerText; }
    }

    /// <summary>
    /// Text of the named attribute, or an empty string when the node has no such attribute.
    /// </summary>
    public string GetAttributes(string name)
    {
        XmlAttribute attribute = node.Attributes != null ? node.Attributes[name] : null;
        return attribute != null ? attribute.Value : string.Empty;
    }

    public XmlNodeList ChildNodes()
    {
        return node.ChildNodes;
    }

    public int GetChildNodesLength()
    {
        return node.ChildNodes.Count;
    }

    /// <summary>
    /// Number of nodes SelectNodes(name) finds (direct children with that tag for a plain name).
    /// </summary>
    public int GetNodesLength(string name)
    {
        return node.SelectNodes(name).Count;
    }

    public XmlNodeList SelectNodes(string xpath)
    {
        return node.SelectNodes(xpath);
    }

    /// <summary>
    /// Lets go of the node.
    /// </summary>
    public void Destroy()
    {
        node = null;
    }
}
