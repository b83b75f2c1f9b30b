/*
 * Wraps the stored procedures of an Oracle package so that menus, forms and their group
 * assignments can be read and changed through System.Data.OracleClient. Most public methods follow
 * one pattern. They build a new connection and command in the shared instance fields, bind named
 * parameters, and then do one of three things: fill a DataTable from a REF CURSOR output
 * parameter, run a non-query, or read a scalar output parameter. The fields are overwritten on
 * every call, so one instance must not serve calls that overlap, and CloseConnection only reaches
 * the connection from the latest call. Several methods turn -1 into a database null, or a null
 * result into -1.
 */
using System;
using System.Data;
using System.Data.OracleClient;

using MIBERA.Workflow.Configuration;


namespace Mibera.WorkFlow.DAL.MenuBuilder
{
    /// <summary>
    /// Holds no data of its own beyond the objects from the last call, so a caller can make one
    /// instance and call its methods one after another.
    /// </summary>
    public class MenuForms
    {
        /// <summary>
        /// Replaced by a new connection at the start of each database call, so it always refers to
        /// the most recent call's connection; CloseConnection and the finalizer act only on this
        /// one.
        /// </summary>
        private OracleConnection _conConnection;
        /// <summary>
        /// Rebuilt on every call, so parameters added by an earlier call never leak into the next
        /// one.
        /// </summary>
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Only the cursor-returning methods use it as the SelectCommand; the methods that set no
        /// SelectCommand leave the adapter they create idle.
        /// </summary>
        private OracleDataAdapter _dataAdapter;
        

        /// <summary>
        /// Read from DatabaseConfig when the instance is constructed, so a later change to that
        /// setting does not affect an instance that already exists.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Does nothing; no connection exists until the first method call assigns one, which is why
        /// CloseConnection checks for null.
        /// </summary>
        public MenuForms()
        {            
        }

        /// <summary>
        /// Runs on the finalizer thread whenever the garbage collector reclaims the instance, so
        /// the connection it closes may stay open long after the last call; callers cannot depend
        /// on it for timely release.
        /// </summary>
        ~MenuForms()
        {
            CloseConnection();
        }

        /// <summary>
        /// Appends the rows from PKG_FORM.dbp_FillLBForms to the caller's table; Fill adds to any
        /// rows already there, so callers that reuse a table must clear it first.
        /// </summary>
        public void FillLBForms(DataTable dt, string menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_FillLBForms";

            OracleParameter p_MenuID = new OracleParameter("P_menuID", OracleType.Number);
            p_MenuID.Direction = ParameterDirection.Input;
            // The root label string is treated as a special menu and sent as -1, so the procedure
            // receives a number instead of the label; calling ToString on the string still throws
            // if menuID is null.
            if (menuID.ToString() == "MIBERA Workflow")
            {
                p_MenuID.Value = -1;
            }
            else
            {
                // The string is bound to a numeric parameter, so the provider must convert it when
                // the command runs; for example "12" is sent as the number 12.
                p_MenuID.Value = menuID;
            }
            _cmdCommand.Parameters.Add(p_MenuID);

            // The procedure opens a REF CURSOR into this output parameter, and the adapter reads
            // the result rows from it.
            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            // Fill opens the closed connection itself and closes it again when it finishes, so no
            // explicit Open is needed on this path.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            // Because Fill has normally closed the connection already, this check just makes sure
            // it is closed before the method returns.
            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

        }

        /// <summary>
        /// Has the same cursor-and-Fill shape as FillLBForms but binds no input, so every row the
        /// procedure returns is appended to the caller's table.
        /// </summary>
        public void FillLBFreeForms(DataTable dt)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_FillLBFreeForms";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

        }

