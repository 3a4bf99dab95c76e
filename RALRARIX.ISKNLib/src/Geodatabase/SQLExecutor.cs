using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace RALRARIX.ISKNLib.Geodatabase
{
	/// <summary>
	/// Object for collecting and executing SQL statements (queries) with help shared context
	/// </summary>
	public abstract class SQLExecutor : ISQLExecutor, IDisposable
	{
		/// <summary>
		/// Queue containing SQLQuery elements
		/// </summary>
		protected Queue<SQLQuery> _queries;

		/// <summary>
		/// Flag indicating that the user aborted batch execution of SQL queries
		/// </summary>
		protected bool _abort;

		/// <summary>
		/// SQLExecutor constructor
		/// </summary>		
		public SQLExecutor()
		{
			_queries = new Queue<SQLQuery>();
		}

		/// <summary>
		/// Add new SQL query to the queue
		/// </summary>
		/// <param name="name">Identifer of the SQL query</param>
		/// <param name="sqlQuery">SQL query</param>
		public void AddQuery(string name, string sqlQuery)
		{
			_queries.Enqueue(new SQLQuery(name, sqlQuery));
		}

		/// <summary>
		/// Creates queries according to a configuration file
		/// </summary>
		/// <param name="sources">Objects that will be used as a source for the queries</param>
		/// <param name="configFile">Configuration file</param>
		/// <param name="targets">Types of queries</param>
		public void CreateQueries(IDictionary<string, object> sources, XmlDocument configFile, IList<string> targets = null)
		{
			var query = "";
			var title = "";
			var target = "";
			XmlNode source = null;

			// Each Query element needs "name" and "target" attributes; a missing one throws.
			foreach (XmlNode node in configFile.GetElementsByTagName("Query"))
			{
				title = node.Attributes.GetNamedItem("name").Value;
				target = node.Attributes.GetNamedItem("target").Value;
				source = null;
				query = "";
				foreach (XmlNode node1 in node.ChildNodes)
				{
					if (node1.Name == "Source")
						source = node1;
					else if (node1.Name == "SQL")
						query = node1.InnerText;
				}
				if (source == null)
				{
					// A null targets list accepts every query; otherwise filtered ones are
					// reported as warnings through SQLErrorEvent.
					if(targets == null || targets.Contains(target))
						AddQuery(title, query);
					else
						SQLErrorEvent(this, new ExecutorErrorEventArgs($"Dotaz byl vynechán: {title}", null, isWarning: true));
				}
				else
				{
					// The source name must exist in sources, or the dictionary lookup throws.
					var pData = sources[source.Attributes.GetNamedItem("name").Value];
					// List sources produce one query per item, each starting from the unmodified
					// template and title.
					if (pData is System.Collections.IList)
					{
						foreach (var data in pData as System.Collections.IList)
						{
							var tmpSql = query;
							var tmpTitle = title;
							var mSource = source;

							if (mSource.ChildNodes.Count > 0)
							{
								foreach (XmlNode node1 in mSource.ChildNodes)
								{
									// Each child text names a public property of the item;
									// "{Prop}" is replaced by its string value. A missing property
									// or null value throws.
									var pField = data.GetType().GetProperty(node1.InnerText).GetValue(data, null).ToString();
									tmpSql = tmpSql.Replace("{" + node1.InnerText + "}", pField);
									tmpTitle = tmpTitle.Replace("{" + node1.InnerText + "}", pField);
								}
							}
							else
							{
								// With no child nodes the whole item is substituted for
								// "{sourceName}", e.g. item 5 for source "ids" turns "id={ids}"
								// into "id=5".
								tmpSql = tmpSql.Replace("{" + mSource.Attributes.GetNamedItem("name").Value + "}", data.ToString());
								tmpTitle = tmpTitle.Replace("{" + mSource.Attributes.GetNamedItem("name").Value + "}", data.ToString());
							}
							if (targets == null || targets.Contains(target))
								AddQuery(tmpTitle, tmpSql);
							else
								SQLErrorEvent(this, new ExecutorErrorEventArgs($"Dotaz byl vynechán: {tmpTitle}", null, isWarning: true));
						}
					}
					else
					{
						var tmpSql = query;
						var mSource = source;

						if (mSource.ChildNodes.Count > 0)
						{
							foreach (XmlNode node1 in mSource.ChildNodes)
							{
								var pField = pData.GetType().GetProperty(node1.InnerText).GetValue(pData, null).ToString();
								tmpSql = tmpSql.Replace("{" + node1.InnerText + "}", pField);
								// This branch rewrites title itself, but title is reloaded for
								// every Query, so the change does not carry over.
								title = title.Replace("{" + node1.InnerText + "}", pField);
							}
						}
						else
						{
							tmpSql = tmpSql.Replace("{" + mSource.Attributes.GetNamedItem("name").Value + "}", pData.ToString());
							title = title.Replace("{" + mSource.Attributes.GetNamedItem("name").Value + "}", pData.ToString());
						}
						if (targets == null || targets.Contains(target))
							AddQuery(title, tmpSql);
						else
							SQLErrorEvent(this, new ExecutorErrorEventArgs($"Dotaz byl vynechán: {title}", null, isWarning: true));
					}
				}
			}
		}

		/// <summary>
		/// Abort executing SQL queries from the queue
		/// </summary>
		public void Abort()
		{
			// Only sets a flag that Execute checks between queries; it does not interrupt a
			// running statement.
			_abort = true;
		}

		/// <summary>
		///  Execute SQL statements stored in the queue
		/// </summary>
		public abstract void Execute();

		/// <summary>
		/// Event invoked before executing the SQL statement
		/// </summary>
		public event ExecuteSQLEventHandler ExecuteSQLEvent;

		/// <summary>
		/// Event invoked in case of an error during executing the SQL statement
		/// </summary>
		public event ExecutorErrorEventHandler SQLErrorEvent;

		/// <summary>
		/// Executing the event ExecuteSQLEvent
		/// Invoked before executing the SQL statement
		/// </summary>
		/// <param name="title">Identifer of the SQL query</param>
		/// <param name="status">Percentage progress of executing SQL statements in the queue</param>		
		protected void OnExecuteSQL(string title, int status)
		{
			// Raised without a null check, so Execute requires a subscriber.
			ExecuteSQLEvent(this, new ExecuteSQLEventArgs(title, status));
		}

		/// <summary>
		/// Executing the event SQLErrorEvent
		/// Invoked in case of an error during executing the SQL statement
		/// </summary>
		/// <param name="title">Identifer of the SQL query</param>
		/// <param name="e">Exception</param>
		/// <param name="query">SQL query</param>
		protected void OnSQLError(string title, Exception e, string query)
		{
			// Also requires a subscriber to SQLErrorEvent.
			SQLErrorEvent(this, new ExecutorErrorEventArgs(title, e, false, query));
		}

		/// <summary>
		/// After Dispose the queue is null, so any later AddQuery or Execute throws.
		/// </summary>
		public void Dispose()
		{
			_queries.Clear();
			_queries = null;
		}
	}

	/// <summary>
	/// The ExecutorErrorEventArgs class represents event parameter for the SQLErrorEvent event
	/// </summary>
	public class ExecutorErrorEventArgs : EventArgs
	{
		private string _title;
		private string _sql;
		private Exception _e;
		private bool _isWarning;

		/// <summary>
		/// ExecutorErrorEventArgs class constructor
		/// </summary>
		/// <param name="title">Identifier of the SQL query</param>
		/// <param name="e">Exception</param>
		public ExecutorErrorEventArgs(string title, Exception e, bool isWarning = false, string sql = "")
		{
			_title = title;
			_e = e;
			_isWarning = isWarning;
			_sql = sql;
		}

		/// <summary>
		/// Identifier of the SQL query
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
		}

		/// <summary>
		/// Exception
		/// </summary>
		public Exception Exception
		{
			get
			{
				return _e;
			}
		}

		public bool IsWarning
		{
			get { return _isWarning; }
		}

		public string SQLStatement
		{
			get { return _sql; }
		}
	}

	/// <summary>
	/// The ExecuteSQLEventArgs class represents event parameter for the ExecuteSQLEvent event
	/// </summary>
	public class ExecuteSQLEventArgs : EventArgs
	{
		private string _title;
		private int _status;

		/// <summary>
		/// ExecuteSQLEventArgs class constructor
		/// </summary>
		/// <param name="title">Identifier of the SQL query</param>
		/// <param name="status">Percentage progress of executing all queries from the queue</param>
		public ExecuteSQLEventArgs(string title, int status)
		{
			_title = title;
			_status = status;
		}

		/// <summary>
		/// Identifier of the SQL query
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
		}

		/// <summary>
		/// Percentage progress of executing all queries from the queue
		/// </summary>
		public int Status
		{
			get
			{
				return _status;
			}
		}
	}

	public struct SQLQuery
	{
		public string Title;
		public string Query;

		public SQLQuery(string title, string query)
		{
			Title = title;
			Query = query;
		}
	}

}
