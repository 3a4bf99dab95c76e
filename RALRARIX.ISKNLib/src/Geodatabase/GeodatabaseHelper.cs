using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace RALRARIX.ISKNLib.Geodatabase
{	
	/// <summary>
	/// Class defines functions for working with Geodatabase objects
	/// </summary>
	public class GeodatabaseHelper
	{
		/// <summary>
		/// Check if keyword is available in Geodatabase context
		/// </summary>
		/// <param name="workspace">Geodatabase instance</param>
		/// <param name="keyword">Context keyword</param>
		/// <returns>True if keyword is available in Geodatabase context</returns>
		public static bool CheckConfigKeyword(IWorkspace workspace, string keyword)
		{
			// Only workspaces implementing IWorkspaceConfiguration are searched; others, and null
			// or empty keywords, return false.
			if (keyword != "" && keyword != null && workspace is IWorkspaceConfiguration config)
			{
				IEnumConfigurationKeyword enumConfigurationKeyword = config.ConfigurationKeywords;
				while (enumConfigurationKeyword.Next() is IConfigurationKeyword configurationKeyword)
				{
					// Comparison is ordinal and case-sensitive.
					if (keyword == configurationKeyword.Name)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Add new field to Table
		/// </summary>
		/// <param name="table">Add new field to Table</param>
		/// <param name="name">Field name</param>
		/// <param name="type">Field type</param>
		/// <param name="length">Field length</param>
		public static void AddField(ITable table, string name, esriFieldType type, int length)
		{
			if (table != null)
			{
				var num = table.FindField(name);
				// Adds the field only when FindField reports it absent, so repeated calls do not
				// duplicate it.
				if (num == -1)
				{
					IField field = new FieldClass();
					var fieldEdit2 = (IFieldEdit2)field;
					fieldEdit2.Name = name;
					fieldEdit2.Type = type;
					fieldEdit2.Length = length;
					table.AddField(field);
				}
			}
		}

		/// <summary>
		/// Vrati database.user, pripadne jen user, pokud jsou tyto vlastnosti v pripojeni; jinak vraci prazdny retezec.
		/// </summary>
		/// <param name="connectionProperties"></param>
		/// <returns></returns>
		public static string GetDatabasePrefix(IPropertySet connectionProperties)
		{
			var retStr = "";
			// Requires more than one property in the set; a set holding only the user gives an
			// empty string.
			if (connectionProperties != null && connectionProperties.Count > 1)
			{
				try
				{
					if (connectionProperties.GetProperty("user") != null)
					{
						retStr = connectionProperties.GetProperty("user").ToString();
						// A missing "database" property keeps the bare user name instead of
						// failing the whole lookup.
						try
						{
							if (connectionProperties.GetProperty("database") != null)
								retStr = connectionProperties.GetProperty("database") + "." + retStr;
						}
						catch { }
					}
				}
				catch { }
			}

			return retStr;
		}
	}
}
