/*
 * Calls procedures of the PKG_WMS Oracle package for boxes and box capacities, with one public
 * method per procedure. Each method builds its own connection and command from the configured
 * workflow connection string, adds its input parameters, and then either executes the command or
 * reads a result set. The write and count methods open the connection themselves and execute the
 * command. The DataTable methods hand the command to an OracleDataAdapter, whose Fill reads the
 * P_REF_CUR cursor output into a new table. The connection, command and adapter fields are
 * overwritten at the start of each call, so only the connection string carries over between calls.
 */
using System;
using System.Data.OracleClient;
using System.Data;

namespace DAL.WMS
{
    /// <summary>
    /// Each public method passes its C# arguments to one PKG_WMS procedure as input parameters. The
    /// only value mapping done here is the null handling in dtBoxesSearch and the integer
    /// conversion of P_COUNT in the two check methods.
    /// </summary>
    public class Boxes
    {

        /// <summary>
        /// The field initializer runs once per instance, at construction. A later change to the
        /// configured value therefore reaches only instances created afterwards.
        /// </summary>
        private string _ConnectionString = MIBERA.Workflow.Configuration.DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Every method assigns a fresh connection here, so the field only ever holds the
        /// connection of the most recent call.
        /// </summary>
        private OracleConnection _conConnection;

        /// <summary>
        /// Every method replaces the command, so parameters added by one call never pile up in the
        /// parameter collection of the next call.
        /// </summary>
        private OracleCommand _cmdCommand;

        /// <summary>
        /// It is set as the runner of SelectCommand only in the methods that return a DataTable.
        /// </summary>
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Inserts one box by passing all six values to DP_WAM_BOXES_INSERT. The method returns
        /// nothing, so the new row's ID is not available from this call.
        /// </summary>
        public void vBoxesInsert(string sCode, int nBoxType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy, int nQuntity)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // With CommandType.StoredProcedure, the provider treats this text as a
            // package.procedure name to call, not as SQL to run.
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_INSERT";

            OracleParameter p_Code = new OracleParameter("P_CODE", OracleType.VarChar);
            p_Code.Direction = ParameterDirection.Input;
            p_Code.Value = sCode;
            _cmdCommand.Parameters.Add(p_Code);

            OracleParameter p_BoxTypeID = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            p_BoxTypeID.Direction = ParameterDirection.Input;
            p_BoxTypeID.Value = nBoxType;
            _cmdCommand.Parameters.Add(p_BoxTypeID);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNO;
            _cmdCommand.Parameters.Add(p_BatchNO);

            OracleParameter p_CreationDate = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            p_CreationDate.Direction = ParameterDirection.Input;
            p_CreationDate.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(p_CreationDate);

            OracleParameter p_CreatedBy = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            p_CreatedBy.Direction = ParameterDirection.Input;
            p_CreatedBy.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(p_CreatedBy);

            OracleParameter p_Quntity = new OracleParameter("P_Quntity", OracleType.Number);
            p_Quntity.Direction = ParameterDirection.Input;
            p_Quntity.Value = nQuntity;
            _cmdCommand.Parameters.Add(p_Quntity);

            // Open is called before the try so that a failed Open never reaches the finally block.
            // Once the connection is open, the finally closes it even when the procedure raises an
            // error, and that error still propagates to the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Sends only the ID, code, box type and batch number to DP_WAM_BOXES_UPDATE. Creation
        /// date, creator and quantity are not part of this call.
        /// </summary>
        public void vBoxesUpdate(int nID, string sCode, int nBoxType, string sBatchNO)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_UPDATE";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_Code = new OracleParameter("P_CODE", OracleType.VarChar);
            p_Code.Direction = ParameterDirection.Input;
            p_Code.Value = sCode;
            _cmdCommand.Parameters.Add(p_Code);

            OracleParameter p_BoxTypeID = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            p_BoxTypeID.Direction = ParameterDirection.Input;
            p_BoxTypeID.Value = nBoxType;
            _cmdCommand.Parameters.Add(p_BoxTypeID);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNO;
            _cmdCommand.Parameters.Add(p_BatchNO);

            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Works the same way as dtBoxesGetAll but calls DP_WAM_BOXES_GETALL rather than
        /// DP_WAM_BOXES_GET_ALL.
        /// </summary>
        public DataTable dtBoxesDragGetAll()
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_GETALL";
            // The procedure fills this ref cursor output, and the adapter reads its rows as the
            // result set. The null Value set before execution has no part in the query.
            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            // No explicit Open is needed here, because Fill opens the closed connection, reads the
            // cursor and closes the connection again. When the cursor has no rows, the method
            // returns the empty table created above, never null.
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Sends the ID and batch number unchanged to DP_WAM_BOXES_GET and returns whatever rows
        /// the cursor holds. When nothing matches, the result is an empty table.
        /// </summary>
        public DataTable dtBoxesGet(int nID,string sBatchNo)
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_GET";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNo;
            _cmdCommand.Parameters.Add(p_BatchNO);

            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Uses the same cursor-and-Fill pattern as dtBoxesDragGetAll, with no input parameters.
        /// </summary>
        public DataTable dtBoxesGetAll()
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_GET_ALL";
            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Returns the rows that DP_GET_RELATED_WH_BY_BATCH yields for one batch number, using the
        /// same cursor-and-Fill pattern as the other read methods.
        /// </summary>
        public DataTable dtGetAllRelatedWHWithBatch(string sBatchNo)
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_GET_RELATED_WH_BY_BATCH";

