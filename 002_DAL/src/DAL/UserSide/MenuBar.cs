/*
 * Loads rows from two Oracle stored procedures into DataTables passed in by the caller. FillParent
 * and FillMnuParent each build a new connection, command and adapter on every call and store them
 * in the shared instance fields. Each binds one output ref-cursor parameter and lets the adapter
 * fill the table. The connection string is read from DatabaseConfig once per instance.
 */
using System.Data;
using System.Data.OleDb;
using Mibera.WorkFlow.DAL;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.UserSide
{			
	public class MenuBar 
	{
		private OracleConnection _conConnection;
		private OracleCommand  _cmdCommand;
		private OracleDataAdapter _dataAdapter;

		public void FillParent(DataTable dt)
		{
			
			_conConnection = new OracleConnection();

			_cmdCommand = new OracleCommand();

			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;

			_cmdCommand.Connection = _conConnection;  

			_cmdCommand.CommandType = CommandType.StoredProcedure;  

			_cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_FILLPARENT";

			// This is the command's only parameter. Fill reads the rows of this output ref cursor
			// into dt.
			OracleParameter pReturn= new OracleParameter("p_ref_cur", OracleType.Cursor);			
			pReturn.Direction = ParameterDirection.Output;

			pReturn.Value=null;
			_cmdCommand.Parameters.Add(pReturn);
			_dataAdapter.SelectCommand = _cmdCommand;

			// The connection is never opened explicitly. Fill opens the closed connection itself
			// and closes it again afterwards. Rows already in dt are kept.
			_dataAdapter.Fill(dt);
		
		}

		DataTable dt=new DataTable();

		public void FillMnuParent(DataTable dt)
		{

			_conConnection = new OracleConnection();

			_cmdCommand = new OracleCommand();

			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;

			_cmdCommand.Connection = _conConnection;  

			_cmdCommand.CommandType = CommandType.StoredProcedure;

            // Apart from this procedure name, the flow is the same as FillParent.
            _cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_FILLMNUPARENT";

			OracleParameter pReturn= new OracleParameter("p_ref_cur", OracleType.Cursor);			
			pReturn.Direction = ParameterDirection.Output;

			pReturn.Value=null;
		

			_cmdCommand.Parameters.Add(pReturn);
			_dataAdapter.SelectCommand = _cmdCommand;

			_dataAdapter.Fill(dt);
		}	

		/// <summary>
		/// Initialized when the instance is constructed, before either method can run. Both methods
		/// use the value DatabaseConfig held at that moment.
		/// </summary>
		string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
	}
}
