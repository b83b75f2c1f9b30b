/*
 * Calls stored procedures in the Oracle package PKG_FORM to add, update and delete form tabs and
 * forms, change a form's icon, and read a form's path. Each public method builds a new connection
 * and command, stores them in the shared fields _conConnection and _cmdCommand, adds named input
 * parameters, opens the connection, runs the procedure and closes it again. The shared fields are
 * overwritten on every call, so an instance serves one call at a time. updateForm runs two
 * procedures in one local transaction. deleteForm runs inside a transaction that the caller
 * supplies.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.FormBuilder
{
    public class FormControls
    {
        public FormControls()
        {
        }
        /// <summary>
        /// Replaced at the start of every method, so after a call it holds the last connection that
        /// was used.
        /// </summary>
        OracleConnection _conConnection;
        /// <summary>
        /// Like the connection field, this is reassigned on each call. updateForm replaces it once
        /// more partway through.
        /// </summary>
        OracleCommand _cmdCommand;
        /// <summary>
        /// Read from DatabaseConfig when the instance is constructed. Each method copies it onto
        /// the new connection it builds.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        #region Forms
        /// <summary>
        /// Creates a tab on the form identified by formCode through dbp_addTab. The user name is
        /// sent as P_CreatedBy, and nothing is returned.
        /// </summary>
        public void addTab(int formCode, string tabName, string userName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_addTab";

            OracleParameter code = new OracleParameter("P_FormCode", OracleType.Number);
            code.Direction = ParameterDirection.Input;
            code.Value = formCode;
            _cmdCommand.Parameters.Add(code);

            OracleParameter tabname = new OracleParameter("P_TabName", OracleType.VarChar);
            tabname.Direction = ParameterDirection.Input;
            tabname.Value = tabName;
            _cmdCommand.Parameters.Add(tabname);

            OracleParameter createdBy = new OracleParameter("P_CreatedBy", OracleType.VarChar);
            createdBy.Direction = ParameterDirection.Input;
            createdBy.Value = userName;
            _cmdCommand.Parameters.Add(createdBy);

            // The connection stays open only for the single ExecuteNonQuery call and is closed
            // right after it.
            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();

        }
        /// <summary>
        /// Renames the tab identified by tabCode and formCode through dbp_updateTab. The acting
        /// user is passed as P_UserName, and the four parameters are added in a different order
        /// from addTab.
        /// </summary>
        public void updateTab(int tabCode, int formCode, string tabName, string userName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_updateTab";

            OracleParameter tabname = new OracleParameter("P_TabName", OracleType.VarChar);
            tabname.Direction = ParameterDirection.Input;
            tabname.Value = tabName;
            _cmdCommand.Parameters.Add(tabname);

            OracleParameter modifiedBy = new OracleParameter("P_UserName", OracleType.VarChar);
            modifiedBy.Direction = ParameterDirection.Input;
            modifiedBy.Value = userName;
            _cmdCommand.Parameters.Add(modifiedBy);


            OracleParameter tabID = new OracleParameter("P_TabCode", OracleType.Number);
            tabID.Direction = ParameterDirection.Input;
            tabID.Value = tabCode;
            _cmdCommand.Parameters.Add(tabID);

            OracleParameter formID = new OracleParameter("P_FormCode", OracleType.Number);
            formID.Direction = ParameterDirection.Input;
            formID.Value = formCode;
            _cmdCommand.Parameters.Add(formID);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();

        }
        /// <summary>
        /// Removes the tab matched by both tabCode and formCode through dbp_deleteTab, on its own
        /// connection with no explicit transaction.
        /// </summary>
        public void deleteTab(int tabCode, int formCode)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_deleteTab";

            OracleParameter tabID = new OracleParameter("P_TabCode", OracleType.Number);
            tabID.Direction = ParameterDirection.Input;
            tabID.Value = tabCode;
            _cmdCommand.Parameters.Add(tabID);

            OracleParameter formID = new OracleParameter("P_FormCode", OracleType.Number);
            formID.Direction = ParameterDirection.Input;
            formID.Value = formCode;
            _cmdCommand.Parameters.Add(formID);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();

        }

        /// <summary>
        /// Inserts a form record through dbp_addForm. FormID is supplied by the caller as P_CODE
        /// rather than read back from the database, and nLang is sent as the number P_Lang. All
        /// eight parameters are always bound, including url and iconPath.
        /// </summary>
        public void addForm(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url
            , string iconPath)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_addForm";

            OracleParameter code = new OracleParameter("P_CODE", OracleType.Number);
            code.Direction = ParameterDirection.Input;
            code.Value = FormID;
            _cmdCommand.Parameters.Add(code);

            OracleParameter name = new OracleParameter("P_NAME", OracleType.VarChar);
            name.Direction = ParameterDirection.Input;
            name.Value = Name;
            _cmdCommand.Parameters.Add(name);

            OracleParameter name2 = new OracleParameter("P_NAME2", OracleType.VarChar);
            name2.Direction = ParameterDirection.Input;
            name2.Value = Name2;
            _cmdCommand.Parameters.Add(name2);

            OracleParameter description = new OracleParameter("P_DESCRIPTION", OracleType.VarChar);
            description.Direction = ParameterDirection.Input;
            description.Value = Description;
            _cmdCommand.Parameters.Add(description);

            OracleParameter createdby = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            createdby.Direction = ParameterDirection.Input;
            createdby.Value = CreatedBy;
            _cmdCommand.Parameters.Add(createdby);

            OracleParameter lang = new OracleParameter("P_Lang", OracleType.Number);
            lang.Direction = ParameterDirection.Input;
            lang.Value = nLang;
            _cmdCommand.Parameters.Add(lang);

            OracleParameter parUrl = new OracleParameter("P_URL", OracleType.VarChar);
            parUrl.Direction = ParameterDirection.Input;
            parUrl.Value = url;
            _cmdCommand.Parameters.Add(parUrl);

            OracleParameter icon = new OracleParameter("P_IconPath", OracleType.VarChar);
            icon.Direction = ParameterDirection.Input;
            icon.Value = iconPath;
            _cmdCommand.Parameters.Add(icon);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();
        }

        /// <summary>
        /// Updates the form through dbp_updateForm and then runs dbp_updateFormTab for the same
        /// FormID. Both calls share one transaction, so their changes are committed together or not
        /// at all.
        /// </summary>
        public void updateForm(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url
            , string iconPath)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_updateForm";

            OracleParameter code = new OracleParameter("P_CODE", OracleType.Number);
            code.Direction = ParameterDirection.Input;
            code.Value = FormID;
            _cmdCommand.Parameters.Add(code);

            OracleParameter name = new OracleParameter("P_NAME", OracleType.VarChar);
            name.Direction = ParameterDirection.Input;
            name.Value = Name;
            _cmdCommand.Parameters.Add(name);

            OracleParameter name2 = new OracleParameter("P_NAME2", OracleType.VarChar);
            name2.Direction = ParameterDirection.Input;
            name2.Value = Name2;
            _cmdCommand.Parameters.Add(name2);

            OracleParameter description = new OracleParameter("P_DESCRIPTION", OracleType.VarChar);
            description.Direction = ParameterDirection.Input;
            description.Value = Description;
            _cmdCommand.Parameters.Add(description);

            OracleParameter createdby = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            createdby.Direction = ParameterDirection.Input;
            try
            {
                createdby.Value = CreatedBy;
            }
            catch (Exception)
            {
                createdby.Value = "";
            }
            _cmdCommand.Parameters.Add(createdby);

            OracleParameter lang = new OracleParameter("P_Lang", OracleType.Number);
            lang.Direction = ParameterDirection.Input;
            lang.Value = nLang;
            _cmdCommand.Parameters.Add(lang);

            OracleParameter parUrl = new OracleParameter("P_URL", OracleType.VarChar);
            parUrl.Direction = ParameterDirection.Input;
            parUrl.Value = url;
            _cmdCommand.Parameters.Add(parUrl);
            
            // When iconPath is null or empty, no P_IconPath parameter is added. The procedure is
            // then called with seven parameters instead of eight.
            if (!string.IsNullOrEmpty(iconPath))
            {
                OracleParameter icon = new OracleParameter("P_IconPath", OracleType.VarChar);
                icon.Direction = ParameterDirection.Input;
                icon.Value = iconPath;
                _cmdCommand.Parameters.Add(icon);
            }

            if (_conConnection.State != ConnectionState.Open)
                _conConnection.Open();
            // The transaction is started on the connection that was just opened. Both commands
            // must be attached to it before they execute.
            OracleTransaction transaction = _conConnection.BeginTransaction();
            try
            {
                _cmdCommand.Transaction = transaction;
                _cmdCommand.ExecuteNonQuery();


                // A new command is needed because the first one still holds the eight form
                // parameters. dbp_updateFormTab receives only P_CODE.
                _cmdCommand = new OracleCommand();

                _cmdCommand.Connection = _conConnection;
                _cmdCommand.Transaction = transaction;
                _cmdCommand.CommandType = CommandType.StoredProcedure;
                _cmdCommand.CommandText = "PKG_FORM.dbp_updateFormTab";

                // Binds the same FormID that was passed to dbp_updateForm, so the tab procedure
                // works on the form that was just updated.
                OracleParameter code2 = new OracleParameter("P_CODE", OracleType.Number);
                code2.Direction = ParameterDirection.Input;
                code2.Value = FormID;
                _cmdCommand.Parameters.Add(code2);

                _cmdCommand.ExecuteNonQuery();
                // Commit is reached only if both ExecuteNonQuery calls succeed. If either throws,
                // control goes straight to the finally block without committing.
                transaction.Commit();
            }
            finally
            {
                // Runs on success and on failure alike, so the connection is closed even when an
                // exception propagates to the caller.
                if (_conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }
        }

        /// <summary>
        /// Runs dbp_deleteForm as part of the caller's transaction. Committing or rolling back is
        /// left to the caller, and trans must not be null because trans.Connection is read. The
        /// code string is bound to a Number parameter.
        /// </summary>
        public void deleteForm(string code, OracleTransaction trans)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_deleteForm";

            OracleParameter parCode = new OracleParameter("P_CODE", OracleType.Number);
            parCode.Direction = ParameterDirection.Input;
            parCode.Value = code;
            _cmdCommand.Parameters.Add(parCode);

            _conConnection.Open();

            // From here the command executes on trans.Connection within trans, not on the
            // connection built above.
            _cmdCommand.Connection = trans.Connection;
            _cmdCommand.Transaction = trans;
            // The finally block closes only this method's own connection. The caller's connection
            // and transaction are left open.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Sets only the icon path of the form identified by formID through dbp_UpdateFormIcon. It
        /// uses the parameter name P_FormID, where the other form procedures use P_CODE.
        /// </summary>
        public void UpdateFormIcon(int formID, string iconPath)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_UpdateFormIcon";

            // Parameters.Add returns the parameter it added, so its direction and value are set
            // after it joins the collection.
            OracleParameter parFormID = _cmdCommand.Parameters.Add(new OracleParameter("P_FormID", OracleType.Number));
            parFormID.Direction = ParameterDirection.Input;
            parFormID.Value = formID;

            OracleParameter parIconPath = _cmdCommand.Parameters.Add(new OracleParameter("P_IconPath", OracleType.VarChar));
            parIconPath.Direction = ParameterDirection.Input;
            parIconPath.Value = iconPath;

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();
        }

        /// <summary>
        /// Reads a form's path by having dbp_GetFormPath return a ref cursor, which an
        /// OracleDataAdapter loads into a DataTable. The result is the first column of the first
        /// row, or an empty string when the cursor has no rows.
        /// </summary>
        public string GetFormPath(int formID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            OracleDataAdapter adapt = new OracleDataAdapter();
            DataTable tb = new DataTable();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetFormPath";

            OracleParameter param = new OracleParameter("P_FORM_ID", OracleType.Number);
            param.Direction = ParameterDirection.Input;
            param.Value = formID;
            _cmdCommand.Parameters.Add(param);

            // This output cursor parameter is how the procedure hands back its rows. The adapter
            // reads them from it during Fill.
            OracleParameter param1 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param1.Direction = ParameterDirection.Output;
            param1.Value = null;
            _cmdCommand.Parameters.Add(param1);

            _conConnection.Open();

            adapt.SelectCommand = _cmdCommand;
            // Fill runs the select command and copies every row of the returned cursor into tb.
            // The connection was opened beforehand, and it is closed explicitly right after Fill.
            adapt.Fill(tb);

            _conConnection.Close();

            string retPath = string.Empty;

            // Any rows after the first are ignored. For a row whose first cell is DBNull, ToString
            // gives an empty string, so both the null case and the no-row case return "".
            if (tb.Rows.Count > 0)
            {
                retPath = tb.Rows[0][0].ToString();
            }
            return retPath;
        }
        #endregion
    }
}
