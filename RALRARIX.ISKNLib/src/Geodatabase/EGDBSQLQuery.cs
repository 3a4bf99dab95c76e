/*
 * Declares the exception that the geodatabase SQL query code throws when it cannot query a
 * workspace of a given kind. Each constructor passes its arguments straight to the EISKNError
 * base.
 */
using System;
using RALRARIX.ISKNLib.Geodatabase;

namespace RALRARIX.ISKNLib.Geodatabase
{
   public class EGDBSQLQuery : EISKNError
   {
      /// <summary>
      /// Czech message meaning "The specified geodatabase type is not supported"; the detail
      /// argument carries the workspace path.
      /// </summary>
      public const string EXC_INVALID_WORKSPACE = "Zadaný typ geodatabáze není podporovaný.";

      public EGDBSQLQuery(string Message):base(Message)
      {
      }

      public EGDBSQLQuery(string Message, Exception InnerException)
        : base(Message, InnerException)
      {
      }

      public EGDBSQLQuery(string Message, string AMoreDescription)
        : base(Message, AMoreDescription)
      {
      }

      public EGDBSQLQuery(string Message, string AMoreDescription, Exception InnerException)
        : base(Message, AMoreDescription, InnerException)
      {
      }
   }
}
