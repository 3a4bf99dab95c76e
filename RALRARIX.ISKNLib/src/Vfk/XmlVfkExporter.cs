/*
 * Writes VFK elements as an indented XML document under a VFK root element. Init must run first:
 * it opens an XmlTextWriter on the stream and writes the declaration and the root with
 * RootAttributes. BeginBlock and EndBlock are called in pairs around a block's content, and Export
 * writes single non-block elements. Close or Dispose finishes the document. The indent string, two
 * spaces per nesting level, is passed to the elements, which write their own XML with it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Collections;
using System.Xml;
using System.IO;

using RALRARIX.ISKNLib.Vfk.Writer;

namespace RALRARIX.ISKNLib.Vfk
{
  /// <summary>
  /// Implements interface used for writing VFK documents in XML format.
  /// </summary>
  public class XmlVfkExporter : IVfkExporter, IDisposable
  {
    private Hashtable rootAttributes;
    private Stream xmlStream;
    private Encoding xmlEncoding;
    private XmlTextWriter xmlWriter;
    private ResultProtocol resultProtocol;

    private String indent;

    public XmlVfkExporter(Hashtable rootAttributes, String xmlFilename)
      : this(rootAttributes, xmlFilename, Encoding.UTF8)
    { }

    public XmlVfkExporter(Hashtable rootAttributes, String xmlFilename, Encoding xmlEncoding)
    {
      this.rootAttributes = rootAttributes;

      // FileMode.Create overwrites an existing file; the stream is opened here, though nothing is
      // written until Init.
      this.xmlStream = new FileStream(xmlFilename, FileMode.Create);
      this.xmlEncoding = xmlEncoding;
      this.resultProtocol = null;
    }

    public XmlVfkExporter(Hashtable rootAttributes, System.IO.Stream xmlStream)
      : this(rootAttributes, xmlStream, Encoding.UTF8)
    { }

    public XmlVfkExporter(Hashtable rootAttributes, System.IO.Stream xmlStream, Encoding xmlEncoding)
    {
      this.rootAttributes = rootAttributes;

      this.xmlStream = xmlStream;
      this.xmlEncoding = xmlEncoding;
      this.resultProtocol = null;
    }

    public System.Collections.Hashtable RootAttributes
    {
      get { return rootAttributes; }
      set { rootAttributes = value; }
    }

    public Stream XmlStream
    {
      get { return xmlStream; }
    }

    public Encoding XmlEncoding
    {
      get { return xmlEncoding; }
    }

    public ResultProtocol ResultProtocol
    {
      get { return this.resultProtocol; }
      set { this.resultProtocol = value; }
    }

    /// <summary>
    /// Initialize xml document.
    /// </summary>
    public void Init()
    {
      this.xmlWriter = new XmlTextWriter(this.XmlStream, this.XmlEncoding);
      this.xmlWriter.Formatting = Formatting.Indented;
      this.xmlWriter.Indentation = 2;
      this.xmlWriter.IndentChar = ' ';

      this.xmlWriter.WriteStartDocument();
      this.xmlWriter.WriteWhitespace(System.Environment.NewLine);
      this.xmlWriter.WriteStartElement("VFK");
      // RootAttributes must be set before Init. Each key and value becomes attribute text through
      // ToString, so values must not be null.
      foreach (DictionaryEntry el in RootAttributes)
      {
        this.xmlWriter.WriteAttributeString(null, el.Key.ToString(), null, el.Value.ToString());
      }
      this.xmlWriter.WriteWhitespace(System.Environment.NewLine);

      // Starts one level deep because every element sits inside the VFK root.
      this.indent = "  ";
    }

    /// <summary>
    /// Close xml Document
    /// </summary>
    public void Close()
    {
      Dispose();
    }

    /// <summary>
    /// Close xml document
    /// </summary>
    public void Dispose()
    {
      // The null check makes repeated calls, and calls before Init, do nothing. WriteEndDocument
      // closes every element still open, including the root. Closing the XmlTextWriter also closes
      // the underlying stream, including one passed in by the caller.
      if (this.xmlWriter != null)
      {
        this.xmlWriter.WriteEndDocument();
        this.xmlWriter.Close();
        this.xmlWriter = null;
      }
    }

    public void BeginBlock(VfkBlockElement blockElement)
    {
      blockElement.ExportToXml(this.xmlWriter, this.indent);
      this.xmlWriter.WriteWhitespace(System.Environment.NewLine);

      // The block's content is indented one level deeper until the matching EndBlock writes its
      // end tag.
      this.indent += "  ";
    }

    /// <summary>
    /// Closes (writes end tag) block.
    /// </summary>
    public void EndBlock()
    {
      // Drops one level, so after two BeginBlock calls the indent of six spaces becomes four. The
      // string must hold at least two characters here or Remove throws.
      this.indent = this.indent.Remove(this.indent.Length - 2, 2);
      this.xmlWriter.WriteWhitespace(this.indent);
      this.xmlWriter.WriteEndElement();
      this.xmlWriter.WriteWhitespace(System.Environment.NewLine);
    }

    /// <summary>
    /// Exports VFK element to XML document
    /// </summary>
    /// <param name="element">VFK element</param>
    public void Export(VfkElement element, Boolean containsChanges = false, Boolean containsPersonalData = true)
    {
      // Block elements are skipped because BeginBlock already writes them.
      if (!(element is VfkBlockElement))
      {
        element.ExportToXml(this.xmlWriter, this.indent);
        this.xmlWriter.WriteWhitespace(System.Environment.NewLine);
      }
    }
  }
}
