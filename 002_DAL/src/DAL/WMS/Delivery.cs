/// ////////////////////////////////
/// PKG_WMS Package 
/// -- Delivery Table
/// -- Delivery Sequence
/// ////////////////////////////////

#region Libraries
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;
#endregion

namespace DAL.WMS
{
	/// <summary>
    /// ///////////////////////////////////////////////////////
    /// PACKAGE NAME         : PKG_WMS
    /// TABLE NAME           : WAM_DELIVERY
    /// SEQUENCE NAME        : SEQ_WAM_DELIVERY
    /// DESCRIPTION          : WAM_DELIVERY
    /// CREATED DATE         : 09/07/2010 11:18:36
    /// ///////////////////////////////////////////////////////
	/// </summary>
	public class Delivery
	{
        #region Variables
        //the connection string
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// Connection, command and adapter are fields, but every method builds fresh instances at
        /// its start and overwrites them. No state passes from one call to the next, and after a
        /// call the fields hold only that call's objects.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Only the methods that return a DataTable assign this adapter. The insert, update and
        /// delete methods leave it holding whatever the last read stored here.
        /// </summary>
        private OracleDataAdapter _dataAdapter;
        #endregion

        #region Method vWAMDeliveryInsert
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for insert : WAM_DELIVERY_INSERT 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDeliveryInsert ( Int32 nOrderID
										, String sRecipient
										, Int32 nWHSID
										, Int32 nStatus )
		{
			// A new connection and command on each call keep every procedure call independent. The
			// connection string comes from the field, which is read from DatabaseConfig once, when
			// the instance is created.
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			// StoredProcedure makes CommandText the name of a procedure rather than SQL text, so
			// the parameters below are bound to that procedure's arguments.
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The name, including the PKG_WMS package prefix, must match a procedure in the
            // database. A misspelt name is only reported when ExecuteNonQuery runs.
            _cmdCommand.CommandText = "PKG_WMS.WAM_DELIVERY_INSERT";
            // Parameter names must equal the procedure's argument names. The Int32 arguments go as
            // Oracle NUMBER and cannot be null here, so order, warehouse and status are always
            // sent; for example, nOrderID 42 arrives as NUMBER 42.
            OracleParameter oc_P_ORDERID = new OracleParameter ( "P_ORDERID", OracleType.Number );
            oc_P_ORDERID.Direction = ParameterDirection.Input;
            oc_P_ORDERID.Value = nOrderID;
            _cmdCommand.Parameters.Add(oc_P_ORDERID);
            OracleParameter oc_P_RECIPIENT = new OracleParameter ( "P_RECIPIENT", OracleType.VarChar );
            oc_P_RECIPIENT.Direction = ParameterDirection.Input;
            oc_P_RECIPIENT.Value = sRecipient;
            _cmdCommand.Parameters.Add(oc_P_RECIPIENT);
            OracleParameter oc_P_WHSID = new OracleParameter ( "P_WHSID", OracleType.Number );
            oc_P_WHSID.Direction = ParameterDirection.Input;
            oc_P_WHSID.Value = nWHSID;
            _cmdCommand.Parameters.Add(oc_P_WHSID);
            OracleParameter oc_P_STATUS = new OracleParameter ( "P_STATUS", OracleType.Number );
            oc_P_STATUS.Direction = ParameterDirection.Input;
            oc_P_STATUS.Value = nStatus;
            _cmdCommand.Parameters.Add(oc_P_STATUS);

            // Open sits outside the try so that a failed open skips the finally: there is no open
            // connection to close, and the exception from Open reaches the caller as it is.
            _conConnection.Open ();
			// The finally closes the connection whether the procedure succeeds or throws, so a
			// database error still reaches the caller without leaving the connection open. The row
			// count from ExecuteNonQuery is discarded and nothing is returned.
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method vWAMDeliveryUpdate
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for update : WAM_DELIVERY_UPDATE 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDeliveryUpdate ( Int32 nID
										, Int32 nOrderID
										, String sRecipient
										, Int32 nWHSID
										, Int32 nStatus )
		{
			// Same call pattern as the insert, with the row key P_ID sent first. None of the
			// arguments is nullable, so all four column values are always sent along with the key.
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_DELIVERY_UPDATE";
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);
            OracleParameter oc_P_ORDERID = new OracleParameter ( "P_ORDERID", OracleType.Number );
            oc_P_ORDERID.Direction = ParameterDirection.Input;
            oc_P_ORDERID.Value = nOrderID;
            _cmdCommand.Parameters.Add(oc_P_ORDERID);
            OracleParameter oc_P_RECIPIENT = new OracleParameter ( "P_RECIPIENT", OracleType.VarChar );
            oc_P_RECIPIENT.Direction = ParameterDirection.Input;
            oc_P_RECIPIENT.Value = sRecipient;
            _cmdCommand.Parameters.Add(oc_P_RECIPIENT);
            OracleParameter oc_P_WHSID = new OracleParameter ( "P_WHSID", OracleType.Number );
            oc_P_WHSID.Direction = ParameterDirection.Input;
            oc_P_WHSID.Value = nWHSID;
            _cmdCommand.Parameters.Add(oc_P_WHSID);
            OracleParameter oc_P_STATUS = new OracleParameter ( "P_STATUS", OracleType.Number );
            oc_P_STATUS.Direction = ParameterDirection.Input;
            oc_P_STATUS.Value = nStatus;
            _cmdCommand.Parameters.Add(oc_P_STATUS);

            // As in the insert, the connection is opened only after every parameter is attached,
            // keeping it open just for the duration of the call.
            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method vWAMDeliveryDelete
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for delete : WAM_DELIVERY_DELETE 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public void vWAMDeliveryDelete ( Int32 nID )
		{
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Only the key is sent. The ExecuteNonQuery result is discarded, so a key that matches
            // no row gives no error here unless the procedure itself raises one.
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DELIVERY_DELETE"; 
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);

            _conConnection.Open ();
			try { _cmdCommand.ExecuteNonQuery(); }
			finally { _conConnection.Close (); }
		}
		#endregion

