using ESRI.ArcGIS.Geodatabase;
using System;

namespace RALRARIX.ISKNLib.Geodatabase
{
	/// <summary>
	/// Object for collecting and executing SQL statements (queries) with help shared context
	/// </summary>
	public class GDBSQLExecutor : SQLExecutor, IDisposable
	{
		/// <summary>
		/// Geodatabase instance used to executing SQL queries stored in the queue
		/// </summary>
		protected IWorkspace _workspace;

		/// <summary>
		/// GDBSQLExecutor constructor
		/// </summary>
		/// <param name="workspace">Geodatabase instance used to executing SQL queries stored in the queue</param>
		public GDBSQLExecutor(IWorkspace workspace)
		{
			if (workspace == null)
			{
				throw new NullReferenceException();
			}
			_workspace = workspace;
		}

		/// <summary>
		/// Executing SQL queries stored in the queue
		/// </summary>
		public override void Execute()
		{
			// Collects failed query titles, but the list is not returned or raised.
			string failedTitles = "";
			int queryCount = _queries.Count;
			// Abort stops before the next query; the query already running completes, and the
			// unexecuted ones stay in the queue.
			while (_queries.Count > 0 && !_abort)
			{
				SQLQuery query = _queries.Dequeue();
				// Progress counts remaining queries, so it falls from near 100 toward 0: with 4
				// queued, the values are 75, 50, 25, 0.
				OnExecuteSQL(query.Title, (_queries.Count) * 100 / queryCount);
				try
				{
					_workspace.ExecuteSQL(query.Query);
				}
				catch (Exception e)
				{
					failedTitles = failedTitles + query.Title + Environment.NewLine;
					OnSQLError(query.Title, e, query.Query);
				}
			}
			// The flag is reset so a later Execute call runs normally.
			if (_abort)
			{
				_abort = false;
			}
		}


		void IDisposable.Dispose()
		{
			_workspace = null;
		}
	}
}
