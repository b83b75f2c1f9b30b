using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace DAL.Charts
{
	/// <summary>
	/// Each method builds a new connection, command and adapter and stores them in the fields,
	/// replacing those of any earlier call. The four methods differ only in the procedure they
	/// call.
	/// </summary>
	public class Reporting : System.Object
	{
		/// <summary>
		/// Read once when the instance is created. A later change to the configured value does not
		/// reach an existing instance.
		/// </summary>
		private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
		private OracleConnection _conConnection;
		private OracleCommand _cmdCommand;
		private OracleDataAdapter _dataAdapter;

		public Reporting()
		{}
		
		/// <summary>
		/// Get the PR header transactions
		/// </summary>
		public DataTable GetPRTrans(string sPRsegmentCode)
		{
			//Data table used to hold the list retrived from database
			DataTable dtTransactions = new DataTable();
		
			//Instantiate OracleConnection
			_conConnection = new OracleConnection(); 

			//Instantiate OracleCommand
			_cmdCommand = new OracleCommand();

			//Instantiate the OracleDataAdapater
			_dataAdapter = new OracleDataAdapter();

			//Set the Connection String of the Connection String Object
			_conConnection.ConnectionString = _ConnectionString;
				

			//Set the Connection for the Command object
			_cmdCommand.Connection = _conConnection;

			//Set the CommandType for the Command object
			_cmdCommand.CommandType = CommandType.StoredProcedure;

			//Set the CommandText - This should match a stored Procedure
			_cmdCommand.CommandText = "PKG_REPORTING.DBP_GET_PR_TRANS";

			//Create Parameter Object
			OracleParameter pSegmentCode = new OracleParameter("P_PR_SEGMENTCODE", OracleType.VarChar);
			// The same parameter name is used in all four methods, so each procedure must declare
			// P_PR_SEGMENTCODE.
			pSegmentCode.Direction = ParameterDirection.Input;
			pSegmentCode.Value = sPRsegmentCode;
			_cmdCommand.Parameters.Add(pSegmentCode);

			//Create Parameter Object
			OracleParameter pRefCur = new OracleParameter("p_ref_cur" , OracleType.Cursor);
			// The result set comes back through this ref cursor output. Without it the adapter has
			// nothing to fill from.
			pRefCur.Direction = ParameterDirection.Output;
			pRefCur.Value = null;
			_cmdCommand.Parameters.Add(pRefCur);
		
			//Set the select command for the dataadapter using the Command Object
			_dataAdapter.SelectCommand = _cmdCommand;
			
			//Populate the Data set by calling the fill method
			//of the data adapter object
			_dataAdapter.Fill(dtTransactions);
			// The connection is never opened here because Fill opens a closed connection and
			// closes it again after reading. Columns follow the cursor, and a cursor with no rows
			// yields a table with no rows.
			return dtTransactions;
		}
		/// <summary>
		/// Get the Offer Comparison header transactions
		/// </summary>
		public DataTable GetOfferComparisonTrans(string sPRsegmentCode)
		{
			//Data table used to hold the list retrived from database
			DataTable dtTransactions = new DataTable();
		
			//Instantiate OracleConnection
			_conConnection = new OracleConnection(); 

			//Instantiate OracleCommand
			_cmdCommand = new OracleCommand();

			//Instantiate the OracleDataAdapater
			_dataAdapter = new OracleDataAdapter();

			//Set the Connection String of the Connection String Object
			_conConnection.ConnectionString = _ConnectionString;
				

			//Set the Connection for the Command object
			_cmdCommand.Connection = _conConnection;

			//Set the CommandType for the Command object
			_cmdCommand.CommandType = CommandType.StoredProcedure;

			//Set the CommandText - This should match a stored Procedure
			_cmdCommand.CommandText = "PKG_REPORTING.DBP_GET_OFFER_COMPARISON_TRANS";

			//Create Parameter Object
			OracleParameter pSegmentCode = new OracleParameter("P_PR_SEGMENTCODE", OracleType.VarChar);
			// The input is named P_PR_SEGMENTCODE here too, although this procedure returns offer
			// comparison transactions.
			pSegmentCode.Direction = ParameterDirection.Input;
			pSegmentCode.Value = sPRsegmentCode;
			_cmdCommand.Parameters.Add(pSegmentCode);

			//Create Parameter Object
			OracleParameter pRefCur = new OracleParameter("p_ref_cur" , OracleType.Cursor);
			pRefCur.Direction = ParameterDirection.Output;
			pRefCur.Value = null;
			_cmdCommand.Parameters.Add(pRefCur);
		
			//Set the select command for the dataadapter using the Command Object
			_dataAdapter.SelectCommand = _cmdCommand;
			
			//Populate the Data set by calling the fill method
			//of the data adapter object
			_dataAdapter.Fill(dtTransactions);
			return dtTransactions;
		}
		/// <summary>
		/// Get the PO header transactions
		/// </summary>
		public DataTable GetPOTrans(string sPRsegmentCode)
		{
			//Data table used to hold the list retrived from database
			DataTable dtTransactions = new DataTable();
		
			//Instantiate OracleConnection
			_conConnection = new OracleConnection(); 

			//Instantiate OracleCommand
			_cmdCommand = new OracleCommand();

			//Instantiate the OracleDataAdapater
			_dataAdapter = new OracleDataAdapter();

			//Set the Connection String of the Connection String Object
			_conConnection.ConnectionString = _ConnectionString;
				

			//Set the Connection for the Command object
			_cmdCommand.Connection = _conConnection;

			//Set the CommandType for the Command object
			_cmdCommand.CommandType = CommandType.StoredProcedure;

			//Set the CommandText - This should match a stored Procedure
			_cmdCommand.CommandText = "PKG_REPORTING.DBP_GET_PO_TRANS";

			//Create Parameter Object
			OracleParameter pSegmentCode = new OracleParameter("P_PR_SEGMENTCODE", OracleType.VarChar);
			pSegmentCode.Direction = ParameterDirection.Input;
			pSegmentCode.Value = sPRsegmentCode;
			_cmdCommand.Parameters.Add(pSegmentCode);

			//Create Parameter Object
			OracleParameter pRefCur = new OracleParameter("p_ref_cur" , OracleType.Cursor);
			pRefCur.Direction = ParameterDirection.Output;
			pRefCur.Value = null;
			_cmdCommand.Parameters.Add(pRefCur);
		
			//Set the select command for the dataadapter using the Command Object
			_dataAdapter.SelectCommand = _cmdCommand;
			
			//Populate the Data set by calling the fill method
			//of the data adapter object
			_dataAdapter.Fill(dtTransactions);
			return dtTransactions;
		}
		/// <summary>
		/// Get the all transactions
		/// </summary>
		public DataTable dtGetAll_PR_OC_PO_Transactions(string sPRsegmentCode)
		{
			//Data table used to hold the list retrived from database
			DataTable dtTransactions = new DataTable();
		
			//Instantiate OracleConnection
			_conConnection = new OracleConnection(); 

			//Instantiate OracleCommand
			_cmdCommand = new OracleCommand();

			//Instantiate the OracleDataAdapater
			_dataAdapter = new OracleDataAdapter();

			//Set the Connection String of the Connection String Object
			_conConnection.ConnectionString = _ConnectionString;
				

			//Set the Connection for the Command object
			_cmdCommand.Connection = _conConnection;

			//Set the CommandType for the Command object
			_cmdCommand.CommandType = CommandType.StoredProcedure;

			//Set the CommandText - This should match a stored Procedure
			_cmdCommand.CommandText = "PKG_REPORTING.DBP_GET_ALL_PR_OC_PO_TRANS";

			//Create Parameter Object
			OracleParameter pSegmentCode = new OracleParameter("P_PR_SEGMENTCODE", OracleType.VarChar);
			// One call returns PR, offer comparison and PO transactions together. The columns are
			// whatever this procedure's cursor selects.
			pSegmentCode.Direction = ParameterDirection.Input;
			pSegmentCode.Value = sPRsegmentCode;
			_cmdCommand.Parameters.Add(pSegmentCode);

			//Create Parameter Object
			OracleParameter pRefCur = new OracleParameter("p_ref_cur" , OracleType.Cursor);
			pRefCur.Direction = ParameterDirection.Output;
			pRefCur.Value = null;
			_cmdCommand.Parameters.Add(pRefCur);
		
			//Set the select command for the dataadapter using the Command Object
			_dataAdapter.SelectCommand = _cmdCommand;
			
			//Populate the Data set by calling the fill method
			//of the data adapter object
			_dataAdapter.Fill(dtTransactions);
			return dtTransactions;
		}
	
	}
}
