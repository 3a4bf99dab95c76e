namespace RALRARIX.ISKNLib.Vfk
{
  /// <summary>
  /// Implements IVfkValidator to be used with VfkExportingReader.
  /// </summary>
  public class VfkExportingValidator : IVfkValidator
	{
    /// <summary>
    /// Contructs a VFK validator that validates elements and throws
    /// exception when a problem is encountered.
    /// </summary>
    public VfkExportingValidator()
		{
		}

    /// <summary>
    /// If true the validator does not validate but just exports data.
    /// This value will always return true.
    /// </summary>
    public bool OnlyErrors
    {
      // Always true, and the setter ignores the value.
      get { return true; }
      set {}
    }

    /// <summary>
    /// Does nothing, so no field validation happens during export.
    /// </summary>
    public void ValidateFields(VfkDataBlockElement dataBlock)
		{
		}
	}
}
