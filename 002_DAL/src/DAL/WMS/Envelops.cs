/*
 * Runs the Oracle stored procedures in package PKG_WMS that store, read, search and delete
 * envelope records, the per-paper-type capacity rows tied to an envelope, and two count checks on
 * envelope number and batch. Every public method follows the same pattern: it builds a new
 * connection and command from the stored connection string, sets the command to call one named
 * procedure, and adds parameters whose names must match that procedure's. Write methods open the
 * connection, run ExecuteNonQuery and close it. Read methods add an output REF CURSOR parameter
 * and let an OracleDataAdapter fill a new DataTable from it. The two check methods read an integer
 * back from an output parameter. No method depends on another having run first.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace DAL.WMS
{
    public class Envelops
    {
        /// <summary>
        /// Shared by all methods but replaced with a new object at the start of each call, so after
        /// a call it refers to that call's connection.
        /// </summary>
        private OracleConnection _conConnection;
        /// <summary>
        /// Replaced by every method. Parameters are added to a new command each time, so no
        /// parameter carries over from an earlier call.
        /// </summary>
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Set only by the read and check methods. Between calls it keeps the adapter from the most
        /// recent one of those.
        /// </summary>
        private OracleDataAdapter _dataAdapter;
        /// <summary>
        /// Read once, when the instance is constructed. Every call on this instance uses that
        /// string, even if the configured value changes later.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        public Envelops()
        {
        }

        /// <summary>
        /// Sends six input values to the insert procedure and returns nothing. The row count from
        /// ExecuteNonQuery is discarded, so the caller cannot tell from the return value whether a
        /// row was written.
        /// </summary>
        public void vEnvelopsInsert(
          string sCode,
          int nEnvelopType,
          string sBatchNO,
          DateTime dtCreationDate,
          string sCreatedBy,
          int nQuntity)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // The procedure is named with a package prefix. CommandType.StoredProcedure makes the
            // provider call it by that name rather than treat the text as SQL.
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_INSERT";

            // Each parameter is created with the name and Oracle type that the procedure expects,
            // marked as input, given the caller's value, and then added.
            OracleParameter oparam1 = new OracleParameter("P_CODE", OracleType.VarChar);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = sCode;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_ENVELOP_TYPE_ID", OracleType.Number);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = nEnvelopType;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam3.Direction = ParameterDirection.Input;
            oparam3.Value = sBatchNO;
            _cmdCommand.Parameters.Add(oparam3);

            OracleParameter oparam4 = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            oparam4.Direction = ParameterDirection.Input;
            oparam4.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(oparam4);

            OracleParameter oparam5 = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            oparam5.Direction = ParameterDirection.Input;
            oparam5.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(oparam5);

            // The parameter name is passed exactly as written here. It must match the name
            // declared by the procedure.
            OracleParameter oparam6 = new OracleParameter("P_Quntity", OracleType.Number);
            oparam6.Direction = ParameterDirection.Input;
            oparam6.Value = nQuntity;
            _cmdCommand.Parameters.Add(oparam6);

            // The connection is opened just before the call and closed right after it, so it is
            // held only for the length of the procedure call.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Binds four values, P_ID, P_CODE, P_BOX_TYPE_ID and P_BATCH_NO, before calling the update
        /// procedure. The envelope type argument is the value sent under P_BOX_TYPE_ID.
        /// </summary>
        public void vEnvelopsUpdate(
          int nID,
          string sCode,
          int nEnvelopType,
          string sBatchNO,
          DateTime dtCreationDate,
          string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_UPDATE";

            // P_ID identifies the row to update and is sent as an Oracle number.
            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_CODE", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sCode;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            oparam3.Direction = ParameterDirection.Input;
            oparam3.Value = nEnvelopType;
            _cmdCommand.Parameters.Add(oparam3);

            OracleParameter oparam4 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam4.Direction = ParameterDirection.Input;
            oparam4.Value = sBatchNO;
            _cmdCommand.Parameters.Add(oparam4);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns the rows from the procedure's cursor for the given id and batch number. If the
        /// cursor has no rows, the DataTable is empty but not null.
        /// </summary>
        public DataTable dtEnvelopsGet(int nID, string sBatchNo)
        {
            // A new table is made for each call, so the result never holds rows from an earlier
            // read.
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_GET";

            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatchNo;
            _cmdCommand.Parameters.Add(oparam2);

            // An output cursor parameter. The procedure opens it and the adapter reads the result
            // rows through it. The null value is only a placeholder until the procedure sets it.
            OracleParameter oparam3 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam3.Direction = ParameterDirection.Output;
            oparam3.Value = null;
            _cmdCommand.Parameters.Add(oparam3);

            // The connection is never opened here. DataAdapter.Fill opens a closed connection
            // itself, reads the result and closes it again.
            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill builds the table's columns from the cursor's result schema and then adds one
            // row per cursor row.
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Same read pattern as above, but with no input parameters. The cursor is the only
        /// parameter.
        /// </summary>
        public DataTable dtEnvelopsGetAll()
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_GET_ALL";

            OracleParameter oparam1 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam1.Direction = ParameterDirection.Output;
            oparam1.Value = null;
            _cmdCommand.Parameters.Add(oparam1);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Builds a search call with four optional filters. How each filter's absence reaches the
        /// procedure depends on its type, as described below.
        /// </summary>
        public DataTable dtEnvelopsSearch(
          string sCode,
          int? nEnvelopType,
          int? nWH_ID,
          string sBoxNo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_SEARCH";

            OracleParameter oparam1 = new OracleParameter("P_CODE", OracleType.VarChar);
            oparam1.Direction = ParameterDirection.Input;
            // The code string is passed as given. A null here is not converted to DBNull.Value.
            oparam1.Value = sCode;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_ENVELOP_TYPE_ID", OracleType.Number);
            oparam2.Direction = ParameterDirection.Input;
            // The value -1 selects DBNull.Value, which sends a database NULL. For example, -1
            // gives DBNull.Value and 5 gives a boxed 5. A null argument makes GetValueOrDefault
            // return 0, so the test is false and a null reference is assigned rather than
            // DBNull.Value.
            oparam2.Value = nEnvelopType.GetValueOrDefault() == -1 && nEnvelopType.HasValue ? DBNull.Value : (object)nEnvelopType;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_WH_ID", OracleType.Number);
            oparam3.Direction = ParameterDirection.Input;
            // Unlike the envelope type, a missing warehouse id is mapped explicitly: null sends
            // DBNull.Value, and any present value, including -1, is sent as a number.
            if (nWH_ID.HasValue)
                oparam3.Value = nWH_ID.Value;
            else
                oparam3.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(oparam3);

            OracleParameter oparam4 = new OracleParameter("P_BOX_CODE", OracleType.VarChar);
            oparam4.Direction = ParameterDirection.Input;
            // The box number is passed under the name P_BOX_CODE, unchanged, with no null mapping.
            oparam4.Value = sBoxNo;
            _cmdCommand.Parameters.Add(oparam4);

            OracleParameter oparam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam5.Direction = ParameterDirection.Output;
            oparam5.Value = null;
            _cmdCommand.Parameters.Add(oparam5);

            // The same adapter Fill as in the other reads. The adapter manages the connection, and
            // the rows come back through the output cursor parameter.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Both the id and the batch number are sent to the delete procedure. Which rows are
        /// removed depends on how the procedure uses the two values.
        /// </summary>
        public void vEnvelopsDelete(int nID, string sBatchNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOPS_DELETE";

            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatchNo;
            _cmdCommand.Parameters.Add(oparam2);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Adds a capacity row linking an envelope id and batch to a paper type and the number of
        /// papers allowed, plus audit date and user.
        /// </summary>
        public void vEnvelopsCapacityInsert(
          int nEnvelopID,
          string sBatchNo,
          int nPaperTypeID,
          int nPapersAllowed,
          DateTime dtCreationDate,
          string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_CAPACITY_INSERT";

            OracleParameter oparam1 = new OracleParameter("P_ENVELOP_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nEnvelopID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatchNo;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_PAPER_TYPE_ID", OracleType.Number);
            oparam3.Direction = ParameterDirection.Input;
            oparam3.Value = nPaperTypeID;
            _cmdCommand.Parameters.Add(oparam3);

            // The number of papers allowed is sent as an Oracle number, in the same int range as
            // the argument.
            OracleParameter oparam4 = new OracleParameter("P_PAPERS_ALLOWED", OracleType.Number);
            oparam4.Direction = ParameterDirection.Input;
            oparam4.Value = nPapersAllowed;
            _cmdCommand.Parameters.Add(oparam4);

            OracleParameter oparam5 = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            oparam5.Direction = ParameterDirection.Input;
            oparam5.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(oparam5);

            OracleParameter oparam6 = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            oparam6.Direction = ParameterDirection.Input;
            oparam6.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(oparam6);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Sends four values, P_ID, P_ENVELOP_ID, P_PAPER_TYPE_ID and P_PAPERS_ALLOWED, to the
        /// capacity update procedure.
        /// </summary>
        public void vEnvelopsCapacityUpdate(
          int nID,
          int nEnvelopID,
          int nPaperTypeID,
          int nPapersAllowed,
          DateTime dtCreationDate,
          string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_CAPACITY_UPDATE";

            // P_ID is the capacity row's own id, separate from P_ENVELOP_ID below.
            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_ENVELOP_ID", OracleType.Number);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = nEnvelopID;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_PAPER_TYPE_ID", OracleType.Number);
            oparam3.Direction = ParameterDirection.Input;
            oparam3.Value = nPaperTypeID;
            _cmdCommand.Parameters.Add(oparam3);

            OracleParameter oparam4 = new OracleParameter("P_PAPERS_ALLOWED", OracleType.Number);
            oparam4.Direction = ParameterDirection.Input;
            oparam4.Value = nPapersAllowed;
            _cmdCommand.Parameters.Add(oparam4);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Reads capacity rows by the capacity id, returned through the cursor into a new table.
        /// </summary>
        public DataTable dtEnvelopsCapacityGet(int nID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_CAPACITY_GET";

            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam2.Direction = ParameterDirection.Output;
            oparam2.Value = null;
            _cmdCommand.Parameters.Add(oparam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Reads capacity rows for one envelope id and batch. The procedure name is abbreviated and
        /// must be used exactly as written.
        /// </summary>
        public DataTable dtEnvelopsCapacityGetByEnvelopID(int nID, string sBatch_NO)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVLP_CPCTY_BY_ENVLPID";

            // The id is sent under P_ID here, whereas the single-argument lookup below uses
            // P_ENVELOP_ID.
            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatch_NO;
            _cmdCommand.Parameters.Add(oparam2);

            OracleParameter oparam3 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam3.Direction = ParameterDirection.Output;
            oparam3.Value = null;
            _cmdCommand.Parameters.Add(oparam3);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Deletes capacity data matched by id and batch number. It opens and closes its own
        /// connection like the other write methods.
        /// </summary>
        public void vEnvelopsCapacityDelete(int nID, string sBatch_NO)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_CAPACITY_DELETE";

            OracleParameter oparam1 = new OracleParameter("P_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatch_NO;
            _cmdCommand.Parameters.Add(oparam2);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Looks up capacity rows by envelope id alone, with no batch number.
        /// </summary>
        public DataTable dtEnvelopsGetCapcityByEnvID(int nEnvID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_CAPCITY_BYID";

            OracleParameter oparam1 = new OracleParameter("P_ENVELOP_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nEnvID;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam2.Direction = ParameterDirection.Output;
            oparam2.Value = null;
            _cmdCommand.Parameters.Add(oparam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Returns the rows the procedure reports for a batch number. The parameter name is written
        /// in mixed case.
        /// </summary>
        public DataTable dtGetAllRelatedWHWithBatch(string sBatchNo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_GET_RELATED_WH_BY_ENV_BATCH";

            // The name is given as p_BATCH_NO, unlike P_BATCH_NO elsewhere, and is passed exactly
            // as written.
            OracleParameter oparam1 = new OracleParameter("p_BATCH_NO", OracleType.VarChar);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = sBatchNo;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oparam2.Direction = ParameterDirection.Output;
            oparam2.Value = null;
            _cmdCommand.Parameters.Add(oparam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Returns the integer that the procedure writes to its P_COUNT output for the given
        /// envelope number.
        /// </summary>
        public int nCheckOnEnvelopNo(string sEnvelopNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_Envelop_NO";

            // The output parameter is added before the input one. Its starting value of 0 is
            // replaced by whatever the procedure writes.
            OracleParameter oparam1 = new OracleParameter("P_COUNT", OracleType.Number);
            oparam1.Direction = ParameterDirection.Output;
            oparam1.Value = 0;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_Envelop_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sEnvelopNo;
            _cmdCommand.Parameters.Add(oparam2);

            _conConnection.Open();
            // ExecuteScalar's return value is ignored. The result comes only from the output
            // parameter, which is filled once the call completes.
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();
            // The output value is read after the connection is closed, which works because it was
            // already copied into the parameter during execution. Convert.ToInt32 turns the
            // provider's numeric value into an int.
            return Convert.ToInt32(oparam1.Value);
        }

        /// <summary>
        /// Same pattern as the envelope-number check, but it passes a batch number and returns the
        /// P_COUNT value for that batch.
        /// </summary>
        public int nCheckOnEnvelopBatch(string sBatchNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_Envelop_BATCH";

            // P_COUNT is declared as an output number. The procedure sets it and the method reads
            // it back once the call has run.
            OracleParameter oparam1 = new OracleParameter("P_COUNT", OracleType.Number);
            oparam1.Direction = ParameterDirection.Output;
            oparam1.Value = 0;
            _cmdCommand.Parameters.Add(oparam1);

            OracleParameter oparam2 = new OracleParameter("P_BATCH_NO", OracleType.VarChar);
            oparam2.Direction = ParameterDirection.Input;
            oparam2.Value = sBatchNo;
            _cmdCommand.Parameters.Add(oparam2);

            _conConnection.Open();
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();
            // The count that is returned is read from the output parameter, not from
            // ExecuteScalar's result.
            return Convert.ToInt32(oparam1.Value);
        }
    }
}