            OracleParameter p_BatchNo = new OracleParameter("p_BATCH_NO", OracleType.VarChar);
            p_BatchNo.Direction = ParameterDirection.Input;
            p_BatchNo.Value = sBatchNo;
            _cmdCommand.Parameters.Add(p_BatchNo);

            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Searches boxes by code, box type and warehouse ID. The two numeric filters use different
        /// markers for "send NULL": box type uses -1, and warehouse uses a null argument.
        /// </summary>
        public DataTable dtBoxesSearch(string sCode, Int32? nBoxTypeID, Int32? nWH_ID)
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_SEARCH";

            OracleParameter p_Code = new OracleParameter("P_CODE", OracleType.VarChar);
            p_Code.Direction = ParameterDirection.Input;
            p_Code.Value = sCode;
            _cmdCommand.Parameters.Add(p_Code);


            OracleParameter p_BoxTypeID = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            p_BoxTypeID.Direction = ParameterDirection.Input;
            // Only -1 is turned into DBNull.Value. For example, nBoxTypeID = 3 sends 3 and -1
            // sends NULL. A null nBoxTypeID compares unequal to -1, so it goes through the cast as
            // a null reference rather than as DBNull.Value.
            p_BoxTypeID.Value = nBoxTypeID == -1 ? DBNull.Value : (object)(nBoxTypeID);
            _cmdCommand.Parameters.Add(p_BoxTypeID);


            OracleParameter p_WHID = new OracleParameter("P_WH_ID", OracleType.Number);
            p_WHID.Direction = ParameterDirection.Input;           
            // Here null, not -1, is the marker. nWH_ID = 7 sends 7, null sends DBNull.Value, and
            // -1 is sent as the number -1.
            if (nWH_ID.HasValue)
            {
                p_WHID.Value = nWH_ID.Value;
            }
            else
            {
                p_WHID.Value = DBNull.Value;
            }
            _cmdCommand.Parameters.Add(p_WHID);

            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Deletes using the ID and batch number together. It has the same Open-then-try/finally
        /// shape as the insert, so a failing delete still closes the connection before the error
        /// reaches the caller.
        /// </summary>
        public void vBoxesDelete(int nID,string sBatchNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOXES_DELETE";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNo;
            _cmdCommand.Parameters.Add(p_BatchNO);

            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }
        


        //Box Capacity functions