        #region Method dtWAMDeliveryGet
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for getting 1 record : WAM_DELIVERY_GET 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDeliveryGet ( Int32 nID )
		{
			#region Variables	
			// The table starts empty and Fill adds the columns and rows the procedure's cursor
			// yields, so an unknown nID returns a table with no rows rather than null.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DELIVERY_GET"; 
			#endregion

            #region oc_P_ID
            OracleParameter oc_P_ID = new OracleParameter ( "P_ID", OracleType.Number );
            oc_P_ID.Direction = ParameterDirection.Input;
            oc_P_ID.Value = nID;
            _cmdCommand.Parameters.Add(oc_P_ID);
            #endregion
            #region oc_P_REF_CUR
            // The procedure hands its rows back through this REF CURSOR output parameter. The
            // adapter reads that cursor to fill the table; the null initial value carries no
            // input.
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			// There is no explicit Open here: Fill opens the closed connection itself and closes
			// it again when done, so the read methods need no try/finally of their own.
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method dtWAMDeliveryGetAll
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for getting all records : WAM_DELIVERY_GET_ALL 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDeliveryGetAll ()
		{
			#region Variables	
			// Like the single-record read but with no input arguments. The only parameter is the
			// output cursor, and every row the procedure returns is loaded into memory at once.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DELIVERY_GET_ALL"; 
			#endregion

            #region oc_P_REF_CUR
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

        #region Method dtWAMDeliverySearch
        /// <summary>
        /// ///////////////////////////////////////////////////////
        /// Procedure for searching records on some important fields : WAM_DELIVERY_SEARCH 
        /// ///////////////////////////////////////////////////////
        /// </summary>
		public DataTable dtWAMDeliverySearch ( Nullable<Int32> nOrderID
										, String sRecipient
										, Nullable<Int32> nWHSID
										, Nullable<Int32> nStatus )
		{
			#region Variables	
			// Every filter is optional: the nullable numbers and the string may each be passed as
			// null.
			DataTable dtbResult = new DataTable();
			_conConnection = new OracleConnection();
			_cmdCommand = new OracleCommand();
			_dataAdapter = new OracleDataAdapter();

			_conConnection.ConnectionString = _ConnectionString;
			_cmdCommand.Connection = _conConnection;
			_cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_DELIVERY_SEARCH"; 
			#endregion

            #region oc_P_ORDERID
            OracleParameter oc_P_ORDERID = new OracleParameter ( "P_ORDERID", OracleType.Number );
            oc_P_ORDERID.Direction = ParameterDirection.Input;
            // A null filter becomes DBNull.Value so the procedure receives SQL NULL, while a set
            // value is boxed as object so both branches of the conditional share a type. For
            // example, nOrderID 7 is sent as 7 and a null nOrderID as NULL; how NULL affects the
            // search is decided inside the procedure.
            oc_P_ORDERID.Value = nOrderID == null ? DBNull.Value : (object)nOrderID;
            _cmdCommand.Parameters.Add(oc_P_ORDERID);
            #endregion
            #region oc_P_RECIPIENT
            OracleParameter oc_P_RECIPIENT = new OracleParameter ( "P_RECIPIENT", OracleType.VarChar );
            oc_P_RECIPIENT.Direction = ParameterDirection.Input;
            // A null recipient is sent as NULL, but an empty string is passed through as given, so
            // the two reach the procedure differently.
            oc_P_RECIPIENT.Value = sRecipient == null ? DBNull.Value : (object)sRecipient;
            _cmdCommand.Parameters.Add(oc_P_RECIPIENT);
            #endregion
            #region oc_P_WHSID
            OracleParameter oc_P_WHSID = new OracleParameter ( "P_WHSID", OracleType.Number );
            oc_P_WHSID.Direction = ParameterDirection.Input;
            oc_P_WHSID.Value = nWHSID == null ? DBNull.Value : (object)nWHSID;
            _cmdCommand.Parameters.Add(oc_P_WHSID);
            #endregion
            #region oc_P_STATUS
            OracleParameter oc_P_STATUS = new OracleParameter ( "P_STATUS", OracleType.Number );
            oc_P_STATUS.Direction = ParameterDirection.Input;
            oc_P_STATUS.Value = nStatus == null ? DBNull.Value : (object)nStatus;
            _cmdCommand.Parameters.Add(oc_P_STATUS);
            #endregion
            #region oc_P_REF_CUR
            // The rows come back only through this cursor, which Fill reads after the procedure
            // runs.
            OracleParameter oc_P_REF_CUR = new OracleParameter ( "P_REF_CUR", OracleType.Cursor );
            oc_P_REF_CUR.Direction = ParameterDirection.Output;
            oc_P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(oc_P_REF_CUR);
            #endregion

            _dataAdapter.SelectCommand = _cmdCommand;
			// Fill opens and closes the connection here as well. The returned table holds whatever
			// rows the cursor yields, possibly none.
			_dataAdapter.Fill (dtbResult);
			return dtbResult;
		}
		#endregion

	}
}
