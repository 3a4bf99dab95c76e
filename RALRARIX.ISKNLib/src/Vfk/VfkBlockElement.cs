/*
 * Base for VFK elements that own nested elements. LoadChildren pulls the following elements from
 * the reader into Children for as long as the reader reports this block as their parent. The
 * export methods emit only the block's own header.
 */
using System.Collections;
using System.Xml;

namespace RALRARIX.ISKNLib.Vfk
{
    public abstract class VfkBlockElement : VfkElement
    {
        protected VfkElement[] children;

        public VfkBlockElement(VfkReader reader)
            : base(reader)
        {
            // Starts as an empty array, so Children is never null, even before LoadChildren runs.
            children = new VfkElement[0];
        }

        public VfkElement[] Children
        {
            get
            {
                return children;
            }
        }

        public override void Read(VfkReader reader)
        {
            base.Read(reader);
        }

        /// <summary>
        /// Nacita svoje deti. Nevola Read!
        /// </summary>
        /// <param name="reader">Reader, ze ktereho se cte.</param>
        public virtual void LoadChildren(VfkReader reader)
        {
            ArrayList list;

            list = new ArrayList(20);
            // Moves the reader past this block before collecting. The loop stops on the first
            // element whose parent is not this block and leaves the reader there for the caller. A
            // nested block recurses and advances the reader itself, so only non-block elements get
            // an explicit Read here.
            reader.Read();
            while (!reader.Eof && reader.Parent == this)
            {
                list.Add(reader.Element);
                VfkBlockElement blockElement = reader.Element as VfkBlockElement;
                if (blockElement != null)
                    blockElement.LoadChildren(reader);
                else
                    reader.Read();
            }
            children = (VfkElement[])list.ToArray(typeof(VfkElement));
        }

        public override void ExportToXml(XmlWriter writer, string indent)
        {
            writer.WriteWhitespace(indent);
            writer.WriteStartElement(ElementMark + this.Caption);
        }

        public override string ExportToVfk(bool isNewExporting = false)
        {
            return "&" + ElementMark + this.Caption;
        }
    }
}
