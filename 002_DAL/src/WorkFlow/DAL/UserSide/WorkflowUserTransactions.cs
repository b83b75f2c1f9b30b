/*
 * Runs workflow-related Oracle stored procedures: it records and deletes user transactions on
 * workflow instances, records mail transactions, checks authorization, and reads workflow history,
 * send-back users and activity state. Each public method follows the same steps. It builds a new
 * connection, command and, for reads, an adapter. It binds input parameters by name, plus one
 * output parameter. It opens the connection inside a try block, runs one procedure, and closes the
 * connection in finally. Reads fill a DataTable from a ref-cursor output, and writes return an
 * output number or nothing. Several procedure names are chosen from WebsiteConfig flags at call
 * time, so a flag change affects the next call without recreating the object.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.UserSide
{

    /// <summary>
    /// Holds no per-call state except the fields below, which each method overwrites. Callers can
    /// therefore create one instance and call any method in any order. No method depends on another
    /// having run first.
    /// </summary>
    public class WorkflowUserTransactions
    {

        #region Class Variables
        // Database Connection and Query Objects
        private OracleConnection connection;
        /// <summary>
        /// The command and adapter fields, like the connection above, are replaced at the start of
        /// most methods. After a call they refer to that call's objects only. Nothing reads them
        /// between calls.
        /// </summary>
        private OracleCommand command;
        private OracleDataAdapter adapter;
        private OracleDataReader dataReader;
        /// <summary>
        /// Provides Work Flow Database connection string from configuration.
        /// </summary>
        private string connectionString = DatabaseConfig.WorkflowDBConnectionString;
        #endregion

        #region Constructors
        /// <summary>
        /// Creats a new instance of WorkflowUserTransactions class with the default key for database connection string.
        /// </summary>
        public WorkflowUserTransactions()
        { }
        #endregion

        #region Data Updation

        /// <summary>
        /// Adds a workflow transaction in database using the specified paramters.
        /// </summary>
        /// <param name="workflowId"></param>
        /// <param name="workflowName"></param>
        /// <param name="userName"></param>
        /// <param name="documentStatus"></param>
        /// <param name="comments"></param>
        public int AddTransaction(string workflowId, string workflowName, string userName, DocumentStatus documentStatus, string comments, string attachmentsFilesNames)
        {


            // Six-argument overload of AddTransaction. The connection is created and configured
            // here but opened only inside the try block, so the finally block below covers a
            // failed open as well as a failed execute.
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            // Same procedure as the seven-argument overload. This one sends no P_Lang parameter
            // and always sends an empty action title.
            command.CommandText = "DBPKG_USERSIDE.DBP_AddTrans";

            // Pass Parameters to Stored Procedure
            OracleParameter workflowIdParam = command.Parameters.Add("P_WFL_INSTANCE_ID", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = workflowId;

            OracleParameter workflowNameParam = command.Parameters.Add("P_WFL_INSTANCE_NAME", OracleType.VarChar);
            workflowNameParam.Direction = ParameterDirection.Input;
            workflowNameParam.Value = workflowName;

            OracleParameter userNameParam = command.Parameters.Add("P_USER_NAME", OracleType.VarChar);
            userNameParam.Direction = ParameterDirection.Input;
            userNameParam.Value = userName;

            OracleParameter statusParam = command.Parameters.Add("P_STATUS", OracleType.Number);
            statusParam.Direction = ParameterDirection.Input;
            // The enum value goes to the database as its integer. For example,
            // DocumentStatus.SentBack is sent as 7 and DocumentStatus.Skip as 10.
            statusParam.Value = (int)documentStatus;

            OracleParameter commentsParam = command.Parameters.Add("P_COMMENTS", OracleType.VarChar);
            commentsParam.Direction = ParameterDirection.Input;
            commentsParam.Value = comments;

            OracleParameter attachmentParam = command.Parameters.Add("P_ATTACHMENTS", OracleType.VarChar);
            attachmentParam.Direction = ParameterDirection.Input;
            attachmentParam.Value = attachmentsFilesNames;

            OracleParameter actionTitleParam = command.Parameters.Add("P_ACTION_TITLE", OracleType.VarChar);
            actionTitleParam.Direction = ParameterDirection.Input;
            // This overload sends string.Empty as the title. Callers that need a title and
            // language tag use the overload that takes sActionTitle.
            actionTitleParam.Value = string.Empty;


            // P_ID is an output parameter that receives the number the procedure assigns to the
            // new transaction. Its Value is cleared before execution.
            OracleParameter outputParam = command.Parameters.Add("P_ID", OracleType.Number);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();

                // A null P_ID from the procedure arrives as DBNull.Value. That case skips the
                // early return and the method ends with -1.
                if (command.Parameters["P_ID"].Value != DBNull.Value)
                {
                    return Convert.ToInt32(command.Parameters["P_ID"].Value);

                }
            }
            catch (Exception ex)
            {
                // Rethrows any provider or conversion error to the caller. The finally block still
                // closes the connection first.
                throw ex;
            }
            finally
            {
                // Closes only an opened connection, so a failed Open does not call Close on a
                // closed connection. The null check never fails here because the field is assigned
                // at the top of the method.
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // -1 is reached only when execution succeeded but P_ID came back null. Failures leave
            // the method as exceptions instead.
            return -1;
        }

        /// <summary>
        /// Marks the transactions of one workflow instance by calling DBP_Update_Trans_Persisted
        /// with only the instance id. No output parameter is bound.
        /// </summary>
        public int UpdateTransactionPersisted(string workflowId)
        {
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "DBPKG_USERSIDE.DBP_Update_Trans_Persisted";

            // Pass Parameters to Stored Procedure
            OracleParameter workflowIdParam = command.Parameters.Add("P_WFL_INSTANCE_ID", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = workflowId;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // With no output parameter, the result is -1 whenever the procedure completes. Success
            // or failure is signalled only by whether an exception is thrown.
            return -1;

        }

        /// <summary>
        /// Seven-argument overload of AddTransaction. It binds the same parameters as the
        /// six-argument one, but sends the caller's action title plus a language tag derived from
        /// that title, and still returns the new P_ID or -1.
        /// </summary>
        public int AddTransaction(string workflowId, string workflowName, string userName, DocumentStatus documentStatus, string comments, string attachmentsFilesNames, string sActionTitle)
        {
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "DBPKG_USERSIDE.DBP_AddTrans";

            // Pass Parameters to Stored Procedure
            OracleParameter workflowIdParam = command.Parameters.Add("P_WFL_INSTANCE_ID", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = workflowId;

            OracleParameter workflowNameParam = command.Parameters.Add("P_WFL_INSTANCE_NAME", OracleType.VarChar);
            workflowNameParam.Direction = ParameterDirection.Input;
            workflowNameParam.Value = workflowName;

            OracleParameter userNameParam = command.Parameters.Add("P_USER_NAME", OracleType.VarChar);
            userNameParam.Direction = ParameterDirection.Input;
            userNameParam.Value = userName;

            OracleParameter statusParam = command.Parameters.Add("P_STATUS", OracleType.Number);
            statusParam.Direction = ParameterDirection.Input;
            statusParam.Value = (int)documentStatus;

            OracleParameter commentsParam = command.Parameters.Add("P_COMMENTS", OracleType.VarChar);
            commentsParam.Direction = ParameterDirection.Input;
            commentsParam.Value = comments;

            OracleParameter attachmentParam = command.Parameters.Add("P_ATTACHMENTS", OracleType.VarChar);
            attachmentParam.Direction = ParameterDirection.Input;
            attachmentParam.Value = attachmentsFilesNames;
            string sLang = "Eng";
            // The pattern matches only when every character is outside the Arabic Unicode block. A
            // null title is tested as "", which matches. For example, "Approve" or null gives
            // "Eng", while a title containing even one Arabic letter among Latin ones fails the
            // match and gives "Ar".
            if (System.Text.RegularExpressions.Regex.IsMatch(sActionTitle ?? "", @"^\P{IsArabic}*$"))
            {
                sLang = "Eng";
            }
            else
            {
                sLang = "Ar";
            }
            OracleParameter actionTitleParam = command.Parameters.Add("P_ACTION_TITLE", OracleType.VarChar);
            actionTitleParam.Direction = ParameterDirection.Input;
            // The raw sActionTitle is sent, including null. The ?? "" substitution above applies
            // only to the language test.
            actionTitleParam.Value = sActionTitle;

            // P_Lang is bound only in this overload and carries either "Eng" or "Ar".
            OracleParameter langParam = command.Parameters.Add("P_Lang", OracleType.VarChar);
            langParam.Direction = ParameterDirection.Input;
            langParam.Value = sLang;

            // Same output handling as the other overload: P_ID is read after execution, and DBNull
            // leads to the -1 at the end.
            OracleParameter outputParam = command.Parameters.Add("P_ID", OracleType.Number);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();

                if (command.Parameters["P_ID"].Value != DBNull.Value)
                {
                    return Convert.ToInt32(command.Parameters["P_ID"].Value);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // Reached only when execution succeeded and P_ID was DBNull.
            return -1;
        }

        #endregion

        #region Data Deletion
        /// <summary>
        /// Deletes the selected workflow transaction from database.
        /// </summary>
        /// <param name="wflTrnsID"></param>
        public void DeleteWFLTransaction(int wflTrnsID)
        {
           
            // Uses local connection and command variables that hide the instance fields. This call
            // therefore leaves the fields holding whatever the previous call set.
            OracleConnection connection = new OracleConnection();
            OracleCommand command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "DBPKG_USERSIDE.DBP_DeleteWFLTrans";
            // Here P_ID is an input: the transaction number to delete, such as a value previously
            // returned by AddTransaction.
            OracleParameter WFLTrnsIDParam = command.Parameters.Add("P_ID", OracleType.Number);
            WFLTrnsIDParam.Direction = ParameterDirection.Input;
            WFLTrnsIDParam.Value = wflTrnsID;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Errors propagate after finally closes the connection. Nothing is returned, so
                // success is the absence of an exception.
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
        }
        #endregion

        #region Data Retrieval


        /// <summary>
        /// Gets all workflows on which the current user has actioned.
        /// </summary>
        /// <param name="userName">Current User.</param>
        /// <returns>Datatable containing the list of workflows.</returns>
        public DataTable GetSentWorkflowDocuments(string userName, string fromDate, string toDate)
        {
            // Reads the workflows on which userName has acted, optionally limited by a from date
            // and a to date. The dates are passed through as strings in whatever form the
            // procedure accepts.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "DBPKG_USERSIDE.DBP_GetSentWorkflowDocuments";

            // Pass Parameters to Stored Procedure

            OracleParameter userNameParam = command.Parameters.Add("P_USERNAME", OracleType.VarChar);
            userNameParam.Direction = ParameterDirection.Input;
            userNameParam.Value = userName;


            OracleParameter fromDateParam = command.Parameters.Add("P_FROMDATE", OracleType.VarChar);
            fromDateParam.Direction = ParameterDirection.Input;
            // Null and "" are both sent as DBNull.Value, so an omitted bound reaches the procedure
            // as SQL NULL rather than an empty string.
            if (!String.IsNullOrEmpty(fromDate))
                fromDateParam.Value = fromDate;
            else
                fromDateParam.Value = DBNull.Value;

            OracleParameter toDateParam = command.Parameters.Add("P_TODATE", OracleType.VarChar);
            toDateParam.Direction = ParameterDirection.Input;
            // The to date follows the same rule as the from date: null or empty becomes
            // DBNull.Value.
            if (!String.IsNullOrEmpty(toDate))
                toDateParam.Value = toDate;
            else
                toDateParam.Value = DBNull.Value;




            // The ref-cursor output is where the rows come from. Fill reads the cursor returned in
            // P_REF_CUR into the table.
            OracleParameter outputParam = command.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                // The connection is opened explicitly before Fill. DbDataAdapter.Fill leaves an
                // already-open connection open, so the finally block must close it.
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                // The table is cleared and the exception rethrown. A caller therefore never
                // receives a null table from this method; it receives the exception instead.
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // Returns the filled table, which has zero rows when the cursor is empty.
            return dataTable;
        }

        /// <summary>
        /// Gets all actions on a workflow document.
        /// </summary>
        /// <param name="workflowId">Unique workflow document ID.</param>
        /// <returns>Datatable containing the list of actions on the selected workflow.</returns>
        public DataTable GetWorkflowDocuments(string workflowId)
        {
            // Reads the action history of one workflow document. Which procedure is used depends
            // on two configuration flags read on every call.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;

            // HRIntegrated with HRStructure uses the _HR procedure, and HRIntegrated alone uses
            // the base procedure. When HRIntegrated is false, the _core procedure is used whatever
            // HRStructure says.
            if (WebsiteConfig.HRIntegrated)
            {
                if (WebsiteConfig.HRStructure)
                {
                    command.CommandText = "DBPKG_USERSIDE.DBP_GetWorkflowDocuments_HR";
                }
                else
                {
                    command.CommandText = "DBPKG_USERSIDE.DBP_GetWorkflowDocuments";
                }
            }
            else
            {
                command.CommandText = "DBPKG_USERSIDE.DBP_GetWorkflowDocuments_core";
            }

            // Every variant takes the same P_WORKFLOW_ID input and returns rows through P_REF_CUR.
            OracleParameter param = command.Parameters.Add("P_WORKFLOW_ID", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = workflowId;

            // Pass Parameters to Stored Procedure
            OracleParameter outputParam = command.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // On success the table holds the cursor rows; on failure the exception has already
            // left the method.
            return dataTable;
        }

        /// <summary>
        /// get workflow send back document
        /// </summary>
        /// <param name="workflowId"></param>
        /// <returns></returns>
        public DataTable GetWorkflowSendBackDocuments(string workflowId, bool bHr_Integrated)
        {
            // Reads the users a workflow can be sent back to. Unlike GetWorkflowDocuments, the
            // HR-integration choice comes from the caller instead of WebsiteConfig.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "DBPKG_USERSIDE.DBP_GET_ALL_SEND_BACK_USERS";

            OracleParameter param = command.Parameters.Add("P_WORKFLOW_ID", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = workflowId;

            OracleParameter param1 = command.Parameters.Add("P_HR_INTEGRATED", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            // Convert.ToInt32 on a bool gives 1 for true and 0 for false, which is the number
            // P_HR_INTEGRATED receives.
            param1.Value = Convert.ToInt32(bHr_Integrated);

            // Pass Parameters to Stored Procedure
            OracleParameter outputParam = command.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // Returns the send-back rows, or throws.
            return dataTable;
        }

        #endregion

        #region Data Manipulation by DMS

        /// <summary>
        /// Records a mail transaction through the DMS package. It maps the receipt channel to a
        /// number, optionally sends an existing transaction id, and passes the recipient and
        /// attachment strings through unchanged.
        /// </summary>
        public void AddDmsTransaction(int transID, long mailNo, string senderUserName, string userName, string receivedBy, string toRecepientNames, string ccRecepientNames, string attachments, string sComment)
        {
            int inMailType = 0;
            // The match is exact and case-sensitive: "Mail" maps to 1, "Fax" to 2 and "e-mail" to
            // 3. Any other value, including "fax", "Email" or null, leaves inMailType at 0.
            switch (receivedBy)
            {
                case "Mail":
                    inMailType = 1;
                    break;
                case "Fax":
                    inMailType = 2;
                    break;
                case "e-mail":
                    inMailType = 3;
                    break;
            }
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.DBP_AddTrans";

            // Pass Parameters to Stored Procedure
            OracleParameter userNameParam = command.Parameters.Add("P_USERNAME", OracleType.VarChar);
            userNameParam.Direction = ParameterDirection.Input;
            userNameParam.Value = userName;

            OracleParameter senderUserNameParam = command.Parameters.Add("P_SENDER_USERNAME", OracleType.VarChar);
            senderUserNameParam.Direction = ParameterDirection.Input;
            senderUserNameParam.Value = senderUserName;

            // A transID of -1 means the P_TransactionID parameter is not added at all. Every other
            // value, including 0, is sent.
            if (transID != -1)
            {
                OracleParameter transIDParam = command.Parameters.Add("P_TransactionID", OracleType.Number);
                transIDParam.Direction = ParameterDirection.Input;
                transIDParam.Value = transID;
            }

            OracleParameter mailTypeParam = command.Parameters.Add("P_InwardMailType", OracleType.Number);
            mailTypeParam.Direction = ParameterDirection.Input;
            mailTypeParam.Value = inMailType;

            OracleParameter mailNoParam = command.Parameters.Add("P_MailNO", OracleType.Number);
            mailNoParam.Direction = ParameterDirection.Input;
            // The mail number is a long and is sent as an Oracle Number.
            mailNoParam.Value = mailNo;

            OracleParameter toUsernameParam = command.Parameters.Add("P_TOUsernames", OracleType.VarChar);
            toUsernameParam.Direction = ParameterDirection.Input;
            toUsernameParam.Value = toRecepientNames;

            OracleParameter ccUsernameParam = command.Parameters.Add("P_CCUsernames", OracleType.VarChar);
            ccUsernameParam.Direction = ParameterDirection.Input;
            ccUsernameParam.Value = ccRecepientNames;

            OracleParameter attachmentParam = command.Parameters.Add("P_Attachments", OracleType.VarChar);
            attachmentParam.Direction = ParameterDirection.Input;
            attachmentParam.Value = attachments;

            OracleParameter commentParam = command.Parameters.Add("P_COMMENT", OracleType.VarChar);
            commentParam.Direction = ParameterDirection.Input;
            // Null or empty comments become SQL NULL. The cast to object lets the conditional
            // expression choose between a string and DBNull.
            commentParam.Value = (!String.IsNullOrEmpty(sComment)) ? (object)sComment : System.DBNull.Value;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Errors are rethrown after the connection is closed. The method returns nothing,
                // so completion without an exception is the only success signal.
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
        }

        /// <summary>
        /// Despite returning a DataTable rather than a bool, this runs IS_MAIL_SENT for one mail
        /// number. The caller reads the answer from the rows.
        /// </summary>
        public DataTable IsSentEmail(long mailNo)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.IS_MAIL_SENT";

            OracleParameter mailNoParam = command.Parameters.Add("P_MailNO", OracleType.Number);
            mailNoParam.Direction = ParameterDirection.Input;
            mailNoParam.Value = mailNo;

            // Pass Parameters to Stored Procedure
            OracleParameter outputParam = command.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            // The adapter reads the P_REF_CUR cursor the same way the other read methods do.
            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // Returns the rows, or throws. A null is never returned to the caller.
            return dataTable;
        }

        #endregion

        #region Data Manipulation for Procedure

        /// <summary>
        /// Gets current activity.
        /// </summary>
        /// <param name="sWorkflowGUID">Workflow GUID.</param>
        /// <returns>Returns datatable containing current activity.</returns>
        public DataTable dtGetCurrentActivity(string sWorkflowGUID)
        {
            // Calls GET_CURRENT_ACTIVITY by a name without a package prefix. The cursor parameter
            // is named P_REFCURSOR here, not P_REF_CUR as in the DBPKG_USERSIDE methods.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();
            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "GET_CURRENT_ACTIVITY";
            OracleParameter docWorkIdParam = command.Parameters.Add("P_DOCUMENT_WORKFLOW_ID", OracleType.VarChar);
            docWorkIdParam.Direction = ParameterDirection.Input;
            docWorkIdParam.Value = sWorkflowGUID;

            OracleParameter outputParam = command.Parameters.Add("P_REFCURSOR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception)
            {
                // Unlike most read methods, this one does not rethrow. Any failure makes it return
                // null, so callers must check for null before using the table.
                dataTable = null;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
            // The result is either the filled table or null after an error.
            return dataTable;
        }
        /// <summary>
        /// Gets the user activity status.
        /// </summary>
        /// <param name="sWorkflowGUID">Workflow ID.</param>
        /// <param name="sActivityName">Activity Name.</param>
        /// <returns>Returns datatable containing workflow activity status.</returns>
        public DataTable dtGetUserActivity(string sWorkflowGUID, string sActivityName)
        {
            // Reads the status of one named activity in a workflow instance. The activity name is
            // passed as P_QUALIFIED_NAME.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();
            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "GET_USER_ACTIVITY_STATUS";
            OracleParameter workflowIdParam = command.Parameters.Add("P_DOCUMENT_WORKFLOW_ID", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = sWorkflowGUID;

            OracleParameter activityNameParam = command.Parameters.Add("P_QUALIFIED_NAME", OracleType.VarChar);
            activityNameParam.Direction = ParameterDirection.Input;
            activityNameParam.Value = sActivityName;

            OracleParameter outputParam = command.Parameters.Add("P_REFCURSOR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // The table holds the cursor rows; errors propagate as exceptions.
            return dataTable;
        }
        /// <summary>
        /// Gets next executing activity.
        /// </summary>
        /// <param name="sWorkflowGUID">Workflow ID.</param>
        /// <param name="nEventOrder">Event Order.</param>
        /// <returns>Returns datatable containing next executing activity.</returns>
        public DataTable dtGetNextExecutingActivity(string sWorkflowGUID, int nEventOrder)
        {
            // Reads the activity that follows a given event order in a workflow instance.
            // nEventOrder is sent as a Number alongside the workflow id.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();
            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "GET_NEXT_EXECUTING_ACTIVITY";
            OracleParameter workflowIdParam = command.Parameters.Add("P_DOCUMENT_WORKFLOW_ID", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = sWorkflowGUID;

            OracleParameter eventOrderParam = command.Parameters.Add("P_EVENT_ORDER", OracleType.Number);
            eventOrderParam.Direction = ParameterDirection.Input;
            eventOrderParam.Value = nEventOrder;

            OracleParameter outputParam = command.Parameters.Add("P_REFCURSOR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // The table holds the cursor rows; errors propagate as exceptions.
            return dataTable;
        }
        /// <summary>
        /// Gets last activity user.
        /// </summary>
        /// <param name="sWorkflowGUID"></param>
        /// <returns>Returns datatable containing last activity user.</returns>
        public DataTable dtGetTaskLastUser(string sWorkflowGUID)
        {
            // Reads the last user of the workflow's task. The package is chosen by the
            // HRIntegrated flag.
            connection = new OracleConnection();
            command = new OracleCommand();
            adapter = new OracleDataAdapter();
            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;

            // HRIntegrated true uses WORKFLOW_DOCUMENT_PKG; false uses WORKFLOW_DOCUMENT_PKG_CORE.
            // Both take the same parameters.
            if (WebsiteConfig.HRIntegrated)
            {
                command.CommandText = "WORKFLOW_DOCUMENT_PKG.GET_TASK_LAST_USER";
            }
            else
            {
                command.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.GET_TASK_LAST_USER";
            }


            OracleParameter param = command.Parameters.Add("P_DOCUMENT_WORKFLOW_ID", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sWorkflowGUID;

            OracleParameter outputParam = command.Parameters.Add("P_REFCURSOR", OracleType.Cursor);
            outputParam.Direction = ParameterDirection.Output;
            outputParam.Value = null;

            adapter.SelectCommand = command;
            DataTable dataTable = new DataTable();

            try
            {
                connection.Open();
                adapter.Fill(dataTable);
            }
            catch (Exception ex)
            {
                dataTable = null;
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // The table holds the cursor rows; errors propagate as exceptions.
            return dataTable;
        }

        /// <summary>
        /// Authorizes the specified action on a workflow document.
        /// </summary>
        /// <param name="userName">Current User.</param>
        /// <param name="workflowId">Unique workflow document ID.</param>
        /// <param name="status">Action status.</param>
        /// <param name="allowFormEdit">Whether form editing is allowed.</param>
        /// <param name="activityName">Activity Name.</param>
        public bool AuthorizeTaskForUser(string userName, string workflowId, string status, bool allowFormEdit, string activityName)
        {
            // Asks the database whether userName may perform the given status action on the
            // workflow's activity. The answer comes back as a number in P_IsAuthorized.
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "WORKFLOW_DOCUMENT_PKG.AUTHORIZE_TASK_FOR_USER";

            // Pass Parameters to Stored Procedure
            OracleParameter userNameParam = command.Parameters.Add("P_UserName", OracleType.VarChar);
            userNameParam.Direction = ParameterDirection.Input;
            userNameParam.Value = userName;

            OracleParameter workflowIdParam = command.Parameters.Add("P_WorkflowId", OracleType.VarChar);
            workflowIdParam.Direction = ParameterDirection.Input;
            workflowIdParam.Value = workflowId;

            OracleParameter statusParam = command.Parameters.Add("P_Status", OracleType.VarChar);
            statusParam.Direction = ParameterDirection.Input;
            statusParam.Value = status;

            OracleParameter allowFormEditParam = command.Parameters.Add("P_AllowFormEdit", OracleType.Number);
            allowFormEditParam.Direction = ParameterDirection.Input;
            // The bool is sent as 1 or 0 because the parameter is an Oracle Number.
            allowFormEditParam.Value = allowFormEdit ? 1 : 0;

            OracleParameter activityNameParam = command.Parameters.Add("P_ActivityName", OracleType.VarChar);
            activityNameParam.Direction = ParameterDirection.Input;
            activityNameParam.Value = activityName;

            // No initial value is set on this output parameter; the procedure fills it.
            OracleParameter outputParam = command.Parameters.Add("P_IsAuthorized", OracleType.Number);
            outputParam.Direction = ParameterDirection.Output;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();

                if (command.Parameters["P_IsAuthorized"].Value != DBNull.Value)
                {
                    // Only an output of exactly 1 yields true; 0, 2 or any other number yields
                    // false.
                    return Convert.ToInt32(command.Parameters["P_IsAuthorized"].Value) == 1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }

            // Reached when P_IsAuthorized comes back null, which is treated as not authorized.
            return false;
        }


        /// <summary>
        /// get menu id from task id
        /// </summary>
        /// <param name="task_ID"></param>
        /// <returns></returns>
        public int GetMenuNameFromTaskID(string task_ID)
        {
            // Looks up a menu number for a task id. The initial -1 is the result whenever no
            // number is obtained.
            int iMenuID = -1;
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "WORKFLOW_DOCUMENT_PKG.GetMenuNameFromTaskID";

            OracleParameter param = command.Parameters.Add("P_TASK_ID", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = task_ID;

            OracleParameter outputParam = command.Parameters.Add("P_WFL_MENU_ID", OracleType.Number);
            outputParam.Direction = ParameterDirection.Output;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();

                // A null output leaves iMenuID at -1.
                if (command.Parameters["P_WFL_MENU_ID"].Value != DBNull.Value)
                {
                    iMenuID = Convert.ToInt32(command.Parameters["P_WFL_MENU_ID"].Value);

                }
            }
            catch (Exception)
            {
                // Every exception is swallowed here, so a database error and a missing menu both
                // return -1. The caller cannot tell them apart.
                iMenuID = -1;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
            return iMenuID;
        }


        /// <summary>
        /// Addst the attachments and comments for the firt execution session.
        /// </summary>
        /// <param name="workflowID">The workflow ID.</param>
        /// <param name="attachmentFilesNames">The attachment files names.</param>
        /// <param name="userComments">The user comments.</param>
        public void AddAttatchmentsAndCommentsFirstTime(string workflowID, string attachmentFilesNames, string userComments)
        {
            // Stores the attachment file names and comments of a workflow's first execution in one
            // procedure call. The call has no output.
            connection = new OracleConnection();
            command = new OracleCommand();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "WORKFLOW_DOCUMENT_PKG.Add_AttatchsAndCmnt_first";

            // Pass Parameters to Stored Procedure
            OracleParameter workflowIDParam = command.Parameters.Add("P_WORKFLOWID", OracleType.VarChar);
            workflowIDParam.Direction = ParameterDirection.Input;
            workflowIDParam.Value = workflowID;

            OracleParameter attachmentFilesNamesParam = command.Parameters.Add("P_ATTACHMENTFILESNAMES", OracleType.VarChar);
            attachmentFilesNamesParam.Direction = ParameterDirection.Input;
            attachmentFilesNamesParam.Value = attachmentFilesNames;

            OracleParameter userCommentsParam = command.Parameters.Add("P_USERCOMMENTS", OracleType.VarChar);
            userCommentsParam.Direction = ParameterDirection.Input;
            userCommentsParam.Value = userComments;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Rethrows the caught exception unchanged after the finally block closes the
                // connection.
                throw;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
        }


        /// <summary>
        /// Returns the user of the last transaction on a workflow as a string. The package is
        /// chosen by HRIntegrated, as in dtGetTaskLastUser.
        /// </summary>
        public string sGetTransLastUser(string sWorkflowGUID)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            if (WebsiteConfig.HRIntegrated)
            {
                command.CommandText = "WORKFLOW_DOCUMENT_PKG.GET_LAST_TRANS_USER";
            }
            else
            {
                command.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.GET_LAST_TRANS_USER";
            }
            OracleParameter param = command.Parameters.Add("P_WORKFLOW_ID", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sWorkflowGUID;

            // A VarChar output parameter needs a size. 3000 is the buffer length reserved for the
            // returned name.
            OracleParameter outputParam = command.Parameters.Add("P_USER_NAME", OracleType.VarChar, 3000);
            outputParam.Direction = ParameterDirection.Output;

            // There is no catch block: any error propagates directly, and finally closes the
            // connection. Calling Close on a connection that never opened does nothing.
            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }


            // If the procedure returns NULL, the value is DBNull and ToString gives an empty
            // string rather than null.
            return outputParam.Value.ToString();
        }

        #endregion

        #region Enums
        /// <summary>
        /// Status codes sent through AddTransaction as P_STATUS via an int cast. The explicit
        /// numbers 1 to 10 are what the database stores, so renumbering a member changes the
        /// meaning of existing rows.
        /// </summary>
        public enum DocumentStatus
        {
            Approve = 1,
            Reject = 2,
            Assign = 3,
            Paused = 4,
            Resumed = 5,
            Notified = 6,
            SentBack = 7,
            Terminated = 8,
            Absent = 9,
            Skip = 10
        }
        #endregion

    }
}
