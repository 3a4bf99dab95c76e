/*
 * Limits the catalog browse dialog to geodatabases. The user can walk through folders and database
 * server folders but can pick only a database. In local-only mode, remote ArcSDE databases are
 * neither shown nor choosable.
 */
using ESRI.ArcGIS.Catalog;

namespace RALRARIX.ISKNLib.Geodatabase
{
   public class GxFilterDatabasesClass: IGxObjectFilter
   {
      protected bool _LocalOnly;

      public GxFilterDatabasesClass()
      {
         _LocalOnly = false;
      }

      public GxFilterDatabasesClass(bool bLocalOnly)
      {
         _LocalOnly = bLocalOnly;
      }

      #region IGxObjectFilter Members

      /// <summary>
      /// Every object gets choose-and-dismiss as its double-click result, but true is returned only
      /// for a database that passes the same local-only test as CanDisplayObject.
      /// </summary>
      public bool CanChooseObject(ESRI.ArcGIS.Catalog.IGxObject @object, ref ESRI.ArcGIS.Catalog.esriDoubleClickResult result)
      {
          result = esriDoubleClickResult.esriDCRChooseAndDismiss;
          
          IGxDatabase pGxDatabase = @object as IGxDatabase;
          if (pGxDatabase != null && (_LocalOnly == false || pGxDatabase.IsRemoteDatabase == false))
              return true;
          else
              return false;
      }

      public bool CanDisplayObject(ESRI.ArcGIS.Catalog.IGxObject @object)
      {
         if (@object as IGxFolder != null)
            return true;

         if (@object as GxDatabaseServerFolder != null)
             return true;

         IGxDatabase pGxDatabase = @object as IGxDatabase;
         if (pGxDatabase != null && (_LocalOnly == false || pGxDatabase.IsRemoteDatabase == false))
            return true;

         return false;
      }

      /// <summary>
      /// Saving is never allowed through this filter.
      /// </summary>
      public bool CanSaveObject(ESRI.ArcGIS.Catalog.IGxObject Location, string newObjectName, ref bool objectAlreadyExists)
      {
         return false;
      }

      public string Description
      {
         // The two Czech captions read "ArcSDE, personal and file geodatabases" and "Personal and
         // file geodatabases".
         get 
         {
             if (_LocalOnly == false)
                 return "ArcSDE, osobní a souborové geodatabáze";
             else
                 return "Osobní a souborové geodatabáze";
         }
      }

      public string Name
      {
         get
         {
            return "Databases filter";
         }
      }
      #endregion
   }
}
