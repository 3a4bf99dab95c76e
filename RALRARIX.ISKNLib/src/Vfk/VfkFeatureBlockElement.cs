/*
 * Represents a spatial VFK block. The caption's first character picks point, polyline or polygon
 * geometry and is then removed, so attributes are parsed one position further along. CreateClass
 * builds a geodatabase feature class from CreateFields and indexes the block's first field.
 */
using System.Collections;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace RALRARIX.ISKNLib.Vfk
{
	/// <summary>
	/// Represents VFK block of spatial data.
	/// </summary>
	public class VfkFeatureBlockElement : VfkDataBlockElement
	{
		protected esriGeometryType geometryType;

    #region Constructors
    public VfkFeatureBlockElement(VfkReader reader)
			: base(reader){}
    #endregion Constructors
    #region Overrides

    public override int GetAutoFieldsCount()
    {
      // Counts the OID and shape fields that CreateFields puts ahead of the block's own fields.
      return 2; //OID, Shape
    }

    public override void CreateClass(IFeatureWorkspace Workspace, bool IgnoreExisting, ISpatialReference SpRef, string confKeyword, bool indexAsUnique)
		{
			try
			{
        var featureClass = Workspace.CreateFeatureClass(Caption, CreateFields(SpRef), null, null, esriFeatureType.esriFTSimple, "Shape", confKeyword);

        AddIDFieldIndex(featureClass, Fields[0].Name, indexAsUnique);
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        // The listed COM error codes are swallowed only when IgnoreExisting is true; any other
        // failure is rethrown.
        if (!IgnoreExisting ||
              (e.ErrorCode != -2147220653 &&
              e.ErrorCode != -2147220476 &&
              e.ErrorCode != -2147216061))
        {
          throw;
        }
      }
		}

    override protected void ReadCaption()
    {
      base.ReadCaption();
      // The geometry code must be read before Remove drops it, e.g. caption "LXYZ" gives a
      // polyline and leaves caption "XYZ".
      ReadGeometryType(caption);
      caption = caption.Remove(0, 1);
    }

    override protected void ReadAttributes()
    {
      ArrayList attributes = new ArrayList(20);
      string attribute;
      // The offset covers '&', the element mark, the removed geometry letter and the ';' after the
      // caption. For "&FLXYZ;..." with caption "XYZ", 4 + 3 = 7 is the first value's index.
      int i = 4 + caption.Length;
      while ((attribute = ReadValue(ref i)) != null)
      {
        attributes.Add(attribute);
        // Steps past the ';' on which ReadWord stopped.
        i++;
      }
      values = (string[])attributes.ToArray(typeof(string));
    }
    #endregion Overrides
    #region Protected Methods

    /// <summary>
    /// Determines geometry type from RALRARIX geometry type code.
    /// </summary>
    /// <param name="code">Geometry type code from VFK structure file.</param>
    protected void ReadGeometryType(string code)
		{
			if (code.Length < 1)
			{
				throw new EDataBlock("Chybí typ geometrie třídy prvků.", this, SentenceNumber, LineNumber);
			}
			// Only the first character is checked; any letter other than P, L or O throws.
			switch(code[0])
			{
				case 'P':
					geometryType = esriGeometryType.esriGeometryPoint;
					break;
				case 'L':
					geometryType = esriGeometryType.esriGeometryPolyline;
					break;
				case 'O':
					geometryType = esriGeometryType.esriGeometryPolygon;
					break;
				default:
					throw new EDataBlock("Neznámý typ geometrie třídy prvků.", this, SentenceNumber, LineNumber);
			}
		}

    /// <summary>
    /// Creates IFields collection that represents the feature class.
    /// </summary>
    /// <returns>Created IFields collection.</returns>
    protected override IFields CreateFields(ISpatialReference SpRef)
    {
      IFieldsEdit fields = new FieldsClass();
      fields.AddField(VfkField.CreateOIDField());
      fields.AddField(VfkField.CreateShapeField(SpRef, geometryType));
      // Block fields follow the two auto fields, in the same order as Fields.
      for (int i = 0; i < Fields.Length; i++)
      {
        fields.AddField(Fields[i].CreateField());
      }
      return fields;
    }
    #endregion

  }
}