        /// <summary>
        /// Fills the caller's table from PKG_FORM.DBP_ALL_MENUS_FORMS with no filter; the overload
        /// that takes a user name calls a procedure in a different package.
        /// </summary>
        public void GetAllMenusForms(DataTable dt)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.DBP_ALL_MENUS_FORMS";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

        }

        /// <summary>
        /// Filters by user name through P_USERNAME and appends the cursor rows to the caller's
        /// table; a null username is bound as the parameter value as given.
        /// </summary>
        public void GetUserMenusForms(DataTable dt, string username)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.DBP_USER_MENUS_FORMS";

            OracleParameter p_UserName = new OracleParameter("P_USERNAME", OracleType.VarChar);
            p_UserName.Direction = ParameterDirection.Input;
            p_UserName.Value = username;
            _cmdCommand.Parameters.Add(p_UserName);

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Links a form to a menu; both string arguments are bound to numeric parameters, so the
        /// provider converts them, for example "7" and "301" become the numbers 7 and 301.
        /// </summary>
        public void AddMenuForm(string menuId, string formCode)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_AddMenuForm";

            OracleParameter p_MenuId = new OracleParameter("P_menuId", OracleType.Number);
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuId;
            _cmdCommand.Parameters.Add(p_MenuId);

            OracleParameter p_FormCode = new OracleParameter("P_formCode", OracleType.Number);
            p_FormCode.Direction = ParameterDirection.Input;
            p_FormCode.Value = formCode;
            _cmdCommand.Parameters.Add(p_FormCode); 

            // The try/finally makes sure the connection is closed even when the procedure raises
            // an error, and the exception still reaches the caller.
            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }
        }

        /// <summary>
        /// Runs PKG_FORM.dbp_ReleaseForms for one form code, which is converted from string to
        /// number.
        /// </summary>
        public void ReleaseForms(string formCode)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_ReleaseForms";

            OracleParameter p_FormCode = new OracleParameter("P_formCode", OracleType.Number);
            p_FormCode.Direction = ParameterDirection.Input;
            p_FormCode.Value = formCode;
            _cmdCommand.Parameters.Add(p_FormCode);

            // With no try/finally here, an exception from ExecuteNonQuery skips the Close call,
            // and the connection stays open until CloseConnection, the next call or the finalizer
            // handles it.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns the parent-menu rows for one user by appending the cursor result to the caller's
        /// table.
        /// </summary>
        public void GetParentMenu(DataTable dt,string userName )
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetParentMenu";

            OracleParameter p_UserName = new OracleParameter("P_UserName", OracleType.VarChar);
            p_UserName.Direction = ParameterDirection.Input;
            p_UserName.Value = userName;
            _cmdCommand.Parameters.Add(p_UserName);

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Has the same shape as GetParentMenu but with no user filter, so it appends the rows for
        /// all parent menus.
        /// </summary>
        public void GetALLParentMenu(DataTable dt)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetAllParentMenu";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Appends the child-menu rows from PKG_FORM.dbp_GetChildMenus for the given user to the
        /// caller's table.
        /// </summary>
        public void GetChildMenu(DataTable dt, string userName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetChildMenus";

            OracleParameter p_UserName = new OracleParameter("P_UserName", OracleType.VarChar);
            p_UserName.Direction = ParameterDirection.Input;
            p_UserName.Value = userName;
            _cmdCommand.Parameters.Add(p_UserName);

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Unfiltered counterpart of GetChildMenu; appends every row from dbp_GetAllChildMenus.
        /// </summary>
        public void GetAllChildMenu(DataTable dt)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetAllChildMenus";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Appends the menu-and-form rows from PKG_FORM.dbp_GetMenusForms for one user to the
        /// caller's table.
        /// </summary>
        public void GetMenusForms(DataTable dt, string userName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenusForms";

            OracleParameter p_UserName = new OracleParameter("P_UserName", OracleType.VarChar);
            p_UserName.Direction = ParameterDirection.Input;
            p_UserName.Value = userName;
            _cmdCommand.Parameters.Add(p_UserName);

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Inserts one form-group link; formId arrives as a string and is converted to a number,
        /// while the group is passed as both a numeric id and a name.
        /// </summary>
        public void AddFormGroup(string formId, int groupID, string groupName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_AddFormGroups";

            OracleParameter p_formId = new OracleParameter("P_FormId", OracleType.Number);
            p_formId.Direction = ParameterDirection.Input;
            p_formId.Value = formId;
            _cmdCommand.Parameters.Add(p_formId);

            OracleParameter p_groupId = new OracleParameter("P_GroupId", OracleType.Number);
            p_groupId.Direction = ParameterDirection.Input;
            p_groupId.Value = groupID;
            _cmdCommand.Parameters.Add(p_groupId);

            OracleParameter p_groupName = new OracleParameter("P_GroupName", OracleType.VarChar);
            p_groupName.Direction = ParameterDirection.Input;
            p_groupName.Value = groupName;
            _cmdCommand.Parameters.Add(p_groupName);

            // Open, execute and close run without try/finally, so a failure leaves the connection
            // open until CloseConnection or a later call replaces it.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Removes one group from a form; unlike DeleteFormGroup, the group id here is a string
        /// sent through a VarChar parameter.
        /// </summary>
        public void RemoveAllowedGroupOnForm(string formId, string groupId)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_RemoveFormGroups";            

            OracleParameter p_formId = new OracleParameter("P_FormId", OracleType.Number);
            p_formId.Direction = ParameterDirection.Input;
            p_formId.Value = formId;
            _cmdCommand.Parameters.Add(p_formId);

            OracleParameter p_groupId = new OracleParameter("P_GroupId", OracleType.VarChar);
            p_groupId.Direction = ParameterDirection.Input;
            p_groupId.Value = groupId;
            _cmdCommand.Parameters.Add(p_groupId);            

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Builds and returns a new table named WFL_FORM_GROUPS, so the caller gets a fresh result
        /// each time instead of appending to an existing table.
        /// </summary>
        public DataTable GetFormGroups(int formId)
        {
            DataTable dt = new DataTable("WFL_FORM_GROUPS");

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetFormGroups";

            OracleParameter p_formId = new OracleParameter("P_FormId", OracleType.Number);
            p_formId.Direction = ParameterDirection.Input;
            p_formId.Value = formId;
            _cmdCommand.Parameters.Add(p_formId);

            // The cursor parameter is named in upper case here, while most other methods use lower
            // case.
            OracleParameter p_ref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Sends only the form id, so whatever PKG_FORM.dbp_DeleteFormGroups removes applies to
        /// that whole form rather than to a single group.
        /// </summary>
        public void DeleteFormGroups(int formId)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_DeleteFormGroups";

            OracleParameter p_formId = new OracleParameter("P_FormId", OracleType.Number);
            p_formId.Direction = ParameterDirection.Input;
            p_formId.Value = formId;
            _cmdCommand.Parameters.Add(p_formId);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }


        /// <summary>
        /// Removes a single form-group pair, with both ids passed as numbers, which gives a
        /// narrower delete than DeleteFormGroups.
        /// </summary>
        public void DeleteFormGroup(int nFormId, int nGroupId)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_DeleteFormGroup";

            OracleParameter p_formId = new OracleParameter("P_FormId", OracleType.Number);
            p_formId.Direction = ParameterDirection.Input;
            p_formId.Value = nFormId;
            _cmdCommand.Parameters.Add(p_formId);

            OracleParameter p_groupId = new OracleParameter("P_GroupId", OracleType.Number);
            p_groupId.Direction = ParameterDirection.Input;
            p_groupId.Value = nGroupId;
            _cmdCommand.Parameters.Add(p_groupId);           

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }



        /// <summary>
        /// Reads the parent id from the P_ParentMenuID output parameter and returns -1 when the
        /// procedure leaves it null. For example, a menu with no parent row comes back as -1, the
        /// same sentinel AddMenu and UpdateMenu turn into null.
        /// </summary>
        public int GetParentMenuID(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_FORM.DBP_GetParentMenuID";
            // Parameters.Add returns the parameter it was given, so the direction and value set
            // afterwards apply to the bound parameter.
            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.Number));
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;
            
            // Output parameters need a size for the provider to allocate a buffer, even though
            // this one is numeric.
            OracleParameter p_ParentMenuID = new OracleParameter("P_ParentMenuID", OracleType.Number, 512);
            p_ParentMenuID.Direction = ParameterDirection.Output;
            p_ParentMenuID.Value = null;
            _cmdCommand.Parameters.Add(p_ParentMenuID);
            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();
            // Output values stay readable on the parameter after the connection is closed, which
            // is why the check below can run afterwards.
            _conConnection.Close();

            if (DBNull.Value != p_ParentMenuID.Value)
            {
                // Convert.ToInt32 turns the provider's numeric value into an int; a value outside
                // the Int32 range would throw OverflowException.
                return Convert.ToInt32(p_ParentMenuID.Value);
            }
            else
                return -1;
        }

        /// <summary>
        /// Returns the name from the output parameter "name2" for the given node id; a null result
        /// becomes an empty string, because DBNull.ToString returns String.Empty.
        /// </summary>
        public string GetMenuName(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenuName";
            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_nodeID", OracleType.Number));
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;

            // The size of 512 caps how many characters the provider accepts back into this output
            // parameter.
            OracleParameter p_MenuName = new OracleParameter("name2", OracleType.VarChar, 512);
            p_MenuName.Direction = ParameterDirection.Output;
            p_MenuName.Value = null;
            _cmdCommand.Parameters.Add(p_MenuName);
            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            return p_MenuName.Value.ToString();
        }
        
        /// <summary>
        /// Binds exactly the same parameters as GetMenuName, including the output name "name2", but
        /// runs dbp_GetMenuName2; the two differ only in the procedure called.
        /// </summary>
        public string GetMenuName2(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenuName2";
            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_nodeID", OracleType.Number));
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;

            OracleParameter p_MenuName = new OracleParameter("name2", OracleType.VarChar, 512);
            p_MenuName.Direction = ParameterDirection.Output;
            p_MenuName.Value = null;
            _cmdCommand.Parameters.Add(p_MenuName);
            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            return p_MenuName.Value.ToString();
        }

        /// <summary>
        /// Returns a new table filled from dbp_GetAllMenus with only the cursor bound.
        /// </summary>
        public DataTable GetAllMenus()
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetAllMenus";
            OracleParameter p_ref_cur = _cmdCommand.Parameters.Add(new OracleParameter("p_ref_cur", OracleType.Cursor));
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Passes a menu id and returns the rows from dbp_GetAllParentMenus in a new table.
        /// </summary>
        public DataTable GetAllParentMenus(int menuId)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetAllParentMenus";

            OracleParameter p_MenuId = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.Number));
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuId;

            OracleParameter p_ref_cur = _cmdCommand.Parameters.Add(new OracleParameter("p_ref_cur", OracleType.Cursor));
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Calls the same dbp_GetAllMenus procedure as the parameterless overload but also binds
        /// P_UserName, so the call only matches a procedure signature that accepts that extra
        /// input.
        /// </summary>
        public DataTable GetAllMenus(string userName)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetAllMenus";

            OracleParameter p_UserName = _cmdCommand.Parameters.Add(new OracleParameter("P_UserName", OracleType.VarChar));
            p_UserName.Direction = ParameterDirection.Input;
            p_UserName.Value = userName;

            OracleParameter p_ref_cur = _cmdCommand.Parameters.Add(new OracleParameter("p_ref_cur", OracleType.Cursor));
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Returns the rows from dbp_GetUnReservedMenus for the given id, which is bound as
        /// p_nodeID.
        /// </summary>
        public DataTable GetUnReservedMenus(int menuID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_GetUnReservedMenus";
            OracleParameter p_nodeID = _cmdCommand.Parameters.Add(new OracleParameter("p_nodeID", OracleType.Number));
            p_nodeID.Direction = ParameterDirection.Input;
            p_nodeID.Value = menuID;

            OracleParameter p_ref_cur = _cmdCommand.Parameters.Add(new OracleParameter("p_ref_cur", OracleType.Cursor));
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Returns the numeric output "count", or -1 when the procedure sets it to null; the
        /// finally block closes the connection on both the success and error paths.
        /// </summary>
        public int GetRootMenusCount()
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetRootMenusCount";
                        
            OracleParameter p_count = _cmdCommand.Parameters.Add(new OracleParameter("count", OracleType.Number, 512));
            p_count.Direction = ParameterDirection.Output;
            p_count.Value = null;

            try
            {
                _conConnection.Open();

                _cmdCommand.ExecuteNonQuery();

                if (DBNull.Value != p_count.Value)
                {
                    return Convert.ToInt32(p_count.Value);
                }

                return -1;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }
        }

        /// <summary>
        /// Returns the menu's priority from the P_MenuPriority output, or -1 when the output is
        /// null, so a real priority of -1 cannot be told apart from a missing one.
        /// </summary>
        public int GetMenuPriority(int nodeID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_GetMenuPriority";

            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.Number));
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = nodeID;

            OracleParameter p_MenuPriority = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuPriority", OracleType.Number, 512));
            p_MenuPriority.Direction = ParameterDirection.Output;
            p_MenuPriority.Value = null;

            try
            {
                _conConnection.Open();

                _cmdCommand.ExecuteNonQuery();

                if (DBNull.Value != p_MenuPriority.Value)
                {
                    return Convert.ToInt32(p_MenuPriority.Value);
                }

                return -1;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                    _conConnection.Close();
            }
        }

        /// <summary>
        /// Returns a new table with every row from dbp_GetMenusTree; it takes no input.
        /// </summary>
        public DataTable GetMenusTree()
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenusTree";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Sends the search key as p_form and returns the matching rows in a new table; the cursor
        /// parameter is added before the input parameter here.
        /// </summary>
        public DataTable GetMenuFormbySearch(string key)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetSearchMenuFrom";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            OracleParameter p_form = new OracleParameter("p_form", OracleType.VarChar);
            p_form.Direction = ParameterDirection.Input;
            p_form.Value = key;
            _cmdCommand.Parameters.Add(p_form);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Inserts a menu and returns its new id. A parentID of -1 is sent as null, so AddMenu(-1,
        /// "Reports", path, name2) creates a top-level menu. The id comes back as text and is
        /// converted to int, and -1 is returned when the output is null.
        /// </summary>
        public int AddMenu(int parentID, string menuName, string iconPath,string menuName2)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_AddMenu";

            OracleParameter p_MenuName = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuName", OracleType.VarChar));
            p_MenuName.Direction = ParameterDirection.Input;
            p_MenuName.Value = menuName;

            OracleParameter p_MenuName2 = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuName2", OracleType.VarChar));
            p_MenuName2.Direction = ParameterDirection.Input;
            p_MenuName2.Value = menuName2;

            OracleParameter p_ParentId = _cmdCommand.Parameters.Add(new OracleParameter("P_ParentId", OracleType.Number));
            p_ParentId.Direction = ParameterDirection.Input;
            // -1 is the caller's sentinel for "no parent"; any other value, including 0, is passed
            // through as a real parent id.
            if (parentID != -1)
                p_ParentId.Value = parentID;
            else
                p_ParentId.Value = DBNull.Value;

            OracleParameter p_IconPath = _cmdCommand.Parameters.Add(new OracleParameter("P_IconPath", OracleType.VarChar));
            p_IconPath.Direction = ParameterDirection.Input;
            p_IconPath.Value = iconPath;

            // The new id is returned through a VarChar output limited to 24 characters, which is
            // why it must be parsed into an int afterwards.
            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.VarChar,24));
            p_MenuID.Direction = ParameterDirection.Output;

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();                
            }
            catch
            {
                throw; 
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }

            // This read happens after the finally block, which works because output parameter
            // values survive closing the connection.
            if (DBNull.Value != p_MenuID.Value)
            {
                // Convert.ToInt32 parses the returned text, so a value that is not numeric would
                // raise FormatException here.
                return Convert.ToInt32(p_MenuID.Value);
            }
            else
                return -1;
        }

        /// <summary>
        /// Overwrites name, second name, parent, priority and icon path for one menu; as in
        /// AddMenu, a parentID of -1 becomes a database null, which detaches the menu from any
        /// parent.
        /// </summary>
        public void UpdateMenu(int menuID, string menuName, int parentID, int menuPriority,string iconPath,string menuName2)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_UpdateMenu";

            OracleParameter p_Name = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuName", OracleType.VarChar));
            p_Name.Direction = ParameterDirection.Input;
            p_Name.Value = menuName;

            OracleParameter p_MenuName2 = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuName2", OracleType.VarChar));
            p_MenuName2.Direction = ParameterDirection.Input;
            p_MenuName2.Value = menuName2;

            OracleParameter p_ParentID = _cmdCommand.Parameters.Add(new OracleParameter("P_ParentID", OracleType.Number));
            p_ParentID.Direction = ParameterDirection.Input;
            // The comparison is written as -1 == parentID, but it follows the same rule as
            // AddMenu: only exactly -1 maps to null.
            if (-1 == parentID)
            {
                p_ParentID.Value = DBNull.Value;
            }
            else
                p_ParentID.Value = parentID;

            OracleParameter p_MenuID = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.Number));
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;

            OracleParameter p_Priority = _cmdCommand.Parameters.Add(new OracleParameter("P_Priority", OracleType.Number));
            p_Priority.Direction = ParameterDirection.Input;
            p_Priority.Value = menuPriority;

            OracleParameter p_IconPath = _cmdCommand.Parameters.Add(new OracleParameter("P_IconPath", OracleType.VarChar));
            p_IconPath.Direction = ParameterDirection.Input;
            p_IconPath.Value = iconPath;

            // An exception from ExecuteNonQuery skips the Close call, and the open connection then
            // stays in _conConnection.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns the parent menus that have at least one child, as rows from
        /// dbp_GetNonEmptyChildMenus in a new table.
        /// </summary>
        public DataTable GetParentMenusThatHaveChilds()
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_GetNonEmptyChildMenus";

            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Delegates with an empty user name, so the overload below omits P_UserName completely.
        /// </summary>
        public DataTable GetMenuForms(int menuID)
        {
            return GetMenuForms(menuID, string.Empty);
        }

        /// <summary>
        /// Returns the forms under one menu. When userName is null or empty, only P_MenuID and the
        /// cursor are bound, so the procedure gets two parameters instead of three.
        /// </summary>
        public DataTable GetMenuForms(int menuID, string userName)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_GetMenuForms";

            OracleParameter p_MenuId = _cmdCommand.Parameters.Add(new OracleParameter("P_MenuID", OracleType.Number));
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuID;

            // The parameter is added conditionally rather than sent as null, so the parameter list
            // sent to the database changes with the user name.
            if (!string.IsNullOrEmpty(userName))
            {
                OracleParameter p_UserName = _cmdCommand.Parameters.Add(new OracleParameter("P_UserName", OracleType.VarChar));
                p_UserName.Direction = ParameterDirection.Input;
                p_UserName.Value = userName;            
            }
            OracleParameter p_ref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Detaches one form from its menu by code (P_CODE); the method opens and closes its own
        /// connection for the call.
        /// </summary>
        public void ReleseFormFromMenu(int formCode, bool keepOpenConnection)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_ReleseFormFromMenu";

            OracleParameter p_FormCode = new OracleParameter("P_CODE", OracleType.Number);
            p_FormCode.Direction = ParameterDirection.Input;
            p_FormCode.Value = formCode;
            _cmdCommand.Parameters.Add(p_FormCode);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Safe to call at any time, including before any database call: it skips a null or already
        /// closed connection, and it ignores InvalidOperationException from Close.
        /// </summary>
        public void CloseConnection()
        {
            if (_conConnection != null && _conConnection.State != ConnectionState.Closed)
            {
                try
                {
                    _conConnection.Close();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Assumes a method has already assigned _conConnection; if it were called earlier, the
        /// null field would throw. It opens only when the state is not already Open.
        /// </summary>
        private void OpenConnection()
        {
            if (_conConnection.State != ConnectionState.Open)
            {
                _conConnection.Open();
            }
        }

        /// <summary>
        /// Deletes one menu by id through dbp_DeleteMenu.
        /// </summary>
        public void DeleteMenu(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_DeleteMenu";

            OracleParameter p = new OracleParameter("P_MenuID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = menuID;
            _cmdCommand.Parameters.Add(p);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
            

        }

        /// <summary>
        /// Returns a new table named WFL_MENU_GROUPS holding the groups attached to one menu.
        /// </summary>
        public DataTable GetMenuGroups(int menuID)
        {
            DataTable dt = new DataTable("WFL_MENU_GROUPS");

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenuGroups";

            OracleParameter p_MenuID = new OracleParameter("P_MenuID", OracleType.Number);
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuID);

            OracleParameter p_ref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }
            return dt;
        }

        /// <summary>
        /// Removes one group from a menu; the int groupID is bound to a VarChar parameter, so it is
        /// sent as text, for example 5 becomes "5".
        /// </summary>
        public void RemoveMenuGroups(int menuID, int groupID, bool keepConnectionOpen)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_RemoveMenuGroups";


            OracleParameter p_MenuId = new OracleParameter("P_MenuId", OracleType.Number);
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuId);

            OracleParameter p_groupId = new OracleParameter("P_GroupId", OracleType.VarChar);
            p_groupId.Direction = ParameterDirection.Input;
            p_groupId.Value = groupID;
            _cmdCommand.Parameters.Add(p_groupId);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Mirror of RemoveMenuGroups that adds the link instead, with the same text binding for
        /// the group id.
        /// </summary>
        public void AddMenuGroups(int menuID, int groupID, bool keepConnectionOpen)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_AddMenuGroups";


            OracleParameter p_MenuId = new OracleParameter("P_MenuId", OracleType.Number);
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuId);

            OracleParameter p_groupId = new OracleParameter("P_GroupId", OracleType.VarChar);
            p_groupId.Direction = ParameterDirection.Input;
            p_groupId.Value = groupID;
            _cmdCommand.Parameters.Add(p_groupId);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Sends only the menu id, so dbp_EmptyMenuGroups acts on all of that menu's group links at
        /// once, in contrast with RemoveMenuGroups.
        /// </summary>
        public void EmptyMenuGroups(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_EmptyMenuGroups";


            OracleParameter p_MenuId = new OracleParameter("P_MenuId", OracleType.Number);
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuId);           

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Runs DBP_REFRESH_SUB_MENUS_GROUPS for one menu; the method name repeats the procedure
        /// name with a prefix.
        /// </summary>
        public void V_REFRESH_SUB_MENUS_GROUPS(int menuID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.DBP_REFRESH_SUB_MENUS_GROUPS";


            OracleParameter p_MenuId = new OracleParameter("P_MenuId", OracleType.Number);
            p_MenuId.Direction = ParameterDirection.Input;
            p_MenuId.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuId);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns the IconPath column from the first row of the cursor, or an empty string when
        /// there are no rows or the value is null, since Convert.ToString gives "" for DBNull.
        /// </summary>
        public string  GetMenuIconPath(int menuID)
        {
            string iconPath = string.Empty;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetMenuIconPath";

            OracleDataReader reader;

            OracleParameter p_MenuID = new OracleParameter("P_MenuID", OracleType.Number);
            p_MenuID.Direction = ParameterDirection.Input;
            p_MenuID.Value = menuID;
            _cmdCommand.Parameters.Add(p_MenuID);

            OracleParameter p_ref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            // OpenConnection is needed here because ExecuteReader, unlike the adapter's Fill,
            // requires a connection that is already open.
            OpenConnection();
            reader = _cmdCommand.ExecuteReader();
            // Only the first row is read; any further rows from the cursor are ignored.
            if (reader.HasRows)
            {
                if (reader.Read())
                {
                    iconPath = Convert.ToString(reader["IconPath"]);
                }
            }
            // The reader is closed before the connection, so the connection is not closed while
            // the reader still holds it.
            reader.Close();
            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return iconPath;
        }

        /// <summary>
        /// Same flow as GetMenuIconPath, but the menuID argument is bound as P_FormID, and the
        /// connection is closed through CloseConnection.
        /// </summary>
        public string GetFormIconPath(int menuID)
        {
            string iconPath = string.Empty;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GetFormIconPath";

            OracleDataReader reader;

            OracleParameter p_FormID = new OracleParameter("P_FormID", OracleType.Number);
            p_FormID.Direction = ParameterDirection.Input;
            p_FormID.Value = menuID;
            _cmdCommand.Parameters.Add(p_FormID);

            OracleParameter p_ref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;
            _cmdCommand.Parameters.Add(p_ref_cur);

            OpenConnection();
            reader = _cmdCommand.ExecuteReader();
            if (reader.HasRows)
            {
                if (reader.Read())
                {
                    iconPath = Convert.ToString(reader["IconPath"]);
                }
            }
            reader.Close();

            // CloseConnection closes the connection only if it is still open and ignores
            // InvalidOperationException.
            CloseConnection();

            return iconPath;
        }

        /// <summary>
        /// Looks up menus by name under a parent and returns the matching rows; an empty table
        /// means no match. The int parentID is sent through a VarChar parameter.
        /// </summary>
        public DataTable CheckExsitMenuByName(string menuName, int parentID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Form.dbp_GetExsitMenuByName";

            OracleParameter p_MenuName = _cmdCommand.Parameters.Add(new OracleParameter("p_MenuName", OracleType.VarChar));
            p_MenuName.Direction = ParameterDirection.Input;
            p_MenuName.Value = menuName;

            OracleParameter p_parentID = _cmdCommand.Parameters.Add(new OracleParameter("p_parentID", OracleType.VarChar));
            p_parentID.Direction = ParameterDirection.Input;
            p_parentID.Value = parentID;

            OracleParameter p_ref_cur = _cmdCommand.Parameters.Add(new OracleParameter("p_ref_cur", OracleType.Cursor));
            p_ref_cur.Direction = ParameterDirection.Output;
            p_ref_cur.Value = null;

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Unlike the DataTable overload, this one calls a procedure in the DBPKG_USERSIDE package
        /// and returns a new table instead of filling one the caller supplies.
        /// </summary>
        public DataTable GetAllMenusForms(string userName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            // Setup command
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_FILL_MENUS_FORMS";

            OracleParameter P_USERNAME = new OracleParameter("P_USERNAME", OracleType.VarChar);
            P_USERNAME.Direction = ParameterDirection.Input;
            P_USERNAME.Value = userName;
            _cmdCommand.Parameters.Add(P_USERNAME);

            OracleParameter P_REF_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            P_REF_CUR.Direction = ParameterDirection.Output;
            P_REF_CUR.Value = null;
            _cmdCommand.Parameters.Add(P_REF_CUR);

            DataTable dt = new DataTable();

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            if (_conConnection.State != ConnectionState.Closed)
            {
                _conConnection.Close();
            }

            return dt;
        }
    }
}
