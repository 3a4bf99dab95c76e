/*
 * Element that defines a relationship between two tables. Validate accepts it only without a
 * parent, and CreateClass turns its values into a one-to-many relationship class in the
 * geodatabase workspace.
 */
using System;

using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Vfk
{
  public class VfkRelationshipElement : VfkElement
  {
    public VfkRelationshipElement(VfkReader reader) : base(reader) { }

    public override void Validate(IVfkValidator validator)
    {
      if (Parent != null)
        throw new RALRARIX.ISKNLib.Vfk.EDocument("Neznámý nebo nesprávně umístěný element.", SentenceNumber, LineNumber, FilePosition, Sentence);
    }

    public override void CreateClass(IFeatureWorkspace Workspace, Boolean IgnoreExisting, ESRI.ArcGIS.Geometry.ISpatialReference SpRef, String confKeyword, Boolean indexAsUnique)
    {
      try
      {
        // Values[0] names the origin table and Values[1] the destination, and the two names double
        // as labels. Values[2] goes in as the origin primary key and Values[3] as the origin
        // foreign key.
        Workspace.CreateRelationshipClass(Caption, (IObjectClass)Workspace.OpenTable(Values[0]), (IObjectClass)Workspace.OpenTable(Values[1]),
          (String)Values[1], (String)Values[0], esriRelCardinality.esriRelCardinalityOneToMany, esriRelNotification.esriRelNotificationNone, false, false,
          null, (String)(Values[2]), "", (String)Values[3], "");
      }
      catch (COMException e)
      {
        // The three listed COM error codes are ignored only when IgnoreExisting is set; every
        // other failure is rethrown.
        if (((!IgnoreExisting) || (e.ErrorCode != -2147220653 && e.ErrorCode != -2147216061 && e.ErrorCode != -2147211173))) throw;
      }
    }
  }
}
