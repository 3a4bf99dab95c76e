/*
 * Checks a parsed VFK data block against the block with the same caption and type in a template
 * VfkDocument. ValidateFields finds that template block, compares the value counts, then checks
 * each field against the template field at the same position. The first mismatch throws EDocument
 * or EDataBlock, and OnlyErrors is passed to each field check unchanged.
 */
namespace RALRARIX.ISKNLib.Vfk
{
    public class TemplateVfkValidator : IVfkValidator
    {
        private VfkDocument template;
        private bool onlyErrors;

        public TemplateVfkValidator(VfkDocument template)
        {
            this.template = template;
            this.onlyErrors = true;
        }

        public TemplateVfkValidator(VfkDocument template, bool onlyErrors)
        {
            this.template = template;
            this.onlyErrors = onlyErrors;
        }
        public VfkDocument Template
        {
            get
            {
                return template;
            }
            set
            {
                template = value;
            }
        }

        public bool OnlyErrors
        {
            get
            {
                return onlyErrors;
            }
            set
            {
                onlyErrors = value;
            }
        }

        public void ValidateFields(VfkDataBlockElement dataBlock)
        {
            VfkDataBlockElement templateBlock;

            // The lookup matches on both caption and runtime type. A block that has no counterpart
            // in the template stops validation here, before any count or field check runs.
            templateBlock = (VfkDataBlockElement)this.template.Find(dataBlock.Caption, dataBlock.GetType());
            if (templateBlock == null)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Název elementu : '" + dataBlock.Caption + "'");
                throw new EDocument("Element se v šabloně nevyskytuje.", sw.ToString(), dataBlock.SentenceNumber, dataBlock.LineNumber, dataBlock.FilePosition, dataBlock.Sentence);
            }

            // The count check has to run before the loop. A data block builds one field per value,
            // so equal Values lengths keep templateBlock.Fields[i] in range for every i.
            ValidateFieldsCount(templateBlock, dataBlock);
            for (int i = 0; i < dataBlock.Fields.Length; i++)
            {
                dataBlock.Fields[i].Check(templateBlock.Fields[i], OnlyErrors);
            }
        }

        public virtual void ValidateFieldsCount(VfkDataBlockElement templateBlock, VfkDataBlockElement dataBlock)
        {
            if (templateBlock.Values.Length != dataBlock.Values.Length)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.WriteLine("Počet polí v dokumentu ISKN : " + dataBlock.Values.Length);
                sw.WriteLine("Počet polí v šabloně : " + templateBlock.Values.Length);
                throw new EDataBlock("Nesouhlasí počet sloupců tabulky.", sw.ToString(), dataBlock, dataBlock.SentenceNumber, dataBlock.LineNumber);
            }
        }
    }
}
