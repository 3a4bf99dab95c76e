/*
 * Reuses the library's file geodatabase filter for display and choice. It changes only the caption
 * and accepts a save at any location, since CanSaveObject returns true regardless of location or
 * name and leaves objectAlreadyExists untouched.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;

namespace RALRARIX.ISKNLib.Geodatabase
{
   public class GxFilterFGDBClass : GxFilterFileGeodatabasesClass
   {
      public override string Description
      {
         get
         {
            // Czech caption meaning "File geodatabase (*.gdb)".
            return "Souborová geodatabáze (*.gdb)";
         }
      }

      public override string Name
      {
         get
         {
            return base.Name;
         }
      }

      public override bool CanDisplayObject(IGxObject @object)
      {
         return base.CanDisplayObject(@object);
      }

      public override bool CanSaveObject(IGxObject Location, string newObjectName, ref bool objectAlreadyExists)
      {
         return true;
      }

      public override bool CanChooseObject(IGxObject @object, ref esriDoubleClickResult result)
      {
         return base.CanChooseObject(@object, ref result);
      }
   }
}
