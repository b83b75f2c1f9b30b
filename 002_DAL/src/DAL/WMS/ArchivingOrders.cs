/*
 * Wraps calls to Oracle stored procedures in the PKG_WMS package for archiving orders: their
 * header rows, the detail rows that link an order to documents, envelopes or boxes, the
 * transaction log, box placement on shelves, and an order-number count. Every method follows the
 * same path: it builds a fresh connection and command, attaches typed parameters, and then either
 * executes the command or hands it to a data adapter that fills a DataTable from the P_REF_CUR
 * output cursor. Optional inputs become DBNull.Value so the procedure receives NULL. The class
 * fields are shared scratch slots that each call overwrites, so no call depends on one made before
 * it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace DAL.WMS
{
    /// <summary>
    /// Each public method stands alone and needs no earlier call. Instances hold no per-order state
    /// beyond the objects created by the most recent call.
    /// </summary>
    public class ArchivingOrders
    {
        #region PrivateData
        /// <summary>
        /// Read from DatabaseConfig once, when the instance is created, and reused by every method.
        /// A later change to the configured value is not seen by an instance that already exists.
        /// </summary>
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// Reassigned at the start of every method, so after a call it refers to that call's
        /// connection. No method reads the value a previous call left here.
        /// </summary>
        OracleConnection _conConnection;
        OracleCommand _cmdCommand;
        /// <summary>
        /// Set only by the methods that return rows. Those methods give the adapter its select
        /// command just before filling.
        /// </summary>
        OracleDataAdapter _dataAdapter;
        #endregion
        /// <summary>
        /// Creates an order header and returns the new row's id, which the procedure writes into
        /// the P_ID output parameter. The caller passes the creation date explicitly instead of
        /// taking it from the database clock.
        /// </summary>
        public int ArchivingOrdersInsert(string sCode, DateTime dtOrderDate, string sInitiatorUser, string sNotes, int nStatus, int nWHSID, DateTime dtCreationDate)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVING_ORDERS_INSERT";
            OracleParameter paraID = new System.Data.OracleClient.OracleParameter("P_ID", OracleType.Number);
            paraID.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(paraID);

            OracleParameter paraCode = new System.Data.OracleClient.OracleParameter("P_CODE", OracleType.VarChar);
            paraCode.Direction = ParameterDirection.Input;
            paraCode.Value = sCode;
            _cmdCommand.Parameters.Add(paraCode);

            OracleParameter paraOrderDate = new System.Data.OracleClient.OracleParameter("P_ORDER_DATE", OracleType.DateTime);
            paraOrderDate.Direction = ParameterDirection.Input;
            paraOrderDate.Value = dtOrderDate;
            _cmdCommand.Parameters.Add(paraOrderDate);

            OracleParameter paraInitiatorUser = new System.Data.OracleClient.OracleParameter("P_INITIATOR_USER", OracleType.VarChar);
            paraInitiatorUser.Direction = ParameterDirection.Input;
            paraInitiatorUser.Value = sInitiatorUser;
            _cmdCommand.Parameters.Add(paraInitiatorUser);

            OracleParameter paraNotes = new System.Data.OracleClient.OracleParameter("P_NOTES", OracleType.VarChar);
            paraNotes.Direction = ParameterDirection.Input;
            paraNotes.Value = sNotes;
            _cmdCommand.Parameters.Add(paraNotes);

            OracleParameter paraStatus = new System.Data.OracleClient.OracleParameter("P_STATUS", OracleType.Number);
            paraStatus.Direction = ParameterDirection.Input;
            paraStatus.Value = nStatus;
            _cmdCommand.Parameters.Add(paraStatus);

            OracleParameter paraWHSID = new System.Data.OracleClient.OracleParameter("P_WHS_ID", OracleType.Number);
            paraWHSID.Direction = ParameterDirection.Input;
            paraWHSID.Value = nWHSID;
            _cmdCommand.Parameters.Add(paraWHSID);

            OracleParameter paraCreationDate = new System.Data.OracleClient.OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            paraCreationDate.Direction = ParameterDirection.Input;
            paraCreationDate.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(paraCreationDate);

            // The connection is opened explicitly because ExecuteNonQuery needs an open
            // connection, unlike the adapter-based readers further down.
            _conConnection.Open();
            // The finally block closes the connection even when the procedure raises an error. The
            // exception still reaches the caller, and the return below is skipped in that case.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // Output values stay on the parameter object after the connection is closed, so
            // reading it here is valid. Convert.ToInt32 throws OverflowException if the returned
            // id is outside the Int32 range.
            return Convert.ToInt32(paraID.Value);
        }

        /// <summary>
        /// Overwrites an existing order header identified by nID with the given values. Unlike the
        /// insert, it sends no creation date and returns nothing. Like the insert, it closes the
        /// connection in a finally block.
        /// </summary>
        public void ArchivingOrdersUpdate(int nID, string sCode, DateTime dtOrderDate, string sInitiatorUser, string sNotes, int nStatus, int nWHSID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ARCHIVING_ORDERS_UPDATE";
            OracleParameter paraID = new System.Data.OracleClient.OracleParameter("P_ID", OracleType.Number);
            paraID.Direction = ParameterDirection.Input;
            paraID.Value = nID;
            _cmdCommand.Parameters.Add(paraID);

            OracleParameter paraCode = new System.Data.OracleClient.OracleParameter("P_CODE", OracleType.VarChar);
            paraCode.Direction = ParameterDirection.Input;
            paraCode.Value = sCode;
            _cmdCommand.Parameters.Add(paraCode);

            OracleParameter paraOrderDate = new System.Data.OracleClient.OracleParameter("P_ORDER_DATE", OracleType.DateTime);
            paraOrderDate.Direction = ParameterDirection.Input;
            paraOrderDate.Value = dtOrderDate;
            _cmdCommand.Parameters.Add(paraOrderDate);

            OracleParameter paraInitiatorUser = new System.Data.OracleClient.OracleParameter("P_INITIATOR_USER", OracleType.VarChar);
            paraInitiatorUser.Direction = ParameterDirection.Input;
            paraInitiatorUser.Value = sInitiatorUser;
            _cmdCommand.Parameters.Add(paraInitiatorUser);

            OracleParameter paraNotes = new System.Data.OracleClient.OracleParameter("P_NOTES", OracleType.VarChar);
            paraNotes.Direction = ParameterDirection.Input;
            paraNotes.Value = sNotes;
            _cmdCommand.Parameters.Add(paraNotes);

            OracleParameter paraStatus = new System.Data.OracleClient.OracleParameter("P_STATUS", OracleType.Number);
            paraStatus.Direction = ParameterDirection.Input;
            paraStatus.Value = nStatus;
            _cmdCommand.Parameters.Add(paraStatus);

            OracleParameter paraWHSID = new System.Data.OracleClient.OracleParameter("P_WHS_ID", OracleType.Number);
            paraWHSID.Direction = ParameterDirection.Input;
            paraWHSID.Value = nWHSID;
            _cmdCommand.Parameters.Add(paraWHSID);

            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

        }
        /// <summary>
        /// Sends the order id, the new status code and the acting user name to the status
        /// procedure. Any checks or history the procedure applies happen on the database side. The
        /// status values are plain integers passed through unchanged.
        /// </summary>
        public void UpdateOrderStatus(int nOrderID, int nStatus, string sUserName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_UPDATE_ORDER_STATUS";
            OracleParameter paraID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraID.Direction = ParameterDirection.Input;
            paraID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraID);

            OracleParameter paraStatus = new System.Data.OracleClient.OracleParameter("P_STATUS", OracleType.Number);
            paraStatus.Direction = ParameterDirection.Input;
            paraStatus.Value = nStatus;
            _cmdCommand.Parameters.Add(paraStatus);

            OracleParameter paraUserName = new System.Data.OracleClient.OracleParameter("P_USER_NAME", OracleType.VarChar);
            paraUserName.Direction = ParameterDirection.Input;
            paraUserName.Value = sUserName;
            _cmdCommand.Parameters.Add(paraUserName);

            // Open, execute and close run in sequence. Close is reached only if ExecuteNonQuery
            // returns normally.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Records that a box of an order was placed, with sUserName sent as P_ARCHIVED_BY. The
        /// shelf id is optional, and zero is used to mean that no shelf is given.
        /// </summary>
        public void vPutOrderBoxInShelve(string sUserName, int nOrderID, int nBoxID, int nShelveID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.PUT_ORDER_BOX_IN_SHELVE";
            OracleParameter paraArchivedBy = new System.Data.OracleClient.OracleParameter("P_ARCHIVED_BY", OracleType.VarChar);
            paraArchivedBy.Direction = ParameterDirection.Input;
            paraArchivedBy.Value = sUserName;
            _cmdCommand.Parameters.Add(paraArchivedBy);

            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraBoxID = new System.Data.OracleClient.OracleParameter("P_Box_ID", OracleType.Number);
            paraBoxID.Direction = ParameterDirection.Input;
            paraBoxID.Value = nBoxID;
            _cmdCommand.Parameters.Add(paraBoxID);

            OracleParameter paraShelveID = new System.Data.OracleClient.OracleParameter("P_Shelve_ID", OracleType.Number);
            paraShelveID.Direction = ParameterDirection.Input;
            // Zero is the sentinel for "no shelf". For example, nShelveID = 5 sends 5, while
            // nShelveID = 0 sends NULL, so no row is ever passed shelf id 0.
            if (nShelveID != 0)
                paraShelveID.Value = nShelveID;
            else
                paraShelveID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraShelveID);



            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }
        /// <summary>
        /// Returns the rows the procedure opens on P_REF_CUR for one order id. The table is empty
        /// if the cursor yields no rows.
        /// </summary>
        public DataTable dtWAMArchivingOrdersGet(int nID)
        {
            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ARCHIVING_ORDERS_GET";

            OracleParameter paraID = new System.Data.OracleClient.OracleParameter("P_ID", OracleType.Number);
            paraID.Direction = ParameterDirection.Input;
            paraID.Value = nID;
            _cmdCommand.Parameters.Add(paraID);

            // An OracleType.Cursor output parameter carries the ref cursor. The data adapter reads
            // its result set into the DataTable, so no separate reader code is needed.
            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill opens the connection when it finds it closed and closes it again afterwards.
            // That is why this method never calls Open or Close itself.
            _dataAdapter.Fill(dtblResults);
            return dtblResults;
        }

        /// <summary>
        /// Searches orders with optional filters. Each filter left empty is sent as NULL, and
        /// whether NULL means "no restriction" is up to the procedure. The statuses travel as one
        /// comma-separated string, not as an array parameter.
        /// </summary>
        public DataTable dtWAMArchivingOrdersGetAll(int[] nArrStatus, DateTime? dtiFrom, DateTime? dtiTo, string sInitiatorUser, string sOrderNo)
        {
            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ARCHIVING_ORDERS_ALL";

            OracleParameter paraOrderNo = new System.Data.OracleClient.OracleParameter("P_CODE", OracleType.VarChar);
            paraOrderNo.Direction = ParameterDirection.Input;
            // IsNullOrEmpty treats null and "" the same, so both become NULL. A string of spaces
            // is not empty and is sent unchanged.
            if (!string.IsNullOrEmpty(sOrderNo))
                paraOrderNo.Value = sOrderNo;
            else
                paraOrderNo.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraOrderNo);

            // The parameter name P_INITIATOR_USE differs from P_INITIATOR_USER used by the insert
            // and update; this name must match the one declared by this procedure.
            OracleParameter paraInitiatorUser = new System.Data.OracleClient.OracleParameter("P_INITIATOR_USE", OracleType.VarChar);
            paraInitiatorUser.Direction = ParameterDirection.Input;
            if (!string.IsNullOrEmpty(sInitiatorUser))
                paraInitiatorUser.Value = sInitiatorUser;
            else
                paraInitiatorUser.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraInitiatorUser);

            OracleParameter paraFrom = new System.Data.OracleClient.OracleParameter("P_FROM", OracleType.DateTime);
            paraFrom.Direction = ParameterDirection.Input;
            // Each date bound is optional on its own. For example, from = a given day with to =
            // null sends a lower bound and NULL for P_TO.
            if (dtiFrom.HasValue)
                paraFrom.Value = dtiFrom.Value;
            else
                paraFrom.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraFrom);

            OracleParameter paraTo = new System.Data.OracleClient.OracleParameter("P_TO", OracleType.DateTime);
            paraTo.Direction = ParameterDirection.Input;
            if (dtiTo.HasValue)
                paraTo.Value = dtiTo.Value;
            else
                paraTo.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraTo);

            OracleParameter paraStatus = new System.Data.OracleClient.OracleParameter("P_STATUS", OracleType.VarChar);
            paraStatus.Direction = ParameterDirection.Input;
            // The status ids are joined with commas and no spaces, so { 1, 3, 7 } becomes "1,3,7".
            // Both null and a zero-length array send NULL instead of "".
            if (nArrStatus != null && nArrStatus.Length > 0)
                paraStatus.Value = string.Join(",", nArrStatus.Select(x => x.ToString()).ToArray());
            else
                paraStatus.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraStatus);

            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtblResults);

            return dtblResults;
        }
        /// <summary>
        /// Removes the order header with the given id through the delete procedure. This method
        /// does not touch detail or transaction rows itself.
        /// </summary>
        public void vWAMArchivingOrdersDelete(int nID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ARCHIVING_ORDERS_DELETE";

            OracleParameter paraID = new System.Data.OracleClient.OracleParameter("P_ID", OracleType.Number);
            paraID.Direction = ParameterDirection.Input;
            paraID.Value = nID;
            _cmdCommand.Parameters.Add(paraID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Takes no input and returns every row the envelope procedure places on the cursor. The
        /// only parameter is the output cursor.
        /// </summary>
        public DataTable dtWAMEnvelopArchivingGetAll()
        {
            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_ENVELOP_GETALL";

            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtblResults);
            return dtblResults;
        }

        /// <summary>
        /// Adds one detail row linking an order to a document, an envelope and/or a box. Each link
        /// id is nullable, so a row can carry any combination of them.
        /// </summary>
        public void ArchivingOrdersDetailsInsert(int nOrderID, int? nDocumentID, int? nEnvelopID, int? nBoxID,
                                      string sCreatedBy, DateTime dtCreationDate)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDRS_DTLS_INSRT";
            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraDocumentID = new System.Data.OracleClient.OracleParameter("P_DOCUMENT_ID", OracleType.Number);
            paraDocumentID.Direction = ParameterDirection.Input;
            // A null id becomes DBNull.Value, and the column gets NULL. Unlike the shelf and
            // order-box methods, 0 here is a real value and is sent as 0.
            if (nDocumentID != null)
                paraDocumentID.Value = nDocumentID.Value;
            else
                paraDocumentID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraDocumentID);

            OracleParameter paraEnvelopID = new System.Data.OracleClient.OracleParameter("P_ENVELOP_ID", OracleType.Number);
            paraEnvelopID.Direction = ParameterDirection.Input;
            if (nEnvelopID != null)
                paraEnvelopID.Value = nEnvelopID.Value;
            else
                paraEnvelopID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraEnvelopID);

            OracleParameter paraBoxID = new System.Data.OracleClient.OracleParameter("P_BOX_ID", OracleType.Number);
            paraBoxID.Direction = ParameterDirection.Input;
            if (nBoxID != null)
                paraBoxID.Value = nBoxID.Value;
            else
                paraBoxID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraBoxID);
            // Creation user and date come from the caller, which matches the header insert.
            OracleParameter paraCreatedBy = new System.Data.OracleClient.OracleParameter("P_CREATED_BY", OracleType.VarChar);
            paraCreatedBy.Direction = ParameterDirection.Input;
            paraCreatedBy.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(paraCreatedBy);

            OracleParameter paraCreationDate = new System.Data.OracleClient.OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            paraCreationDate.Direction = ParameterDirection.Input;
            paraCreationDate.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(paraCreationDate);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Deletes by order id rather than by detail id, so it targets every detail row the
        /// procedure matches for that order.
        /// </summary>
        public void ArchivingOrdersDetailsDelete(int nOrderID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDRS_DTLS_DELETE";
            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraOrderID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns the detail rows for one order from the cursor. Its rows correspond to what
        /// ArchivingOrdersDetailsInsert writes.
        /// </summary>
        public DataTable ArchivingOrdersDetailsSelect(int nOrderID)
        {

            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDRS_DTLS_Select";

            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtblResults);
            return dtblResults;
        }
        /// <summary>
        /// Returns the transaction log rows for one order, as opened by the procedure on P_REF_CUR.
        /// </summary>
        public DataTable ArchivingOrderTransactionsSelect(int nOrderID)
        {
            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDRS_TRANS_SELECT";

            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = nOrderID;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtblResults);
            return dtblResults;
        }

        /// <summary>
        /// Appends one transaction entry for an order. The parameter names differ from the
        /// procedure's: UserName is sent as P_CREATED_BY and ActionDate as P_CREATION_DATE.
        /// </summary>
        public void ArchivingOrderTransactionInsert(int Order_ID, string UserName, int Action, DateTime ActionDate)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDER_TRANS_INSRT";
            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            paraOrderID.Value = Order_ID;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraAction = new System.Data.OracleClient.OracleParameter("P_ACTION", OracleType.Number);
            paraAction.Direction = ParameterDirection.Input;
            // The action is passed as a bare integer code, and nothing here checks it against a
            // known set.
            paraAction.Value = Action;
            _cmdCommand.Parameters.Add(paraAction);

            OracleParameter paraCreatedBy = new System.Data.OracleClient.OracleParameter("P_CREATED_BY", OracleType.VarChar);
            paraCreatedBy.Direction = ParameterDirection.Input;
            paraCreatedBy.Value = UserName;
            _cmdCommand.Parameters.Add(paraCreatedBy);

            OracleParameter paraCreationDate = new System.Data.OracleClient.OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            paraCreationDate.Direction = ParameterDirection.Input;
            paraCreationDate.Value = ActionDate;
            _cmdCommand.Parameters.Add(paraCreationDate);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Lists boxes through the order-box procedure. Passing 0 sends NULL for the order id
        /// instead of filtering on order 0.
        /// </summary>
        public DataTable dtArchivingOrderOrderBoxs(int nOrderID)
        {
            DataTable dtblResults = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.WAM_ARCHIVE_ORDER_BOXS";

            OracleParameter paraOrderID = new System.Data.OracleClient.OracleParameter("P_ORDER_ID", OracleType.Number);
            paraOrderID.Direction = ParameterDirection.Input;
            // For example, nOrderID = 12 sends 12 and nOrderID = 0 sends NULL. What the procedure
            // returns for NULL is decided in the database.
            if (nOrderID != 0)
                paraOrderID.Value = nOrderID;
            else
                paraOrderID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraOrderID);

            OracleParameter paraRef_CUR = new System.Data.OracleClient.OracleParameter("P_REF_CUR", OracleType.Cursor);
            paraRef_CUR.Direction = ParameterDirection.Output;
            paraRef_CUR.Value = null;
            _cmdCommand.Parameters.Add(paraRef_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtblResults);
            return dtblResults;
        }

        /// <summary>
        /// Returns the count the procedure writes to P_COUNT for an order number, optionally tied
        /// to the archive id nArchiv. A caller can compare the result with zero to see whether the
        /// order number already occurs.
        /// </summary>
        public int nCheckOnOrderNO(int? nArchiv, string sOrderNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_ORDERNO";

            OracleParameter paraArchivID = new System.Data.OracleClient.OracleParameter("P_ARCHIV_ID", OracleType.Number);
            paraArchivID.Direction = ParameterDirection.Input;
            // If nArchiv is null, NULL is sent; any value, including 0, is sent as given.
            if (nArchiv.HasValue)
                paraArchivID.Value = nArchiv.Value;
            else
                paraArchivID.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(paraArchivID);

            OracleParameter paraCount = new System.Data.OracleClient.OracleParameter("P_COUNT", OracleType.Number);
            paraCount.Direction = ParameterDirection.Output;
            paraCount.Value = 0;
            _cmdCommand.Parameters.Add(paraCount);

            OracleParameter paraOrderNo = new System.Data.OracleClient.OracleParameter("P_ORDER_NO", OracleType.VarChar);
            paraOrderNo.Direction = ParameterDirection.Input;
            paraOrderNo.Value = sOrderNo;
            _cmdCommand.Parameters.Add(paraOrderNo);

            _conConnection.Open();
            // The scalar result is discarded. Only the P_COUNT output parameter carries the
            // answer, and it is read once execution has finished.
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            // Convert.ToInt32 turns the numeric output into an int. For example, a count of 2
            // returns 2.
            return Convert.ToInt32(paraCount.Value);
        }
    }
}
