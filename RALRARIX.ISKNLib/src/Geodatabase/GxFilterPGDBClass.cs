/*
 * Lets the catalog dialog show folders and personal geodatabases, recognised by a full name ending
 * in ".mdb". It refuses every choice and accepts every save, so only a save can complete through
 * it.
 */
using ESRI.ArcGIS.Catalog;

namespace RALRARIX.ISKNLib.Geodatabase
{
   public class GxFilterPGDBClass: IGxObjectFilter
   {
      #region IGxObjectFilter Members
      public bool CanChooseObject(ESRI.ArcGIS.Catalog.IGxObject @object, ref ESRI.ArcGIS.Catalog.esriDoubleClickResult result)
      {
         return false;
      }

      public bool CanDisplayObject(ESRI.ArcGIS.Catalog.IGxObject @object)
      {
         if (@object as IGxFolder != null)
            return true;

         // The ".mdb" test is case-sensitive, so a name ending in ".MDB" is hidden.
         if (@object as IGxDatabase != null && @object.FullName.EndsWith(".mdb"))
            return true;

         return false;
      }

      public bool CanSaveObject(ESRI.ArcGIS.Catalog.IGxObject Location, string newObjectName, ref bool objectAlreadyExists)
      {
         return true;
      }

      public string Description
      {
         get 
         {
            return "Osobní geodatabáze (*.mdb)"; 
         }
      }

      public string Name
      {
         get
         {
            return "PGDB Filter";
         }
      }
      #endregion
   }
}
