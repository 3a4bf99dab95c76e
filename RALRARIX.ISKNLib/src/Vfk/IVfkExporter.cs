namespace RALRARIX.ISKNLib.Vfk
{
    /// <summary>
    /// This iterface is using to export VfkElement to a file.
    /// </summary>
    public interface IVfkExporter: System.IDisposable
    {
        ResultProtocol ResultProtocol { get; set; }

        void Init();
        /// <summary>
        /// Export is called for elements between BeginBlock and EndBlock.
        /// </summary>
        void BeginBlock(VfkBlockElement blockElement);
        void EndBlock();

        /// <summary>
        /// By default, changes are excluded and personal data is included.
        /// </summary>
        void Export(VfkElement element, bool containsChanges=false, bool containsPersonalData=true);

    }

    public interface IVfkExporter2: IVfkExporter, System.IDisposable
    {
        ErrorProtocol ErrorProtocol { get; set; }
        
        
    }
}