        public void vBoxesCapacityInsert(int nBoxID,string sBatchNo,int nEnvelopTypeID, int nEnvelopsAllowed,
        DateTime dtCreationDate, string sCreatedBy)
        {
            // Adds a capacity row that links a box and batch number to an envelope type and the
            // number of envelopes allowed for it. The row is stamped with the given creation date
            // and creator.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOX_CAPACITY_INSERT";

            OracleParameter p_BoxID = new OracleParameter("P_BOX_ID", OracleType.Number);
            p_BoxID.Direction = ParameterDirection.Input;
            p_BoxID.Value = nBoxID;
            _cmdCommand.Parameters.Add(p_BoxID);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNo;
            _cmdCommand.Parameters.Add(p_BatchNO);

            OracleParameter p_EnvelopTypeID = new OracleParameter("P_ENVELOP_TYPE_ID", OracleType.Number);
            p_EnvelopTypeID.Direction = ParameterDirection.Input;
            p_EnvelopTypeID.Value = nEnvelopTypeID;
            _cmdCommand.Parameters.Add(p_EnvelopTypeID);

            OracleParameter p_EnvelopsAllowed = new OracleParameter("P_ENVELOPS_ALLOWED", OracleType.Number);
            p_EnvelopsAllowed.Direction = ParameterDirection.Input;
            p_EnvelopsAllowed.Value = nEnvelopsAllowed;
            _cmdCommand.Parameters.Add(p_EnvelopsAllowed);

            OracleParameter p_CreationDate = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            p_CreationDate.Direction = ParameterDirection.Input;
            p_CreationDate.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(p_CreationDate);

            OracleParameter p_CreatedBy = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            p_CreatedBy.Direction = ParameterDirection.Input;
            p_CreatedBy.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(p_CreatedBy);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Only four values are sent to DP_WAM_BOX_CAPACITY_UPDATE: the row ID, box ID, envelope
        /// type and allowed count. No batch number is part of this call.
        /// </summary>
        public void vBoxesCapacityUpdate(int nID, int nBoxID, int nEnvelopTypeID, int nEnvelopsAllowed,
            DateTime dtCreationDate, string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOX_CAPACITY_UPDATE";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_BoxID = new OracleParameter("P_BOX_ID", OracleType.Number);
            p_BoxID.Direction = ParameterDirection.Input;
            p_BoxID.Value = nBoxID;
            _cmdCommand.Parameters.Add(p_BoxID);

            OracleParameter p_EnvelopTypeID = new OracleParameter("P_ENVELOP_TYPE_ID", OracleType.Number);
            p_EnvelopTypeID.Direction = ParameterDirection.Input;
            p_EnvelopTypeID.Value = nEnvelopTypeID;
            _cmdCommand.Parameters.Add(p_EnvelopTypeID);

            OracleParameter p_EnvelopsAllowed = new OracleParameter("P_ENVELOPS_ALLOWED", OracleType.Number);
            p_EnvelopsAllowed.Direction = ParameterDirection.Input;
            p_EnvelopsAllowed.Value = nEnvelopsAllowed;
            _cmdCommand.Parameters.Add(p_EnvelopsAllowed);


            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Reads capacity rows for an ID and batch number into a new table, which is empty when the
        /// cursor has no rows.
        /// </summary>
        public DataTable dtBoxesCapacityGet(int nID,string sBatch_NO)
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOX_CAPACITY_GET";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_Batch_NO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_Batch_NO.Direction = ParameterDirection.Input;
            p_Batch_NO.Value = sBatch_NO;
            _cmdCommand.Parameters.Add(p_Batch_NO);


            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Removes capacity data for the given ID and batch number. Nothing is returned, so the
        /// caller cannot tell from this call whether any row was affected.
        /// </summary>
        public void vBoxesCapacityDelete(int nID,string sBatch_NO)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOX_CAPACITY_DELETE";

            OracleParameter p_ID = new OracleParameter("P_ID", OracleType.Number);
            p_ID.Direction = ParameterDirection.Input;
            p_ID.Value = nID;
            _cmdCommand.Parameters.Add(p_ID);

            OracleParameter p_Batch_NO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_Batch_NO.Direction = ParameterDirection.Input;
            p_Batch_NO.Value = sBatch_NO;
            _cmdCommand.Parameters.Add(p_Batch_NO);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Fills a table from DP_WAM_BOX_CAPCITY_BYID for one box ID. The procedure name is sent
        /// exactly as written, so it has to match the package entry character for character.
        /// </summary>
        public DataTable dtBoxesGetByBoxID(int nBoxID)
        {
            DataTable dtResult = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_BOX_CAPCITY_BYID";

            OracleParameter p_BoxID = new OracleParameter("P_BOX_ID", OracleType.Number);
            p_BoxID.Direction = ParameterDirection.Input;
            p_BoxID.Value = nBoxID;
            _cmdCommand.Parameters.Add(p_BoxID);

            OracleParameter p_Result = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_Result.Direction = ParameterDirection.Output;
            p_Result.Value = null;
            _cmdCommand.Parameters.Add(p_Result);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtResult);
            return dtResult;
        }

        //Check On Box
        public int nCheckOnBoxNo(string sBoxNo)
        {
            // Returns the P_COUNT output of DP_WAM_CHECK_ON_BOXT_NO for one box number. The result
            // is read from the output parameter after execution, and the value returned by
            // ExecuteScalar is discarded.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_BOXT_NO";

            // P_COUNT is registered before P_BOX_NO. Its starting value of 0 is replaced by the
            // procedure's output when the command runs.
            OracleParameter p_Count = new OracleParameter("P_COUNT", OracleType.Number);
            p_Count.Direction = ParameterDirection.Output;
            p_Count.Value = 0;
            _cmdCommand.Parameters.Add(p_Count);

            OracleParameter p_BoxNo = new OracleParameter("P_BOX_NO", OracleType.VarChar);
            p_BoxNo.Direction = ParameterDirection.Input;
            p_BoxNo.Value = sBoxNo;
            _cmdCommand.Parameters.Add(p_BoxNo);

            _conConnection.Open();
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            // The parameter keeps its output value after the connection is closed, so it can be
            // converted here. If the procedure leaves P_COUNT null, Convert.ToInt32 throws on
            // DBNull.Value instead of returning 0.
            return Convert.ToInt32(p_Count.Value);

        }

        /// <summary>
        /// Works like nCheckOnBoxNo but passes a batch number to DP_WAM_CHECK_ON_BOXT_BATCH and
        /// returns its P_COUNT output.
        /// </summary>
        public int nCheckOnBoxBatch(string sBatchNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_BOXT_BATCH";

            OracleParameter p_Count = new OracleParameter("P_COUNT", OracleType.Number);
            p_Count.Direction = ParameterDirection.Output;
            p_Count.Value = 0;
            _cmdCommand.Parameters.Add(p_Count);

            OracleParameter p_BatchNO = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            p_BatchNO.Direction = ParameterDirection.Input;
            p_BatchNO.Value = sBatchNo;
            _cmdCommand.Parameters.Add(p_BatchNO);

            _conConnection.Open();
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            // Convert.ToInt32 rounds a fractional number to the nearest integer, with ties going
            // to even, so 2.5 gives 2. It throws OverflowException for values above
            // Int32.MaxValue. A whole count such as 4 comes back unchanged.
            return Convert.ToInt32(p_Count.Value);

        }


    }
}
