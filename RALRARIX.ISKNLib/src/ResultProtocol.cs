namespace RALRARIX.ISKNLib
{
  /// <summary>
  /// protokol o vysledku
  /// </summary>
  public class ResultProtocol : Protocol
  {
    /// <summary>
    /// pocitadla zpracovanych prvku
    /// </summary>
    public int SuccessCount, FailCount, MissingCount, InsertCount, UpdateCount, DeleteCount, DuplicateCount;

		/// <summary>
    /// index obrazku pri uspesnem zpracovani prvku
    /// </summary>
    public int SuccessImageIndex;

    /// <summary>
    /// index obrazku pri neuspesnem zpracovani prvku
    /// </summary>
    public int FailImageIndex;

    /// <summary>
    /// index obrazku pri zpracovani prvku s problemy
    /// </summary>
    public int WithErrorsImageIndex;

    /// <summary>
    /// index obrazku pokud nejsou data pro zpracovani prvku
    /// </summary>
    public int NoDataImageIndex;

    /// <summary>
    /// konstruktor
    /// </summary>
    /// <param name="ACaption">titulek protokolu</param>
    public ResultProtocol(string ACaption) : base(ACaption)
    {
			// All counters start at zero so that a new protocol reports nothing until items are
			// processed.
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = DuplicateCount = 0;
			// An image index of -1 means no image is assigned, so tree nodes show no icon until
			// the caller sets real indexes.
			SuccessImageIndex = FailImageIndex = WithErrorsImageIndex = NoDataImageIndex = -1;
    }

    /// <summary>
    /// vytvoreni polozky protokolu
    /// </summary>
    /// <param name="ACaption">titulek polozky</param>
    /// <returns>polozka protokolu</returns>
    protected override ProtocolItem CreateLines(string ACaption)
    {
      // The root item has level 0 and no parent item, and it is a result item so that later
      // children are created with the same type.
      return new ResultProtocolItem(ACaption, 0, this, null);
    }

    /// <summary>
    /// vymazani protokolu
    /// </summary>
    public override void Clear()
    {
			// Clear resets only the counters; the image indexes stay as set, since they describe
			// the display and not the results.
			SuccessCount = FailCount = MissingCount = 0;
			InsertCount = UpdateCount = DeleteCount = DuplicateCount = 0;
			base.Clear();
    }

    /// <summary>
    /// priradi polozky ze zadaneho protokolu
    /// </summary>
    /// <param name="Source">zdrojovy protokol</param>
    public override void Assign(Protocol Source)
    {
      // Only another result protocol can be assigned; any other protocol type, or null, raises an
      // invalid-protocol error before anything is changed.
      ResultProtocol VSource = Source as ResultProtocol;
      if (VSource == null)
        throw (new EProtocol("Zadaný neplatný protokol.", this));
      SuccessCount = VSource.SuccessCount;
      FailCount = VSource.FailCount;
      MissingCount = VSource.MissingCount;
			InsertCount = VSource.InsertCount;
			UpdateCount = VSource.UpdateCount;
			DeleteCount = VSource.DeleteCount;
			DuplicateCount = VSource.DuplicateCount;
      SuccessImageIndex = VSource.SuccessImageIndex;
      FailImageIndex = VSource.FailImageIndex;
      WithErrorsImageIndex = VSource.WithErrorsImageIndex;
      NoDataImageIndex = VSource.NoDataImageIndex;
      // Counters and image indexes are copied before the items, so the items' icons can use the
      // new indexes.
      base.Assign(Source);
    }

    /// <summary>
    /// prida polozky ze zadaneho protokolu
    /// </summary>
    /// <param name="Source">zdrojovy protokol</param>
    public override void AssignItems(Protocol Source)
    {
      // Unlike Assign, this copies only the counters and keeps this protocol's own image indexes.
      ResultProtocol VSource = Source as ResultProtocol;
      if (VSource == null)
        throw (new EProtocol("Zadaný neplatný protokol.", this));
      SuccessCount = VSource.SuccessCount;
      FailCount = VSource.FailCount;
      MissingCount = VSource.MissingCount;
			InsertCount = VSource.InsertCount;
			UpdateCount = VSource.UpdateCount;
			DeleteCount = VSource.DeleteCount;
			DuplicateCount = VSource.DuplicateCount;
      base.AssignItems(Source);
    }
  }
}
