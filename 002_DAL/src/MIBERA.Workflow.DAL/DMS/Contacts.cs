/*
 * Wraps the Pkg_DMS stored procedures for contact records: lookup by ID, filtered search, add,
 * update, delete, duplicate checks, collecting send addresses and filtering contacts by whether
 * they have an address. Each public method builds its own fresh connection, command and, in most
 * methods, adapter, and stores them in the shared instance fields. Dispose releases only the
 * objects left by the last call. Two calls running at once on one instance would overwrite each
 * other's fields. String inputs that are null or empty, and a fax number of -1, are turned into
 * database nulls only in the methods that check for them.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Contacts : IDisposable
    {
        OracleConnection connection;
        OracleCommand command;
        OracleDataAdapter dataAdapter;
        OracleDataReader dataReader;
        /// <summary>
        /// The connection string is read from DatabaseConfig once, when the instance is created,
        /// and every method builds its connection from this copy.
        /// </summary>
        string connectionString = DatabaseConfig.WorkflowDBConnectionString;

        public Contacts()
        {

        }

       /// <summary>
       /// Closes the connection before disposing it, then disposes the command, reader and adapter
       /// left by the last method call. Each field is set to null, so a second call finds nothing
       /// to release and does nothing.
       /// </summary>
       public void Dispose()
        {
            CloseConnection();

            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
            if (command != null)
            {
                command.Dispose();
                command = null;
            }
            if (dataReader != null)
            {
                dataReader.Dispose();
                dataReader = null;
            }
            
            if (dataAdapter != null)
            {
                dataAdapter.Dispose();
                dataAdapter = null;
            }
        }

        /// <summary>
        /// Acts only on a connection that exists and is not already closed. An
        /// InvalidOperationException from Close is swallowed, so cleanup in Dispose and in finally
        /// blocks does not raise a second error.
        /// </summary>
        public void CloseConnection()
        {
            if (connection != null && connection.State != ConnectionState.Closed)
            {
                try
                {
                    connection.Close();
                }
                catch (System.InvalidOperationException)
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Requires connection to be assigned already; each public method creates it before calling
        /// here. An already open connection is left as is.
        /// </summary>
        private void openConnection()
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
        }

        /// <summary>
        /// Get contact from the database
        /// </summary>
        /// <param name="contactID">this is an exact ID</param>
        public DataTable GetContact(int contactID)
        {
            // The table is named WDM_CONTACTS, and GetContacts gives its result the same name.
            DataTable dtbl = new DataTable("WDM_CONTACTS");

            // A fresh connection, command and adapter replace those held by the instance from any
            // earlier call, and Dispose later releases these.
            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsGet";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactID", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            prm.Value = contactID;
            command.Parameters.Add(prm);

            // The procedure returns its rows through this output ref cursor, which Fill reads into
            // dtbl.
            prm = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;
            command.Parameters.Add(prm);

            dataAdapter.SelectCommand = command;

            // Fill opens the closed connection itself and closes it again when done, so no
            // openConnection call is needed here. The CloseConnection after it only acts if the
            // connection is still open.
            dataAdapter.Fill(dtbl);

            CloseConnection();

            return dtbl;
        }

        /// <param name="name"> null or '' if not set</param>
        /// <param name="email"> null or '' if not set</param>
        /// <param name="faxNo">-1 if not set</param>
        public DataTable GetContacts(string name, string email, int faxNo, int sendByType)
        {
            DataTable dtbl = new DataTable("WDM_CONTACTS");

            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsGetAll";

            
            OracleParameter prm;

            prm = new OracleParameter("P_ContactName",OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            // A null and an empty name both reach the procedure as a database null, matching the
            // parameter docs' "not set".
            if (string.IsNullOrEmpty(name))
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = name;

            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactEmail", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            if (string.IsNullOrEmpty(email))
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = email;
            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactFax", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            // The fax number is passed unchanged, so a not-set value reaches the procedure as -1
            // rather than as a database null, unlike in AddContact and UpdateContact.
            prm.Value = faxNo;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_SendByType", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            prm.Value = sendByType;
            command.Parameters.Add(prm);


            prm = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;
            command.Parameters.Add(prm);

            dataAdapter.SelectCommand = command;

            dataAdapter.Fill(dtbl);

            CloseConnection();

            return dtbl;
        }
        
        /// <summary>
        /// Inserts a contact. An empty email and a fax number of -1 become database nulls, while
        /// name, description and createdBy are bound exactly as passed.
        /// </summary>
        public void AddContact(string name, string email, decimal faxNo,string description,string createdBy)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsAdd";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactName", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = name;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactEmail", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            if (string.IsNullOrEmpty(email))
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = email;
            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactFax", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            // -1 marks a missing fax number and is sent as a database null; any other value, 0
            // included, is stored as given.
            if (faxNo == -1)
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = faxNo;
            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactDesc", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = description;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_CreatedBy", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = createdBy;
            command.Parameters.Add(prm);

            // The connection is opened explicitly because ExecuteNonQuery, unlike Fill, does not
            // open it. The finally block closes it even when the procedure raises an error.
            openConnection();
            try { command.ExecuteNonQuery(); }
            finally { CloseConnection(); }
        }

        /// <summary>
        /// Asks the database whether the email and the fax number are already in use and reports
        /// each one separately. The email is bound as given, without mapping null or empty to a
        /// database null, and the decimal fax number is bound to a VarChar parameter.
        /// </summary>
        public void ContactExists(string email, decimal faxNo, out bool bEmail,out bool bFax)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.DBP_CONTACT_EXISTS";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactEmail", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = email ;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactFax", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = faxNo;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_Email_Exist", OracleType.Number);
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_Fax_Exist", OracleType.Number);
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;
            command.Parameters.Add(prm);

            openConnection();
            command.ExecuteNonQuery();
            // Both results start false, so a null output or a count of zero leaves them false.
            // Only a value above zero sets them: P_Email_Exist 2 and P_Fax_Exist 0 give bEmail
            // true and bFax false.
            bFax = false;
            bEmail = false;
            if (command.Parameters["P_Email_Exist"].Value != DBNull.Value)
            {
                if (Convert.ToInt32(command.Parameters["P_Email_Exist"].Value) > 0)
                {
                    bEmail = true;
                }
            }
            if (command.Parameters["P_Fax_Exist"].Value != DBNull.Value)
            {
                if (Convert.ToInt32(command.Parameters["P_Fax_Exist"].Value) > 0)
                {
                    bFax = true;
                }
            }
            CloseConnection();

        }

        /// <summary>
        /// Updates the contact identified by contactID, with the same null handling as AddContact.
        /// An empty email and a fax number of -1 become database nulls; name and description pass
        /// through as given.
        /// </summary>
        public void UpdateContact(int contactID, string name, string email, long faxNo, string description)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsUpdate";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactID", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            prm.Value = contactID;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactName", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = name;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactEmail", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            if (string.IsNullOrEmpty(email))
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = email;
            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactFax", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            if (faxNo == -1)
            {
                prm.Value = DBNull.Value;
            }
            else
            {
                prm.Value = faxNo;
            }
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_ContactDesc", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = description;
            command.Parameters.Add(prm);

            openConnection();
            try { command.ExecuteNonQuery(); }
            finally { CloseConnection(); }
        }

        /// <summary>
        /// Deletes the contact with the given ID. When keepConnectionOpen is true, the connection
        /// stays open after the delete, and the caller closes it later with CloseConnection or
        /// Dispose.
        /// </summary>
        public void DeleteContact(int contactID,bool keepConnectionOpen)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            dataAdapter = new OracleDataAdapter();

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsDelete";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactID", OracleType.Number);
            prm.Direction = ParameterDirection.Input;
            prm.Value = contactID;
            command.Parameters.Add(prm);

           
            openConnection();
            command.ExecuteNonQuery();
            if (!keepConnectionOpen)
                    CloseConnection();
        }

        /// <summary>
        /// Returns the email addresses or fax numbers of the listed contacts as one string.
        /// contactCsvIDs goes to the procedure as a single VarChar value, and the method reads the
        /// result rows through a data reader instead of an adapter.
        /// </summary>
        public string GetContactsSendAddres(string contactCsvIDs, SendType sendType)
        {
            connection = new OracleConnection();
            command = new OracleCommand();
            string sendAddress= string.Empty; 
            string fieldName = string.Empty;

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsGetFaxesEmails";

            OracleParameter prm;

            prm = new OracleParameter("P_ContactIDs", OracleType.VarChar);
            prm.Direction = ParameterDirection.Input;
            prm.Value = contactCsvIDs;
            command.Parameters.Add(prm);

            prm = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;
            command.Parameters.Add(prm);

            openConnection();
            dataReader = command.ExecuteReader();
            // Any SendType other than Email reads the FAX_NUMBER column.
            fieldName = sendType == SendType.Email ? "EMAIL" : "FAX_NUMBER";
            
            if (dataReader.HasRows)
            {
                while (dataReader.Read())
                {
                    // Every value, the last one included, gets a trailing pipe: rows a@x and b@y
                    // give "a@x|b@y|". A null column turns into an empty string and so adds just
                    // "|". When there are no rows, the result is an empty string.
                    sendAddress += dataReader[fieldName] + "|";
                }
            }
            dataReader.Close();
            CloseConnection();
            return sendAddress;
        }

        /// <summary>
        /// Finds out whether contact has specified Email or FAX number depending of send type
        /// And builds a list of the contacts that have it
        /// </summary>
        /// <param name="contactsIDs">List of contact IDs</param>
        /// <returns>Comma separated IDs of the contacts having the address, like: 1,2</returns>
        public string FilterContacts(int[] contactsIDs, SendType sendType)
        {
            // Only a connection and a command are created here. The one command is executed once
            // per contact ID.
            connection = new OracleConnection();
            command = new OracleCommand();
            string filteredContactIDs = string.Empty;

            connection.ConnectionString = connectionString;
            command.Connection = connection;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "Pkg_DMS.dbp_WdmContactsChkSendAddress";

            OracleParameter prm;

            // The parameters are added once and reused for every contact; only P_ContactID and the
            // output value change inside the loop.
            prm = command.Parameters.Add(new OracleParameter("P_ContactID", OracleType.Number));
            prm.Direction = ParameterDirection.Input;

            prm = command.Parameters.Add(new OracleParameter("P_SendAddressType", OracleType.Number));
            prm.Direction = ParameterDirection.Input;
            // Email is sent to the procedure as address type 2, and every other send type as 1.
            prm.Value = sendType == SendType.Email ? 2 : 1;

            prm = command.Parameters.Add(new OracleParameter("P_HasSpecifiedAddress", OracleType.Number));
            prm.Direction = ParameterDirection.Output;
            prm.Value = null;

            // A single open connection serves all the per-contact calls in the loop.
            openConnection();
            for (int i = 0; i < contactsIDs.Length; i++)
            {
                command.Parameters["P_ContactID"].Value = contactsIDs[i];
                // The output is reset before each call, so a value from the previous contact
                // cannot carry over.
                command.Parameters["P_HasSpecifiedAddress"].Value = null;
                command.ExecuteNonQuery();
                if (command.Parameters["P_HasSpecifiedAddress"].Value != DBNull.Value)
                {
                    // Only an output of exactly 1 keeps the contact; a null, 0 or any other number
                    // drops it.
                    bool hasSpecifiedAddress = Convert.ToInt32(command.Parameters["P_HasSpecifiedAddress"].Value) == 1;
                    if (hasSpecifiedAddress)
                    {
                        filteredContactIDs = filteredContactIDs + contactsIDs[i] + ",";
                   }
                }

            }

            CloseConnection();
            // The trailing comma is removed at the end. For IDs 5, 7 and 9 where 5 and 9 qualify,
            // the string builds up as "5,9," and "5,9" is returned. An empty array or no matches
            // returns an empty string.
            return filteredContactIDs.TrimEnd(',');
        }
    }
}
