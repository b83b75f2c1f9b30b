/*
 * Wraps calls to Oracle stored procedures for the mail records of the document workflow, mostly in
 * the PKG_DMS package and a few in DBPKG_USERSIDE. Operations include adding, updating and
 * deleting mails and attachments, reading mails, attachments, history and contacts, and listing
 * the mails a user received or sent. Every public method follows the same pattern: build a new
 * connection and command in the shared fields, add named parameters, then execute. Writes use
 * ExecuteNonQuery, and results come back through output parameters. Reads fill a DataTable or walk
 * a reader over a ref cursor output parameter. SendInwardMail works differently: it splits and
 * de-duplicates recipient lists and records one workflow transaction per recipient through
 * WorkflowUserTransactions.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.OracleClient;

using Mibera.WorkFlow.DAL;
using Mibera.WorkFlow.DAL.UserSide;

using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    /// <summary>
    /// Stateless between calls apart from the connection string. Each method builds its own
    /// connection and command before use, so calls need no particular order and no setup beyond
    /// construction.
    /// </summary>
    public class Mail
    {
        /// <summary>
        /// These three fields are overwritten at the start of every method that uses them, so they
        /// only ever hold the objects of the most recent call. No method reads a value left behind
        /// by an earlier one.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Evaluated once, when the instance is created, from the workflow database setting in
        /// DatabaseConfig. Every method that opens a connection uses this value, so all of them
        /// target the same database.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Does nothing itself; only the field initializer for the connection string runs when an
        /// instance is created.
        /// </summary>
        public Mail()
        {
        }

        /// <summary>
        /// Enum used to indicate mails status (user side)
        /// </summary>
        public enum MailStatus
        {
            /// <summary>
            /// Filter mails for all statuses
            /// </summary>
            All = -1,
            /// <summary>
            /// Filter mails for read mails
            /// </summary>
            Read = 1,
            /// <summary>
            /// Filter mails for unread mails
            /// </summary>
            UnRead = 2,
        }

        /// <summary>
        /// Inserts a mail through Pkg_DMS.dbp_AddMail and returns the mail number the procedure
        /// writes into the P_MailNo output parameter. Dates are passed as strings, so their format
        /// must be one the procedure accepts. Year and serial are taken as given by the caller;
        /// this method does not compute them.
        /// </summary>
        public int AddMail(int mailType, string mailDate, string subject, string receivedDate,
                            string mailDetails, string createdBy, string creationDate, string mailFrom,
                            string sentTo, string receivedBy, string segmentCode, int mailYear, int mailSerial,int senderSource)
        {
            // New objects are created for each call, so a connection closed by an earlier call is
            // never reused.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            // With CommandType.StoredProcedure, CommandText is the package-qualified procedure
            // name and each parameter is matched to a procedure argument by name.
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.dbp_AddMail";

            // P_MailNo is an output parameter. It carries the number assigned by the procedure
            // back to the caller, and the method returns it as its result.
            OracleParameter lParam3 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailNo", OracleType.Number));
            lParam3.Direction = ParameterDirection.Output;
            // Starts with no value because the procedure fills it in. Nothing is sent in for this
            // argument.
            lParam3.Value = null;

            OracleParameter lParam4 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailType", OracleType.Number));
            lParam4.Direction = ParameterDirection.Input;
            lParam4.Value = mailType;

            OracleParameter lParam5 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailDate", OracleType.VarChar));
            lParam5.Direction = ParameterDirection.Input;
            lParam5.Value = mailDate;

            OracleParameter lParam6 = _cmdCommand.Parameters.Add(new OracleParameter("P_Subject", OracleType.VarChar));
            lParam6.Direction = ParameterDirection.Input;
            lParam6.Value = subject;

            OracleParameter lParam7 = _cmdCommand.Parameters.Add(new OracleParameter("P_ReceivedDate", OracleType.VarChar));
            lParam7.Direction = ParameterDirection.Input;
            lParam7.Value = receivedDate;

            OracleParameter lParam8 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailDetails", OracleType.VarChar));
            lParam8.Direction = ParameterDirection.Input;
            lParam8.Value = mailDetails;

            OracleParameter lParam9 = _cmdCommand.Parameters.Add(new OracleParameter("P_CreatedBy", OracleType.VarChar));
            lParam9.Direction = ParameterDirection.Input;
            lParam9.Value = createdBy;

            OracleParameter lParam10 = _cmdCommand.Parameters.Add(new OracleParameter("P_CreationDate", OracleType.VarChar));
            lParam10.Direction = ParameterDirection.Input;
            lParam10.Value = creationDate;

            OracleParameter lParam11 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailFrom", OracleType.VarChar));
            lParam11.Direction = ParameterDirection.Input;
            lParam11.Value = mailFrom;

            OracleParameter lParam12 = _cmdCommand.Parameters.Add(new OracleParameter("P_ReceivedBy", OracleType.VarChar));
            lParam12.Direction = ParameterDirection.Input;
            lParam12.Value = receivedBy;

            OracleParameter lParam14 = _cmdCommand.Parameters.Add(new OracleParameter("P_SentTo", OracleType.VarChar));
            lParam14.Direction = ParameterDirection.Input;
            lParam14.Value = sentTo;

            OracleParameter lParam13 = _cmdCommand.Parameters.Add(new OracleParameter("P_SegmentCode", OracleType.VarChar));
            lParam13.Direction = ParameterDirection.Input;
            lParam13.Value = segmentCode;

            OracleParameter lParam15 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailYear", OracleType.Number));
            lParam15.Direction = ParameterDirection.Input;
            lParam15.Value = mailYear;

            OracleParameter lParam16 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailSerial", OracleType.Number));
            lParam16.Direction = ParameterDirection.Input;
            lParam16.Value = mailSerial;

            // senderSource is sent as a plain number; this method attaches no meaning to its
            // value.
            OracleParameter lParamSenderSource = _cmdCommand.Parameters.Add(new OracleParameter("P_SenderSource", OracleType.Number));
            lParamSenderSource.Direction = ParameterDirection.Input;
            lParamSenderSource.Value = senderSource;

            // The connection is open only for the single procedure call. It is opened just before
            // execution and closed straight after.
            _conConnection.Open();
            // The affected-row count from ExecuteNonQuery is kept in a local, but the method's
            // result comes from the output parameter instead.
            int Rtrn = _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // Reads the output parameter only after execution has finished, because that is when
            // the procedure's value is available. Convert.ToInt32 turns the provider's numeric
            // value into the int the callers receive.
            return Convert.ToInt32(lParam3.Value);
        }

        /// <summary>
        /// Rewrites the editable fields of an existing mail through PKG_DMS.dbp_UpdateMail and
        /// returns the count reported by ExecuteNonQuery. Unlike AddMail, this method sends no
        /// segment code, year or serial, and it sends modifier and modification date in place of
        /// creator and creation date.
        /// </summary>
        public int UpdateMail(int mailNo, int mailType, string mailDate, string subject, string receivedDate,
                              string mailDetails, string modifiedBy, string modificationDate, string mailFrom,
                              string sentTo, string receivedBy, int senderSource)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateMail";

            // Here P_MailNo is an input. It identifies the mail to change rather than receiving a
            // new number.
            OracleParameter lParam1 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailNo", OracleType.Number));
            lParam1.Direction = ParameterDirection.Input;
            lParam1.Value = mailNo;

            OracleParameter lParam2 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailType", OracleType.Number));
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = mailType;

            OracleParameter lParam3 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailDate", OracleType.VarChar));
            lParam3.Direction = ParameterDirection.Input;
            lParam3.Value = mailDate;

            OracleParameter lParam4 = _cmdCommand.Parameters.Add(new OracleParameter("P_Subject", OracleType.VarChar));
            lParam4.Direction = ParameterDirection.Input;
            lParam4.Value = subject;

            OracleParameter lParam5 = _cmdCommand.Parameters.Add(new OracleParameter("P_ReceivedDate", OracleType.VarChar));
            lParam5.Direction = ParameterDirection.Input;
            lParam5.Value = receivedDate;

            OracleParameter lParam6 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailDetails", OracleType.VarChar));
            lParam6.Direction = ParameterDirection.Input;
            lParam6.Value = mailDetails;

            OracleParameter lParam7 = _cmdCommand.Parameters.Add(new OracleParameter("P_ModifiedBy", OracleType.VarChar));
            lParam7.Direction = ParameterDirection.Input;
            lParam7.Value = modifiedBy;

            OracleParameter lParam8 = _cmdCommand.Parameters.Add(new OracleParameter("P_ModificationDate", OracleType.VarChar));
            lParam8.Direction = ParameterDirection.Input;
            lParam8.Value = modificationDate;

            OracleParameter lParam9 = _cmdCommand.Parameters.Add(new OracleParameter("P_MailFrom", OracleType.VarChar));
            lParam9.Direction = ParameterDirection.Input;
            lParam9.Value = mailFrom;

            OracleParameter lParam10 = _cmdCommand.Parameters.Add(new OracleParameter("P_ReceivedBy", OracleType.VarChar));
            lParam10.Direction = ParameterDirection.Input;
            lParam10.Value = receivedBy;

            OracleParameter lParam12 = _cmdCommand.Parameters.Add(new OracleParameter("P_SentTo", OracleType.VarChar));
            lParam12.Direction = ParameterDirection.Input;
            lParam12.Value = sentTo;

            OracleParameter lParam13 = _cmdCommand.Parameters.Add(new OracleParameter("P_SenderSource", OracleType.Number));
            lParam13.Direction = ParameterDirection.Input;
            lParam13.Value = senderSource;


            // Same open, execute, close sequence as AddMail. The connection is held only for the
            // duration of the call.
            _conConnection.Open();
            int Rtrn = _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // Returns ExecuteNonQuery's result directly, so callers get whatever count the
            // provider reports for the procedure call.
            return Rtrn;
        }

        /// <summary>
        /// Overload with a different purpose. It links a mail number to an archive identifier
        /// through PKG_DMS.UPDATE_INWARDMAIL_DOCUMENTS instead of editing the mail's fields.
        /// </summary>
        public int UpdateMail(int mailNo, int Archive_ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.UPDATE_INWARDMAIL_DOCUMENTS";

            // The parameter names here are upper-case with underscores (P_MAIL_NO, P_ARCHIVE_ID),
            // unlike the other UpdateMail overload. They must match this procedure's argument
            // names exactly.
            OracleParameter lParam1 = _cmdCommand.Parameters.Add(new OracleParameter("P_MAIL_NO", OracleType.Number));
            lParam1.Direction = ParameterDirection.Input;
            lParam1.Value = mailNo;

            OracleParameter lParam2 = _cmdCommand.Parameters.Add(new OracleParameter("P_ARCHIVE_ID", OracleType.Number));
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = Archive_ID;

            _conConnection.Open();
            int Rtrn = _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // Returns the ExecuteNonQuery result, like the other overload.
            return Rtrn;
        }

        /// <summary>
        /// Removes a mail by number through PKG_DMS.dbp_deleteMail. Nothing is returned, so the
        /// caller learns of a failure only through an exception.
        /// </summary>
        public void deleteMail(int MailNo)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_deleteMail";

            // Here the parameter is built on its own and added afterwards. This has the same
            // effect as the Add(new ...) form used in AddMail.
            OracleParameter param1 = new OracleParameter("P_MailNo", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = MailNo;

            _cmdCommand.Parameters.Add(param1);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Removes one attachment through PKG_DMS.dbp_deleteAttachment. The identifier arrives as a
        /// string but is bound to a Number parameter. The string must therefore hold a value the
        /// provider can convert to a number, for example "42".
        /// </summary>
        public void deleteAttachment(string attID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_deleteAttachment";

            OracleParameter param1 = new OracleParameter("P_attID", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = attID;

            _cmdCommand.Parameters.Add(param1);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Asks PKG_DMS.dbp_getMaxMailSerial for a serial value for a mail type and year, and
        /// returns it as a string. Both inputs are strings bound to Number parameters, so they must
        /// be numeric text such as "1" and "2020".
        /// </summary>
        public string getMaxMailSerial(string sType, string sMailYear)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getMaxMailSerial";

            OracleParameter param1 = new OracleParameter("P_sType", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sType;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("P_sMailYear", OracleType.Number);
            param2.Direction = ParameterDirection.Input;
            param2.Value = sMailYear;
            _cmdCommand.Parameters.Add(param2);

            // The output is declared as VarChar with a size of 512. Output strings need an
            // explicit size so the provider can reserve room for the returned text.
            OracleParameter param3 = new OracleParameter("MAIL_SERIAL2", OracleType.VarChar, 512);
            param3.Direction = ParameterDirection.Output;
            param3.Value = null;
            _cmdCommand.Parameters.Add(param3);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();

            // The output value is read while the connection is still open and converted with
            // ToString. The result is therefore text, even though the value is a serial.
            string Rtrn = param3.Value.ToString();

            _conConnection.Close();

            return Rtrn;
        }

        /// <summary>
        /// Returns the row(s) that PKG_DMS.dbp_getMail yields for one mail number. The number is
        /// passed as numeric text in a Number parameter.
        /// </summary>
        public DataTable getMail(string sMAIL_NO)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getMail";

            OracleParameter param1 = new OracleParameter("P_sMAIL_NO", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sMAIL_NO;
            _cmdCommand.Parameters.Add(param1);

            // The procedure returns its result set through this ref cursor output. The data
            // adapter reads the cursor's rows into the table.
            OracleParameter param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            param2.Value = null;
            _cmdCommand.Parameters.Add(param2);

            // The connection is never opened here. DataAdapter.Fill opens a closed connection
            // itself and closes it again when it finishes.
            _dataAdapter.SelectCommand = _cmdCommand;

            // Fill creates the table's columns from the cursor. The column names callers read
            // therefore come from the procedure, not from this class.
            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Lists a mail's attachments through PKG_DMS.dbp_getMailAtt. It uses the same cursor and
        /// Fill pattern as getMail and passes the mail identifier as numeric text.
        /// </summary>
        public DataTable getMailAtt(string sMail)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getMailAtt";

            OracleParameter param1 = new OracleParameter("P_sMail", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sMail;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            param2.Value = null;
            _cmdCommand.Parameters.Add(param2);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Fetches attachment data by its own identifier rather than by mail, through
        /// PKG_DMS.dbp_getMailAtt_byID. It returns the filled table, which may be empty.
        /// </summary>
        public DataTable getMailAtt_byID(string sID)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getMailAtt_byID";

            OracleParameter param1 = new OracleParameter("P_id", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sID;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            param2.Value = null;
            _cmdCommand.Parameters.Add(param2);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Despite returning a table rather than a bool, this serves as an existence check. Callers
        /// decide from the rows that PKG_DMS.dbp_checkMailTransExist returns for the mail number
        /// and transaction id.
        /// </summary>
        public DataTable checkMailTransExist(long MailNo, int transID)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_checkMailTransExist";

            OracleParameter param1 = new OracleParameter("P_MailNo", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = MailNo;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("P_TransID", OracleType.Number);
            param2.Direction = ParameterDirection.Input;
            param2.Value = transID;
            _cmdCommand.Parameters.Add(param2);

            OracleParameter param3 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param3.Direction = ParameterDirection.Output;
            param3.Value = null;
            _cmdCommand.Parameters.Add(param3);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Records the distribution of one mail: one workflow transaction per distinct TO
        /// recipient, then one per distinct CC recipient who is not already a TO recipient.
        /// Recipient ids arrive comma-separated and names semicolon-separated, and ids and names
        /// are paired by position. Every transaction carries the same transID, mailNo, sender,
        /// receivedBy and comment.
        /// </summary>
        public void SendInwardMail(long mailNo, string senderUserName, int transID, string receivedBy, string toRecepientIDs, string toRecepientNames,
                                    string ccRecepientIDs, string ccRecepientNames, string sComment)
        {
            // The transactions are written through this object. This method writes nothing to the
            // database itself.
            WorkflowUserTransactions WFUT = new WorkflowUserTransactions();

            string[] toRecepArray;
            string[] toRecepNamesArray;
            List<string> toRecepViewArray;
            // Unlike the other lists, this one is created at declaration. The CC step reads it
            // even when no TO recipients were given, and then it is simply empty, so no CC name is
            // excluded on its account.
            List<string> toRecepViewNamesArray = new List<string>();

            string[] ccRecepArray;
            string[] ccRecepNamesArray;
            List<string> ccRecepViewArray;
            List<string> ccRecepViewNamesArray;

            // With no TO ids, the TO step is skipped entirely, so the names argument is never read
            // and may then be null.
            if (!string.IsNullOrEmpty(toRecepientIDs))
            {
                // Remove the ';' at the end of the string
                toRecepArray = toRecepientIDs.Split(',');
                // Names use ';' as separator and may end with one. TrimEnd drops the trailing
                // separators so Split yields no empty last entry. Example: "Ann; Bob;" becomes
                // "Ann; Bob" and then ["Ann", " Bob"]. Ids are split on ',' without trimming the
                // end.
                toRecepNamesArray = toRecepientNames.TrimEnd(';').Split(';');

                toRecepViewArray = new List<string>();
                toRecepViewNamesArray = new List<string>();

                // The loop runs over the names but indexes the ids with the same i. The ids string
                // must therefore have at least as many comma-separated entries as there are names,
                // in the same order.
                for (int i = 0; i < toRecepNamesArray.Length; i++)
                {
                    // Keeps only the first occurrence of each name; a later duplicate's id is
                    // dropped together with it. Example: names ["Ann", " Bob", " Ann"] give stored
                    // names "Ann" and "Bob". The third entry trims to "Ann", which already exists.
                    if (!existInArray(toRecepNamesArray[i], toRecepViewNamesArray))
                    {
                        toRecepViewArray.Add(toRecepArray[i].Trim());
                        toRecepViewNamesArray.Add(toRecepNamesArray[i].Trim());
                    }
                }

                // Runs once per distinct TO recipient. The name goes in both the fourth and sixth
                // arguments, and the seventh (the CC slot in the later call) is left empty.
                for (int i = 0; i < toRecepViewArray.Count; i++)
                {
                    // Add in the database
                    WFUT.AddDmsTransaction(transID, mailNo, senderUserName, toRecepViewNamesArray[i].Trim(), receivedBy,
                                                          toRecepViewNamesArray[i], "", "", sComment);
                }
            }

            // CC handling is independent of the TO step. It runs whenever CC ids are present, even
            // if no TO ids were given.
            if (!string.IsNullOrEmpty(ccRecepientIDs))
            {
                ccRecepArray = ccRecepientIDs.Split(',');
                // Same trailing-';' handling as the TO names. Example: "Carl;" gives ["Carl"].
                ccRecepNamesArray = ccRecepientNames.TrimEnd(';').Split(';');

                ccRecepViewArray = new List<string>();
                ccRecepViewNamesArray = new List<string>();

                // Unlike the TO loop, this one runs over the ids and indexes the names with the
                // same i. The names string therefore needs at least as many entries as there are
                // ids.
                for (int i = 0; i < ccRecepArray.Length; i++)
                {
                    // Skips empty id entries, such as the last one produced by a trailing comma.
                    // Example: "5,7," splits into ["5", "7", ""], and only the first two are
                    // considered.
                    if (ccRecepArray[i] != "")
                    {
                        // A CC name is dropped if it already appears in the CC list or in the
                        // de-duplicated TO list. Someone addressed both ways is recorded only
                        // once, as a TO recipient.
                        if (!existInArray(ccRecepNamesArray[i], ccRecepViewNamesArray) && !existInArray(ccRecepNamesArray[i], toRecepViewNamesArray))
                        {
                            ccRecepViewArray.Add(ccRecepArray[i].Trim());
                            ccRecepViewNamesArray.Add(ccRecepNamesArray[i].Trim());
                        }
                    }
                }

                // Mirrors the TO call, but here the name goes in the fourth and seventh arguments
                // and the sixth is left empty. The slot used marks the recipient as CC rather than
                // TO.
                for (int i = 0; i < ccRecepViewArray.Count; i++)
                {
                    // Add in the database
                    WFUT.AddDmsTransaction(transID, mailNo, senderUserName, ccRecepViewNamesArray[i].Trim(), receivedBy, 
                                                      "", ccRecepViewNamesArray[i], "", sComment);
                }
            }
        }

        /// <summary>
        /// Check if name exists in names array
        /// </summary>
        /// <param name="name">name to check</param>
        /// <param name="namesArray">Source Array to search in</param>
        /// <returns></returns>
        private bool existInArray(string name, List<String> namesArray)
        {
            // A linear scan, so de-duplicating n names costs on the order of n² comparisons. That
            // is acceptable for the short recipient lists this serves.
            for (int i = 0; i < namesArray.Count; i++)
            {
                // Only the searched name is trimmed here; list entries are expected to be trimmed
                // already, which both callers do before adding. Equals is an ordinal,
                // case-sensitive comparison, so "ann" and "Ann" count as different names.
                if (namesArray[i].Equals(name.Trim()))
                {
                    return true;
                }
            }
            // An empty list always gives false, so the first name checked is always kept.
            return false;
        }

        /// <summary>
        /// Get Mails and Job to user
        /// </summary>
        /// <param name="userName">Recepient User Name</param>
        /// <param name="fromDate">From Date to get documents</param>
        /// <param name="toDate">To Date to end documents</param>
        /// <param name="status">Documents Status, Read, Unread or All</param>
        /// <returns></returns>
        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate, MailStatus status)
        {
            // Starts empty and is returned as is when the procedure yields no rows, so callers
            // never receive null.
            List<MailObject> mailList = new List<MailObject>();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;

            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Lists the workflow transactions addressed to a user within a date range, filtered by
            // read state. The same procedure name is used by the overload below with many more
            // parameters.
            _cmdCommand.CommandText = "Pkg_DMS.DBP_GetTrans";

            OracleDataReader dr;

            OracleParameter param1 = _cmdCommand.Parameters.Add("P_FromDate", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = fromDate;

            OracleParameter param2 = _cmdCommand.Parameters.Add("P_ToDate", OracleType.VarChar);
            param2.Direction = ParameterDirection.Input;
            param2.Value = toDate;

            OracleParameter param3 = _cmdCommand.Parameters.Add("P_Username", OracleType.VarChar);
            param3.Direction = ParameterDirection.Input;
            param3.Value = userName;

            OracleParameter param4 = _cmdCommand.Parameters.Add("P_Status", OracleType.Number);
            param4.Direction = ParameterDirection.Input;
            // The enum is sent as its number: All is -1, Read is 1, UnRead is 2. Filtering on
            // these values is up to the procedure.
            param4.Value = (int)status;

            // The ref cursor output is what ExecuteReader exposes as rows. Without it the reader
            // would have nothing to read.
            OracleParameter param5 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            param5.Direction = ParameterDirection.Output;
            param5.Value = null;

            try
            {
                _conConnection.Open();
                // The reader runs on _conConnection, which stays open until the finally block
                // closes it after the loop.
                dr = _cmdCommand.ExecuteReader();

                // The HasRows check only guards the loop; Read would return false on an empty
                // result anyway.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        MailObject newMail = new MailObject();
                        // Each column is converted individually. A missing column or a value
                        // Convert cannot handle, such as a non-date in CreationDate, raises an
                        // exception that propagates to the caller.
                        newMail.MailNo = Convert.ToInt32(dr["MailNo"]);
                        // The "From" column fills CreatedBy, while "MailReceivedFrom" below fills
                        // MailFrom. The property names do not match the column names one to one.
                        newMail.CreatedBy = Convert.ToString(dr["From"]);
                        newMail.Subject = Convert.ToString(dr["Subject"]);
                        newMail.CreationDate = Convert.ToDateTime(dr["CreationDate"]);
                        newMail.MailDate = Convert.ToDateTime(dr["MailDate"]);
                        newMail.MailFrom = Convert.ToString(dr["MailReceivedFrom"]);
                        newMail.SegmentCode = Convert.ToString(dr["SegmentCode"]);
                        // The numeric Status column is cast to this class's MailStatus enum. The
                        // separate MailStatus column below is cast to MailObject.MailAction, so
                        // the two represent different things despite similar names.
                        newMail.Status = (Mail.MailStatus)Convert.ToInt32(dr["Status"]);
                        newMail.ReceivedBy = Convert.ToString(dr["ReceivedBy"]);
                        newMail.TransactionID = Convert.ToString(dr["TransID"]);
                        newMail.MailStatus = (MailObject.MailAction)Convert.ToInt32(dr["MailStatus"]);
                        newMail.ParentTransaction = Convert.ToString(dr["ParentTransID"]);
                        mailList.Add(newMail);
                    }
                }

                // The reader is closed before the finally block closes the connection. It is
                // closed only on the success path.
                dr.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and failure and closes the connection if it is in any state
                // other than Closed, so an exception does not leave it open.
                if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }

            return mailList;
        }
        
        /// <summary>
        /// Search for user side mails from database  with all arguments
        /// </summary>
        /// <param name="userName">Logged in Username</param>
        /// <param name="fromDate">From Mail Date</param>
        /// <param name="toDate">To Mail Date</param>
        /// <param name="segmentNo">Mail Segment Number</param>
        /// <param name="mailSubject">Word of mail subject to search</param>
        /// <param name="fromSender">Sender of mail</param>
        /// <param name="toRecipent">Recipent of mail</param>
        /// <param name="details">Word of mail details to search</param>
        /// <param name="archivedFromDate">From Archive Date</param>
        /// <param name="archivedToDate">To Archive Date</param>
        /// <param name="mailFromDate">From Mail Date</param>
        /// <param name="mailToDate">To Mail Date</param>
        /// <param name="status">Mail Status Read or Unread</param>
        /// <param name="ActionFromDate">From ACtion Date</param>
        /// <param name="ActionToDate">To Action Date</param>
        /// <returns></returns>
        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate, string segmentNo, string mailSubject,
                                                string fromSender, string toRecipent, string details, string archivedFromDate, string archivedToDate,
                                                string mailFromDate, string mailToDate, MailStatus status, string ActionFromDate, string ActionToDate)
        {
            // Extended search over the same procedure. It adds filters on segment, subject,
            // sender, recipient, details, archive dates, mail dates and action dates, and fills
            // MailStatusDate, which the short overload does not set.
            List<MailObject> mailList = new List<MailObject>();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;

            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Same procedure name as the short overload but with a different parameter set. The
            // database must accept both sets, presumably through defaults or an overloaded
            // procedure; this code does not show which.
            _cmdCommand.CommandText = "Pkg_DMS.DBP_GetTrans";

            OracleDataReader dr;

            OracleParameter param1 = _cmdCommand.Parameters.Add("P_FromDate", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = fromDate;

            OracleParameter param2 = _cmdCommand.Parameters.Add("P_ToDate", OracleType.VarChar);
            param2.Direction = ParameterDirection.Input;
            param2.Value = toDate;

            // Action dates are added before the username and status, unlike the short overload.
            // Because each parameter is named, the order in which they are added does not
            // determine which argument they fill.
            OracleParameter param9 = _cmdCommand.Parameters.Add("P_ActionFromDate", OracleType.VarChar);
            param9.Direction = ParameterDirection.Input;
            param9.Value = ActionFromDate;

            OracleParameter param10 = _cmdCommand.Parameters.Add("P_ActionToDate", OracleType.VarChar);
            param10.Direction = ParameterDirection.Input;
            param10.Value = ActionToDate;

            OracleParameter param3 = _cmdCommand.Parameters.Add("P_Username", OracleType.VarChar);
            param3.Direction = ParameterDirection.Input;
            param3.Value = userName;

            OracleParameter param4 = _cmdCommand.Parameters.Add("P_Status", OracleType.Number);
            param4.Direction = ParameterDirection.Input;
            param4.Value = (int)status;

            // All filter values, including dates and the segment number, are sent as VarChar. The
            // procedure interprets them, and an empty or null value is passed through as given.
            OracleParameter param5 = _cmdCommand.Parameters.Add("P_SEGMENTNO", OracleType.VarChar);
            param5.Direction = ParameterDirection.Input;
            param5.Value = segmentNo;

            OracleParameter param6 = _cmdCommand.Parameters.Add("P_OUTSUB", OracleType.VarChar);
            param6.Direction = ParameterDirection.Input;
            param6.Value = mailSubject;

            OracleParameter param7 = _cmdCommand.Parameters.Add("P_SENDER", OracleType.VarChar);
            param7.Direction = ParameterDirection.Input;
            param7.Value = fromSender;

            OracleParameter param8 = _cmdCommand.Parameters.Add("P_RECIPENT", OracleType.VarChar);
            param8.Direction = ParameterDirection.Input;
            param8.Value = toRecipent;

            OracleParameter param11 = _cmdCommand.Parameters.Add("P_DETAILS", OracleType.VarChar);
            param11.Direction = ParameterDirection.Input;
            param11.Value = details;

            OracleParameter param12 = _cmdCommand.Parameters.Add("P_ARCHIVEDFROMDATE", OracleType.VarChar);
            param12.Direction = ParameterDirection.Input;
            param12.Value = archivedFromDate;

            OracleParameter param13 = _cmdCommand.Parameters.Add("P_ARCHIVEDTODATE", OracleType.VarChar);
            param13.Direction = ParameterDirection.Input;
            param13.Value = archivedToDate;

            OracleParameter param14 = _cmdCommand.Parameters.Add("P_MAILFROMDATE", OracleType.VarChar);
            param14.Direction = ParameterDirection.Input;
            param14.Value = mailFromDate;

            OracleParameter param15 = _cmdCommand.Parameters.Add("P_MAILTODATE", OracleType.VarChar);
            param15.Direction = ParameterDirection.Input;
            param15.Value = mailToDate;

            OracleParameter param16 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            param16.Direction = ParameterDirection.Output;
            param16.Value = null;

            try
            {
                _conConnection.Open();
                dr = _cmdCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        MailObject newMail = new MailObject();
                        newMail.MailNo = Convert.ToInt32(dr["MailNo"]);
                        newMail.CreatedBy = Convert.ToString(dr["From"]);
                        newMail.Subject = Convert.ToString(dr["Subject"]);
                        newMail.CreationDate = Convert.ToDateTime(dr["CreationDate"]);
                        newMail.MailDate = Convert.ToDateTime(dr["MailDate"]);
                        newMail.MailFrom = Convert.ToString(dr["MailReceivedFrom"]);
                        newMail.SegmentCode = Convert.ToString(dr["SegmentCode"]);
                        newMail.Status = (Mail.MailStatus)Convert.ToInt32(dr["Status"]);
                        newMail.ReceivedBy = Convert.ToString(dr["ReceivedBy"]);
                        newMail.TransactionID = Convert.ToString(dr["TransID"]);
                        newMail.MailStatus = (MailObject.MailAction)Convert.ToInt32(dr["MailStatus"]);
                        // The status date is read as a string, not converted to DateTime, so its
                        // format is whatever the procedure returns.
                        newMail.MailStatusDate = Convert.ToString(dr["MAIL_STATUS_DATE"]);
                        newMail.ParentTransaction =  Convert.ToString(dr["ParentTransID"]);

                        mailList.Add(newMail);
                    }
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }

            return mailList;
        }

        /// <summary>
        /// Sets the read state of one transaction through Pkg_DMS.DBP_UpdateMailTransStatus and
        /// sends the enum as its number. No value is excluded here, so All would be sent as -1.
        /// </summary>
        public void UpdateMailTransStatus(int transID, MailStatus mailStatus)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;

            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_UpdateMailTransStatus";

            OracleParameter param1 = _cmdCommand.Parameters.Add("P_TransID", OracleType.Number);
            param1.Direction = ParameterDirection.Input;
            param1.Value = transID;

            OracleParameter param2 = _cmdCommand.Parameters.Add("P_Status", OracleType.Number);
            param2.Direction = ParameterDirection.Input;
            param2.Value = (int)mailStatus;

            try
            {
                // This method wraps execution in try/finally, like the reader methods, so the
                // connection is closed even when the procedure fails.
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }
        }

        /// <summary>
        /// Returns sent inward mails by specific user
        /// </summary>
        /// <param name="fromDate">From Mail Date</param>
        /// <param name="toDate">To Mail Date</param>
        /// <param name="userName">Mail Creator Username</param>
        /// <returns></returns>
        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType, string segmentNo, string mailSubject, string fromSender, string toRecipent, string details,
                                                string archivedFromDate, string archivedToDate, string mailFromDate, string mailToDate)
        {
            // Lists mails a user sent, with the same search filters as the extended
            // GetUserSideMail, through DBPKG_USERSIDE.DBP_GetSentDmsMails. Each row's recipients
            // are resolved to display names with one extra database call per recipient.
            List<MailObject> mailList = new List<MailObject>();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;

            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_GetSentDmsMails";

            OracleDataReader dr;

            OracleParameter param1 = _cmdCommand.Parameters.Add("P_FROMDATE", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = fromDate;

            OracleParameter param2 = _cmdCommand.Parameters.Add("P_TODATE", OracleType.VarChar);
            param2.Direction = ParameterDirection.Input;
            param2.Value = toDate;

            OracleParameter param3 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            param3.Direction = ParameterDirection.Input;
            param3.Value = userName;

            OracleParameter param4 = _cmdCommand.Parameters.Add("P_MailType", OracleType.Number);
            param4.Direction = ParameterDirection.Input;
            // The mail type enum is sent as its underlying number.
            param4.Value = (int)mailType;


            OracleParameter param5 = _cmdCommand.Parameters.Add("P_SEGMENTNO", OracleType.VarChar);
            param5.Direction = ParameterDirection.Input;
            param5.Value = segmentNo;

            OracleParameter param6 = _cmdCommand.Parameters.Add("P_OUTSUB", OracleType.VarChar);
            param6.Direction = ParameterDirection.Input;
            param6.Value = mailSubject;

            OracleParameter param7 = _cmdCommand.Parameters.Add("P_SENDER", OracleType.VarChar);
            param7.Direction = ParameterDirection.Input;
            param7.Value = fromSender;

            OracleParameter param8 = _cmdCommand.Parameters.Add("P_RECIPENT", OracleType.VarChar);
            param8.Direction = ParameterDirection.Input;
            param8.Value = toRecipent;

            OracleParameter param9 = _cmdCommand.Parameters.Add("P_DETAILS", OracleType.VarChar);
            param9.Direction = ParameterDirection.Input;
            param9.Value = details;

            OracleParameter param10 = _cmdCommand.Parameters.Add("P_ARCHIVEDFROMDATE", OracleType.VarChar);
            param10.Direction = ParameterDirection.Input;
            param10.Value = archivedFromDate;

            OracleParameter param11 = _cmdCommand.Parameters.Add("P_ARCHIVEDTODATE", OracleType.VarChar);
            param11.Direction = ParameterDirection.Input;
            param11.Value = archivedToDate;

            OracleParameter param12 = _cmdCommand.Parameters.Add("P_MAILFROMDATE", OracleType.VarChar);
            param12.Direction = ParameterDirection.Input;
            param12.Value = mailFromDate;

            OracleParameter param13 = _cmdCommand.Parameters.Add("P_MAILTODATE", OracleType.VarChar);
            param13.Direction = ParameterDirection.Input;
            param13.Value = mailToDate;

            OracleParameter param14 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            param14.Direction = ParameterDirection.Output;
            param14.Value = null;

            try
            {
                _conConnection.Open();
                dr = _cmdCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // The resolved names for the current row are built up here. The string is
                        // reset for every row, so names never carry over between mails.
                        string strResult="";
                        MailObject newMail = new MailObject();
                        // ToUsernames is a comma-separated list of recipient usernames. Each entry
                        // is resolved separately, and the entries are not trimmed.
                        string[] values = Convert.ToString(dr["ToUsernames"]).Split(',');
                        for (int i = 0; i < values.Length; i++)
                        {
                            // GetContact_EmployeeName uses its own local connection, not
                            // _conConnection. That matters because _conConnection is still serving
                            // the open reader here. Every name costs one extra database call.
                            strResult += "," + GetContact_EmployeeName(values[i]);
                        }
                        newMail.MailNo = Convert.ToInt32(dr["MailNo"]);
                        newMail.Subject = Convert.ToString(dr["Subject"]);
                        newMail.CreationDate = Convert.ToDateTime(dr["CreationDate"]);
                        newMail.MailDate = Convert.ToDateTime(dr["MailDate"]);
                        // Every name was prefixed with a comma, so the leading one is removed.
                        // Example: ["u1", "u2"] builds ",Ann,Bob", which becomes "Ann,Bob". The
                        // resolved names are stored in MailFrom, which for sent mail holds
                        // recipients.
                        newMail.MailFrom = strResult.TrimStart(',');
                        newMail.SegmentCode = Convert.ToString(dr["SegmentCode"]);
                        newMail.ReceivedBy = Convert.ToString(dr["ReceivedBy"]);
                        newMail.TransactionID = Convert.ToString(dr["TransID"]);
                        // Here the "From" column fills SenderName, whereas in GetUserSideMail the
                        // same column fills CreatedBy.
                        newMail.SenderName = Convert.ToString(dr["From"]);
                        // The sent-mail procedure names this column "ParentTransaction", while the
                        // received-mail procedure uses "ParentTransID".
                        newMail.ParentTransaction = Convert.ToString(dr["ParentTransaction"]);

                        mailList.Add(newMail);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }

            return mailList;
        }



        /// <summary>
        /// Resolves one email username to a display name or contact string through
        /// DBPKG_USERSIDE.GET_NAME_CONTACT. It keeps its connection and command in locals, so it
        /// can run while another method of this instance has a reader open on the shared
        /// connection.
        /// </summary>
        public string GetContact_EmployeeName(string sEmailUsername)
        {
            OracleConnection conn;
            OracleCommand cmd;
            string strContactName;
            conn = new OracleConnection();
            cmd = new OracleCommand();
            cmd.CommandType = CommandType.StoredProcedure;

            conn.ConnectionString = _ConnectionString;

            cmd.CommandText = "DBPKG_USERSIDE.GET_NAME_CONTACT";
            OracleParameter param1 = cmd.Parameters.Add("p_email_username", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sEmailUsername;

            // Output strings need a declared size; 5000 is the maximum length of text this call
            // can return.
            OracleParameter param3 = cmd.Parameters.Add("p_name_contact", OracleType.VarChar, 5000);
            param3.Direction = ParameterDirection.Output;
            param3.Value = null;

            // The connection is opened before being assigned to the command. This works because
            // both steps are complete before ExecuteNonQuery.
            conn.Open();

            cmd.Connection = conn;

            cmd.ExecuteNonQuery();

            // The output value is converted with ToString before the connection is closed. The
            // caller always receives a string, never a provider value.
            strContactName = param3.Value.ToString();

            conn.Close();

            return strContactName;

        }
        /// <summary>
        /// Returns sent inward mails by specific user
        /// </summary>
        /// <param name="fromDate">From Mail Date</param>
        /// <param name="toDate">To Mail Date</param>
        /// <param name="userName">Mail Creator Username</param>
        /// <returns></returns>
        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType)
        {
            // Short form of the sent-mail listing: dates, user and mail type only. It skips the
            // name resolution that the extended overload performs.
            List<MailObject> mailList = new List<MailObject>();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;

            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_GetSentDmsMails";

            OracleDataReader dr;

            OracleParameter param1 = _cmdCommand.Parameters.Add("P_FROMDATE", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = fromDate;

            OracleParameter param2 = _cmdCommand.Parameters.Add("P_TODATE", OracleType.VarChar);
            param2.Direction = ParameterDirection.Input;
            param2.Value = toDate;

            OracleParameter param3 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            param3.Direction = ParameterDirection.Input;
            param3.Value = userName;

            OracleParameter param4 = _cmdCommand.Parameters.Add("P_MailType", OracleType.Number);
            param4.Direction = ParameterDirection.Input;
            param4.Value = (int)mailType;


            OracleParameter param5 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            param5.Direction = ParameterDirection.Output;
            param5.Value = null;

            try
            {
                _conConnection.Open();
                dr = _cmdCommand.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        MailObject newMail = new MailObject();
                        newMail.MailNo = Convert.ToInt32(dr["MailNo"]);
                        newMail.Subject = Convert.ToString(dr["Subject"]);
                        newMail.CreationDate = Convert.ToDateTime(dr["CreationDate"]);
                        newMail.MailDate = Convert.ToDateTime(dr["MailDate"]);
                        // Unlike the extended overload, MailFrom receives the raw comma-separated
                        // ToUsernames value, not resolved display names.
                        newMail.MailFrom = Convert.ToString(dr["ToUsernames"]);
                        newMail.SegmentCode = Convert.ToString(dr["SegmentCode"]);
                        newMail.ReceivedBy = Convert.ToString(dr["ReceivedBy"]);
                        newMail.TransactionID = Convert.ToString(dr["TransID"]);
                        newMail.SenderName = Convert.ToString(dr["From"]);
                        newMail.ParentTransaction = Convert.ToString(dr["ParentTransaction"]);

                        mailList.Add(newMail);
                    }
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }

            return mailList;
        }

        /// <summary>
        /// Calls PKG_DMS.dbp_del_last_att_searial for one document identifier, passed as VarChar.
        /// What counts as the last attachment serial is decided by the procedure.
        /// </summary>
        public void DeleteLastAttachmentSerial(string documentID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_del_last_att_searial";

            OracleParameter param1 = new OracleParameter("P_documentID", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = documentID;
            _cmdCommand.Parameters.Add(param1);

            // Opened explicitly because this is a non-query call; unlike Fill, ExecuteNonQuery
            // requires an open connection.
            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();
        }

        

        /// <summary>
        /// Returns the employees that PKG_DMS.DBP_GET_EMPLOYEES_GROUPS lists for the given group
        /// identifiers. These are passed as one VarChar string in whatever list format the
        /// procedure parses.
        /// </summary>
        public DataTable getGroupUsers(string groupIds)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_EMPLOYEES_GROUPS";

            OracleParameter param1 = new OracleParameter("P_GROUP_ID", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = groupIds;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            param2.Value = null;
            _cmdCommand.Parameters.Add(param2);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Sends a single string of transaction identifiers to PKG_DMS.DBP_UPDATE_MAIL_STATUS in
        /// one call. Several transactions can therefore be updated in one database round trip, and
        /// the procedure parses the list.
        /// </summary>
        public void SetMailStatusIsClosed(string sTransIDs)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_UPDATE_MAIL_STATUS";

            OracleParameter param1 = new OracleParameter("P_Tran_IDs", OracleType.VarChar);
            param1.Direction = ParameterDirection.Input;
            param1.Value = sTransIDs;
            _cmdCommand.Parameters.Add(param1);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();
        }

        /// <summary>
        /// Get mail History
        /// </summary>
        /// <param name="nMailNo"></param>
        /// <returns></returns>
        public DataTable GetMailHistory(int nMailNo)
        {
            // Returns the history rows that PKG_DMS.DBP_GET_MAIL_HISTORY yields for a mail number,
            // using the same cursor and Fill pattern as getMail. Fill opens and closes the
            // connection.
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_MAIL_HISTORY";

            OracleParameter Param1 = new OracleParameter("P_MAIL_NO", OracleType.Number);
            Param1.Direction = ParameterDirection.Input;
            Param1.Value = nMailNo;
            _cmdCommand.Parameters.Add(Param1);

            OracleParameter Param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            Param2.Direction = ParameterDirection.Output;
            Param2.Value = null;
            _cmdCommand.Parameters.Add(Param2);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        ///  Copy Attachments from one Document to another
        /// </summary>
        /// <param name="old_doc_id"></param>
        /// <param name="new_doc_id"></param>
        public void copy_mail_attachments(int old_doc_id, int new_doc_id)
        {
            // Copies the attachments of one document to another through
            // PKG_DMS.DBP_COPY_MAIL_ATTACHMENTS. Both identifiers are sent as numbers and nothing
            // is returned.
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_COPY_MAIL_ATTACHMENTS";

            OracleParameter Param1 = new OracleParameter("P_OLD_DOC_ID", OracleType.Number);
            Param1.Direction = ParameterDirection.Input;
            Param1.Value = old_doc_id;
            _cmdCommand.Parameters.Add(Param1);

            OracleParameter Param2 = new OracleParameter("P_NEW_DOC_ID", OracleType.Number);
            Param2.Direction = ParameterDirection.Input;
            Param2.Value = new_doc_id;
            _cmdCommand.Parameters.Add(Param2);

            // A non-query call, so the connection is opened explicitly and closed immediately
            // after.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Looks up contact data for an email address through PKG_DMS.DBP_GET_CONTACTNAME. Unlike
        /// GetContact_EmployeeName, which returns one string from an output parameter, it returns
        /// the cursor's rows as a table.
        /// </summary>
        public DataTable GetContactName(string sEmail)
        {
            DataTable TBL = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_CONTACTNAME";

            OracleParameter Param1 = new OracleParameter("P_EMAIL", OracleType.VarChar);
            Param1.Direction = ParameterDirection.Input;
            Param1.Value = sEmail;
            _cmdCommand.Parameters.Add(Param1);

            OracleParameter Param2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            Param2.Direction = ParameterDirection.Output;
            Param2.Value = null;
            _cmdCommand.Parameters.Add(Param2);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(TBL);

            return TBL;
        }

        /// <summary>
        /// Asks PKG_DMS.DBP_CHECKMAILCOPY for a count related to a document and returns it. The
        /// number comes from the p_count output parameter, not from ExecuteNonQuery.
        /// </summary>
        public int CheckMailcopies(int p_document_ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_CHECKMAILCOPY";

            OracleParameter Param1 = _cmdCommand.Parameters.Add(new OracleParameter("P_DOCUMENT_ID", OracleType.Number));
            Param1.Direction = ParameterDirection.Input;
            Param1.Value = p_document_ID;

            // The output parameter is given no initial value because the procedure supplies it.
            // Numeric outputs need no size.
            OracleParameter Param4 = _cmdCommand.Parameters.Add(new OracleParameter("p_count", OracleType.Number));
            Param4.Direction = ParameterDirection.Output;


            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();

            // Converted after the connection is closed, which works because the value was already
            // copied into the parameter during execution.
            return Convert.ToInt32(Param4.Value);
        }

    }
}
