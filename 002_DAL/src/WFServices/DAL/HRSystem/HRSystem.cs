/*
 * Wraps Oracle stored procedures for an organisational chart and employee directory: employee
 * positions, signatures, position definitions, absence periods, replacement (delegate)
 * assignments, access-level quotas and name or manager lookups. Every public method follows the
 * same path: it builds a fresh connection and a StoredProcedure command from the configured
 * connection string, binds parameters, then either runs ExecuteNonQuery or fills a DataTable from
 * an output ref cursor. Many methods read WebsiteConfig.HRIntegrated to choose between procedures
 * keyed by a numeric HR employee id and "_core" procedures keyed by username, so one string
 * argument carries either kind of key. The connection, command and adapter live in shared instance
 * fields that each call overwrites, so one instance serves one call at a time.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.OrganizationalCharts
{
    /// <summary>
    /// Data-access class whose methods each stand alone, apart from UpdateEmpPosition and
    /// UpdateUserAccessLevelWithQuota, which call sibling methods first. Because those sibling
    /// calls replace the shared connection, command and adapter fields, the caller rebuilds its own
    /// command only after they return.
    /// </summary>
    public class HRSystem
    {
        /// <summary>
        /// Shared per-instance ADO.NET objects that every method replaces with new ones at its
        /// start; a method's references stay valid only until the next method call on the same
        /// instance, including nested calls from within this class.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;
        /// <summary>
        /// Only CHECK_POSITION_EXISTS assigns this reader, and it closes it before returning.
        /// </summary>
        private OracleDataReader _dtrDataReader;

        /// <summary>
        /// Exposes the connection string this instance uses for every command, which is read from
        /// DatabaseConfig when the instance is created.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _ConnectionString;
            }
        }

        /// <summary>
        /// The field initializer runs once per instance, so a change to DatabaseConfig after
        /// construction does not affect an existing object.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        string sSql = "";
       
        #region Constructors

       
        #endregion

        #region Organizational Structures

      
        #region Methods

        /// <summary>
        /// Inserts an employee-to-position link in a department. In HR-integrated mode nEmployeeID
        /// must hold a numeric HR id and goes to dbp_AddEmpPosition as P_HRS_EMP_ID; otherwise the
        /// same argument is treated as a username for dbp_AddEmpPosition_core. The remaining
        /// parameters are bound identically in both modes.
        /// </summary>
        public void AddEmpPosition(string nEmployeeID, DateTime START_DATE, int nDeptID, int nPositionID, string sDESCRIPTION, int nAccessLevel, string sCreatedBy, string managerUsername)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
          
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            // The key parameter is bound inside the branch because its name and Oracle type differ
            // between the integrated and core procedures.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddEmpPosition";
                oParam = new OracleParameter("P_HRS_EMP_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                // Convert.ToInt32 throws FormatException for a non-numeric id such as a username,
                // and this happens before any connection is opened.
                oParam.Value = Convert.ToInt32(nEmployeeID);
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddEmpPosition_core";
                oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = nEmployeeID;
                _cmdCommand.Parameters.Add(oParam);
            }

            

            OracleParameter oParam7 = new OracleParameter("P_DESCRIPTION", OracleType.VarChar);
            oParam7.Direction = ParameterDirection.Input;
            oParam7.Value = sDESCRIPTION;
            _cmdCommand.Parameters.Add(oParam7);

            OracleParameter oParam6 = new OracleParameter("P_START_DATE", OracleType.DateTime);
            oParam6.Direction = ParameterDirection.Input;
            oParam6.Value = START_DATE;
            _cmdCommand.Parameters.Add(oParam6);

            OracleParameter oParam8 = new OracleParameter("P_DeptID", OracleType.Number);
            oParam8.Direction = ParameterDirection.Input;
            oParam8.Value = nDeptID;
            _cmdCommand.Parameters.Add(oParam8);

            OracleParameter oParam9 = new OracleParameter("P_HRS_POS_ID", OracleType.Number);
            oParam9.Direction = ParameterDirection.Input;
            oParam9.Value = nPositionID;
            _cmdCommand.Parameters.Add(oParam9);

            OracleParameter oParam10 = new OracleParameter("P_CreatedBy", OracleType.VarChar);
            oParam10.Direction = ParameterDirection.Input;
            oParam10.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(oParam10);

            OracleParameter oParam11 = new OracleParameter("P_AccessLevel", OracleType.Number);
            oParam11.Direction = ParameterDirection.Input;
            oParam11.Value = nAccessLevel;
            _cmdCommand.Parameters.Add(oParam11);

            OracleParameter oParam12 = new OracleParameter("P_MANAGER_USERNAME", OracleType.VarChar);
            oParam12.Direction = ParameterDirection.Input;
            // A null or empty manager username is sent as database NULL rather than as an empty
            // string.
            oParam12.Value = !string.IsNullOrEmpty(managerUsername) ? managerUsername : (object)DBNull.Value;
            _cmdCommand.Parameters.Add(oParam12);

            // The connection is opened explicitly because ExecuteNonQuery, unlike a data adapter
            // Fill, requires an already open connection.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();



        }

        /// <summary>
        /// Records a signature image name and access level for an employee. sEmpID is bound as the
        /// key in both modes, as a Number named P_sEmpID when integrated or as the VarChar
        /// P_Username otherwise. sUserName always travels separately as P_sUserName.
        /// </summary>
        public void AddSignature(string sUserName, string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddSignature";
                oParam = new OracleParameter("P_sEmpID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpID;
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddSignature_core";
                oParam = new OracleParameter("P_Username", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpID;
                _cmdCommand.Parameters.Add(oParam);
            }
            

            // sUserName is bound in both modes, independently of the key chosen above.
            OracleParameter oParam2 = new OracleParameter("P_sUserName", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam4 = new OracleParameter("P_sSigImgeName", OracleType.VarChar);
            oParam4.Direction = ParameterDirection.Input;
            oParam4.Value = sSigImgeName;
            _cmdCommand.Parameters.Add(oParam4);

            // The access level arrives as a string but is bound to a Number parameter, so its text
            // must be convertible by the provider.
            OracleParameter oParam7 = new OracleParameter("P_sAccessLevel", OracleType.Number);
            oParam7.Direction = ParameterDirection.Input;
            oParam7.Value = sAccessLevel;
            _cmdCommand.Parameters.Add(oParam7);

            
   
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();



        }

        /// <summary>
        /// Returns how many rows dbp_CheckUserName yields for the username; 0 means no match. The
        /// count comes from the filled table, not from a scalar, so a procedure returning
        /// duplicates gives a value above 1.
        /// </summary>
        public int CheckUserName(string sUserName)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_CheckUserName";

            OracleParameter oParam1 = new OracleParameter("P_sUserName", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam1);

            

            // The output ref cursor is the result set; the adapter reads it when Fill runs and
            // maps its columns into dt.
            OracleParameter oParam6 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam6.Direction = ParameterDirection.Output;
            oParam6.Value = null;
            _cmdCommand.Parameters.Add(oParam6);
           
            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill opens the closed connection itself and closes it again afterwards, which is why
            // this method never calls Open or Close.
            _dataAdapter.Fill(dt);

            return dt.Rows.Count;


        }
        /// <summary>
        /// Changes an employee's current position assignment. It first loads the employee's
        /// position rows and the target position's row, then sends the position's DESCRIPTION text
        /// and the id of the last position row to the update procedure.
        /// </summary>
        public void UpdateEmpPosition(string EmployeeID, int DeptID, int Position, int AccessLevel)
        {
            // The two lookups must run before the command is built, because each one replaces the
            // shared connection, command and adapter fields.
            DataTable dt = GetEmpPositioin(EmployeeID.ToString());
            DataTable Pos = GetPositionByID(Position);       
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
           
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;

            // Integrated mode targets PKG_Employees with a numeric P_EMP_ID; core mode targets
            // PKG_Employees_core with P_USERNAME.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_UpdateEMP_Position";
                oParam = new OracleParameter("P_EMP_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = Convert.ToInt32(EmployeeID);
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_UpdateEMP_Position";
                oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = EmployeeID;
                _cmdCommand.Parameters.Add(oParam);
            }

            

            oParam = new OracleParameter("P_Dept_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = DeptID;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_Description", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            // The description is copied from the first row returned for Position; if no such
            // position exists, Rows[0] throws IndexOutOfRangeException and nothing is updated.
            oParam.Value = Pos.Rows[0]["DESCRIPTION"].ToString();
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_pos_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value =  Position;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_Accesslevel", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = AccessLevel;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            // Uses the id of the last row from GetEmpPositioin. For example, if that call returns
            // rows with ids 12 then 15, P_ID is 15. If the employee has no rows, index -1 throws
            // before the update runs.
            oParam.Value = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["id"].ToString());
            _cmdCommand.Parameters.Add(oParam);          

           
            
            

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }
        /// <summary>
        /// Updates the signature image and access level for an existing record keyed by employee
        /// id. Unlike AddSignature it has no core-mode branch and always binds P_sEmpID as a
        /// Number.
        /// </summary>
        public void UpdateSignature(string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_UpdateSignature";

            OracleParameter oParam1 = new OracleParameter("P_sEmpID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sEmpID;
            _cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam4 = new OracleParameter("P_sSigImgeName", OracleType.VarChar);
            oParam4.Direction = ParameterDirection.Input;
            oParam4.Value = sSigImgeName;
            _cmdCommand.Parameters.Add(oParam4);

            OracleParameter oParam7 = new OracleParameter("P_sAccessLevel", OracleType.Number);
            oParam7.Direction = ParameterDirection.Input;
            oParam7.Value = sAccessLevel;
            _cmdCommand.Parameters.Add(oParam7);

            
   
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        /// <summary>
        /// Fetches one employee row by numeric id through dbp_GetEmployee. It returns the first row
        /// when any exist and null when the cursor is empty, so callers must check for null.
        /// </summary>
        public DataRow GetEmployee(int ID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetEmployee";

            OracleParameter oParam1 = new OracleParameter("P_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = ID;
            _cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam6 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam6.Direction = ParameterDirection.Output;
            oParam6.Value = null;
            _cmdCommand.Parameters.Add(oParam6);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            if (dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
     

    

      

        /// <summary>
        /// Creates a position from two name strings with no parent. The overload below takes a
        /// parent id and calls a different procedure.
        /// </summary>
        public void AddPosition(string sPosName, string sPosName2)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddPosition";


            OracleParameter oParam = new OracleParameter("P_sPosName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sPosName;
            _cmdCommand.Parameters.Add(oParam);

            OracleParameter oParam2 = new OracleParameter("P_sPosName2", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sPosName2;
            _cmdCommand.Parameters.Add(oParam2);
           
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Creates a position under a parent position. The parent id is passed as a string into a
        /// Number parameter, so it must hold numeric text.
        /// </summary>
        public void AddPosition(string sPosName, string sPosName2, string sParentPosID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddPositionWithParent";


            OracleParameter oParam = new OracleParameter("P_sPosName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sPosName;
            _cmdCommand.Parameters.Add(oParam);

            OracleParameter oParam2 = new OracleParameter("P_sPosName2", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sPosName2;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("P_sParentPosID", OracleType.Number);
            oParam3.Direction = ParameterDirection.Input;
            oParam3.Value = sParentPosID;
            _cmdCommand.Parameters.Add(oParam3);
            
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Renames a position identified by sPosID without touching its parent; the four-argument
        /// overload also sets the parent.
        /// </summary>
        public void UpdatePosition(string sPosName, string sPosName2, string sPosID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_UpdatePosition";

            OracleParameter oParam = new OracleParameter("P_sPosName", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sPosName;
            _cmdCommand.Parameters.Add(oParam);

            OracleParameter oParam2 = new OracleParameter("P_sPosName2", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sPosName2;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("P_sPosID", OracleType.Number);
            oParam3.Direction = ParameterDirection.Input;
            oParam3.Value = sPosID;
            _cmdCommand.Parameters.Add(oParam3);

               
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Renames a position and also sets its parent through dbp_UpdatePositionWithParent.
        /// </summary>
        public void UpdatePosition(string sPosName, string sPosName2, string sParentPosID, string sPosID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_UpdatePositionWithParent";

            OracleParameter oParam = new OracleParameter("P_SPOSNAME", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = sPosName;
            _cmdCommand.Parameters.Add(oParam);

            OracleParameter oParam2 = new OracleParameter("P_SPOSNAME2", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sPosName2;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("P_SPARENTPOSID", OracleType.VarChar);
            oParam3.Direction = ParameterDirection.Input;
            // Only a null parent becomes database NULL; an empty string is passed through
            // unchanged, which differs from the IsNullOrEmpty checks used elsewhere in this class.
            oParam3.Value = (sParentPosID != null ? sParentPosID : (object)DBNull.Value);
            _cmdCommand.Parameters.Add(oParam3);

            OracleParameter oParam4 = new OracleParameter("P_SPOSID", OracleType.Number);
            oParam4.Direction = ParameterDirection.Input;
            oParam4.Value = sPosID;
            _cmdCommand.Parameters.Add(oParam4);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Lists employees of a department, optionally filtered by search text. The package is
        /// chosen by HRIntegrated, and the parameters are the same in both modes.
        /// </summary>
        public DataTable GetAllEmp(int nDeptID, string sSearchName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_GETALLEMP";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_GETALLEMP";
            }

            

            OracleParameter oParam1 = new OracleParameter("p_dept_id", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nDeptID;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_SRCH", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            // An empty or null search string is sent as NULL.
            oParam2.Value = !string.IsNullOrEmpty(sSearchName) ? sSearchName : (object)DBNull.Value;
            _cmdCommand.Parameters.Add(oParam2);

            

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }
        /// <summary>
        /// Same query shape as GetAllEmp, but it always calls the core package regardless of
        /// HRIntegrated.
        /// </summary>
        public DataTable GetAllEmpUserManagement(int nDeptID, string sSearchName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees_core.DBP_GETALLEMP";

            OracleParameter oParam1 = new OracleParameter("p_dept_id", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nDeptID;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_SRCH", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = !string.IsNullOrEmpty(sSearchName) ? sSearchName : (object)DBNull.Value;
            _cmdCommand.Parameters.Add(oParam2);

           

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }
        /// <summary>
        /// Returns the employees that DBP_GETABSTODAY reports for the given date. The DateTime is
        /// passed whole, so any time-of-day component also reaches the procedure.
        /// </summary>
        public DataTable GetAbsentEmployeesToday(DateTime DateToday)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GETABSTODAY";

            OracleParameter oParam1 = new OracleParameter("DATETODAY", OracleType.DateTime);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = DateToday;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns the absence-day count for a username. A null or empty username returns 0 without
        /// any database call.
        /// </summary>
        public int GetEmployeeAbsentDays(string sUserName)
        {
            if (sUserName == null || sUserName == "")
            {
                return 0;
            }
            else
            {
                _conConnection = new OracleConnection();
                _cmdCommand = new OracleCommand();
                _conConnection.ConnectionString = _ConnectionString;
                _cmdCommand.Connection = _conConnection;
                _cmdCommand.CommandType = CommandType.StoredProcedure;
                _cmdCommand.CommandText = "PKG_Employees.DBP_GETEMPABSDAYS";

                OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = sUserName;
                _cmdCommand.Parameters.Add(oParam1);

                // The count comes back as text in a VarChar output parameter; the size of 512
                // gives the provider a buffer for the returned string.
                OracleParameter oParam2 = new OracleParameter("COUNT2", OracleType.VarChar, 512);
                oParam2.Direction = ParameterDirection.Output;
                oParam2.Value = null;
                _cmdCommand.Parameters.Add(oParam2);

                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
                // The text is converted to int, so the procedure must return numeric text. A NULL
                // output would make Value a DBNull whose ToString is empty, and Convert.ToInt32 of
                // an empty string throws FormatException.
                int nCheckResult = Convert.ToInt32(oParam2.Value.ToString());
                _conConnection.Close();

                return nCheckResult;
            }

        }
        /// <summary>
        /// Deletes an absence-days record by its numeric id through DBP_DELETEEMPABSENTDAYS.
        /// </summary>
        public void DeleteEmpAbsentDays(int nID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_DELETEEMPABSENTDAYS";

            OracleParameter oParam1 = new OracleParameter("P_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nID;
            _cmdCommand.Parameters.Add(oParam1);


            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Registers an absence for a user over a date range, with an optional replacement
        /// username. The dates must arrive as day-month-year text.
        /// </summary>
        public void SetEmployeeAbsent(string sUserName, string sUserNameRep, string fromDate, string toDate)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_SETEMPABSENT";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_USERNAME_REP", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            // A missing replacement is stored as NULL, so an absence can be recorded without a
            // delegate.
            if (string.IsNullOrEmpty(sUserNameRep))
            { oParam2.Value = DBNull.Value; }
            else
            { oParam2.Value = sUserNameRep; ;
            }
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("DATEFROM", OracleType.VarChar);
            oParam3.Direction = ParameterDirection.Input;
            // ParseExact with the dd-MM-yyyy pattern uses the current culture because the provider
            // is null. Text in another layout, such as yyyy-MM-dd, throws FormatException before
            // the connection opens. A valid value is reformatted with the same pattern, so the
            // procedure receives text, not a DATE.
            DateTime dateFrom = DateTime.ParseExact(fromDate, "dd-MM-yyyy", null);
            oParam3.Value = dateFrom.ToString("dd-MM-yyyy");
            _cmdCommand.Parameters.Add(oParam3);

            OracleParameter oParam4 = new OracleParameter("DATETO", OracleType.VarChar);
            oParam4.Direction = ParameterDirection.Input;
            DateTime dateTo = DateTime.ParseExact(toDate, "dd-MM-yyyy", null);
            oParam4.Value = dateTo.ToString("dd-MM-yyyy");
            _cmdCommand.Parameters.Add(oParam4);
  

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Returns the replacement employee value (column HRS_EMP_ID_REP) for a user, taken from
        /// the first row only. When no replacement row exists it returns the input username
        /// unchanged, so callers always get a usable key back.
        /// </summary>
        public string GetReplacementEmployeeID(string sUserName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GETREPLACEMENTEMPLOYEE";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam1);

         

            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            if (dt.Rows.Count > 0)
                return dt.Rows[0]["HRS_EMP_ID_REP"].ToString();
            else
                return sUserName;


        }

        /// <summary>
        /// Loads the replacement record for an employee, keyed by numeric EMPID in integrated mode
        /// or by p_username in core mode.
        /// </summary>
        public DataTable GetReplacementEmployee(string sEmpId)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam1;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_GETREPEMP";
                oParam1 = new OracleParameter("EMPID", OracleType.Number);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = sEmpId;           
                _cmdCommand.Parameters.Add(oParam1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_GETREPEMP";
                oParam1 = new OracleParameter("p_username", OracleType.VarChar);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = sEmpId;
                _cmdCommand.Parameters.Add(oParam1);
            }
            

            

            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;


        }

        /// <summary>
        /// Loads the active inbox for an employee id from DBPKG_USERSIDE. The id string is bound to
        /// a Number parameter.
        /// </summary>
        public DataTable GetActiveInbox(string sEmpID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_USERSIDE.DBP_GETACTIVEINBOX";

            OracleParameter oParam1 = new OracleParameter("SEMPID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sEmpID;
            _cmdCommand.Parameters.Add(oParam1);

         

            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Reports whether DBP_ISABSENT returns any row for the username; any row count other than
        /// 0 gives true.
        /// </summary>
        public bool IsAbsent(string sUserName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_ISABSENT";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam1);

       

            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt.Rows.Count != 0;


        }

        /// <summary>
        /// Calls the same DBP_ISABSENT procedure as IsAbsent but returns the ID column of the first
        /// row, or null when the user has no matching row.
        /// </summary>
        public int? nGetAbsentPeriodForEmployee(string sUserName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_ISABSENT";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;
            _cmdCommand.Parameters.Add(oParam1);



            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            // default(int?) is null, so the method yields null rather than 0 when nothing matches.
            // Convert.ToInt32 throws if the ID column itself holds DBNull.
            return (dt.Rows.Count != 0 ? Convert.ToInt32(dt.Rows[0]["ID"]) : default( int?));


        }

        /// <summary>
        /// Removes a replacement assignment for an employee, sending the first argument as EMPID
        /// (Number) in integrated mode or P_username (VarChar) in core mode. The second argument is
        /// not sent to the database.
        /// </summary>
        public void DeleteEmployeeReplacment(string sEmpId_username, string sEmpRep)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
           
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_DELETEEMPREPLACMENT";
                oParam = new OracleParameter("EMPID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId_username;
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_DELETEEMPREPLACMENT";
                oParam = new OracleParameter("P_username", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId_username;
                _cmdCommand.Parameters.Add(oParam);
            }

            

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Assigns sEmpRep as replacement for sEmpId. This method and UpdateEmployeeReplacment bind
        /// the same parameters and differ only in which procedure they call: this one calls
        /// DBP_UPDATEEMPREPLACMENT.
        /// </summary>
        public void SetEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam, oParam2;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_UPDATEEMPREPLACMENT";

                // In integrated mode both ids go as VarChar here, unlike the Number EMPID used by
                // the delete and lookup methods.
                oParam = new OracleParameter("EMPID", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId;
                _cmdCommand.Parameters.Add(oParam);

                oParam2 = new OracleParameter("EMPREPID", OracleType.VarChar);
                oParam2.Direction = ParameterDirection.Input;
                oParam2.Value = sEmpRep;
                _cmdCommand.Parameters.Add(oParam2);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_UPDATEEMPREPLACMENT";

                oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId;
                _cmdCommand.Parameters.Add(oParam);

                // The core procedure expects the replacement under the name P_USERNAME_PEP; the
                // binding name must match the procedure's declaration exactly.
                oParam2 = new OracleParameter("P_USERNAME_PEP", OracleType.VarChar);
                oParam2.Direction = ParameterDirection.Input;
                oParam2.Value = sEmpRep;
                _cmdCommand.Parameters.Add(oParam2);
            }

            

           

           

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Counterpart of SetEmployeeReplacment with identical parameters, but it calls
        /// DBP_SETEMPREPLACMENT.
        /// </summary>
        public void UpdateEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            OracleParameter oParam, oParam2;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_SETEMPREPLACMENT";

                oParam = new OracleParameter("EMPID", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId;
                _cmdCommand.Parameters.Add(oParam);


                oParam2 = new OracleParameter("EMPREPID", OracleType.VarChar);
                oParam2.Direction = ParameterDirection.Input;
                oParam2.Value = sEmpRep;
                _cmdCommand.Parameters.Add(oParam2);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_SETEMPREPLACMENT";

                oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpId;
                _cmdCommand.Parameters.Add(oParam);


                oParam2 = new OracleParameter("P_USERNAME_PEP", OracleType.VarChar);
                oParam2.Direction = ParameterDirection.Input;
                oParam2.Value = sEmpRep;
                _cmdCommand.Parameters.Add(oParam2);
            }
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Lists every employee except the one given, for example to fill a replacement picker. The
        /// key is an id or a username depending on HRIntegrated.
        /// </summary>
        public DataTable GetAllEmployeesExcludeOne(string empId)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_GETALLEMPEXCLUDEONE";
                oParam = new OracleParameter("EMPID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = empId;
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_GETALLEMPEXCLUDEONE";
                oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = empId;
                _cmdCommand.Parameters.Add(oParam);
            }

            

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Returns the duplicate count reported for an employee key. A null or empty key returns 0
        /// with no database call.
        /// </summary>
        public int GetDuplicate(string sEmpId)
        {
            if (sEmpId == null || sEmpId == "")
            {
                return 0;
            }
            else
            {
                _conConnection = new OracleConnection();
                _cmdCommand = new OracleCommand();

                _conConnection.ConnectionString = _ConnectionString;
                _cmdCommand.Connection = _conConnection;
                _cmdCommand.CommandType = CommandType.StoredProcedure;
                OracleParameter oParam1;
                if (WebsiteConfig.HRIntegrated)
                {
                    _cmdCommand.CommandText = "PKG_Employees.DBP_GETDUPLICATE";
                    oParam1 = new OracleParameter("EMPID", OracleType.Number);
                    oParam1.Direction = ParameterDirection.Input;
                    oParam1.Value = sEmpId;
                    _cmdCommand.Parameters.Add(oParam1);
                }
                else
                {
                    _cmdCommand.CommandText = "PKG_Employees_core.DBP_GETDUPLICATE";
                    oParam1 = new OracleParameter("p_USERNAME", OracleType.VarChar);
                    oParam1.Direction = ParameterDirection.Input;
                    oParam1.Value = sEmpId;
                    _cmdCommand.Parameters.Add(oParam1);
                }

                

                
                // The count is read back as text (size 512) and converted with Convert.ToInt32.
                // Text such as "3" gives 3, while non-numeric text throws FormatException after
                // the procedure has run.
                OracleParameter oParam2 = new OracleParameter("COUNT2", OracleType.VarChar, 512);
                oParam2.Direction = ParameterDirection.Output;
                oParam2.Value = null;
                _cmdCommand.Parameters.Add(oParam2);

                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
                int nCheckResult = Convert.ToInt32(oParam2.Value.ToString());
                _conConnection.Close();
                return nCheckResult;
            }
        }

        /// <summary>
        /// Deletes one absence record by its id through DBP_REMOVEEMPABSENCE.
        /// </summary>
        public void RemoveEmployeeAbsence(int nAbsentRecordID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_REMOVEEMPABSENCE";

            OracleParameter oParam1 = new OracleParameter("p_id", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nAbsentRecordID;
            _cmdCommand.Parameters.Add(oParam1);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Loads employee details by username. Unlike the rest of the class, it uses local
        /// connection, command and adapter objects, so it leaves the shared fields untouched.
        /// </summary>
        public DataTable GetEmployeeInfo(string userName)
        {
            DataTable dt = new DataTable();
            OracleConnection conConnection = new OracleConnection();
            OracleCommand cmdCommand = new OracleCommand();
            OracleDataAdapter dataAdapter = new OracleDataAdapter();
            conConnection.ConnectionString = _ConnectionString;
            cmdCommand.Connection = conConnection;
            cmdCommand.CommandType = CommandType.StoredProcedure;

            // Three procedures are possible: the _HR variant when both HRIntegrated and
            // HRStructure are set, DBP_GETEMP_INFO when only HRIntegrated is set, and the core one
            // otherwise. HRStructure is ignored in core mode.
            if (WebsiteConfig.HRIntegrated)
            {
                if (WebsiteConfig.HRStructure)
                {
                    cmdCommand.CommandText = "PKG_Employees.DBP_GETEMP_INFO_HR";
                }
                else
                {
                    cmdCommand.CommandText = "PKG_Employees.DBP_GETEMP_INFO";
                }
               
            }
            else
            {
                cmdCommand.CommandText = "PKG_Employees_core.DBP_GETEMP_INFO";
            }
            

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            // The username is upper-cased before binding, so lookups ignore the caller's casing; a
            // null userName throws NullReferenceException here.
            oParam1.Value = userName.ToUpper();
            cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            cmdCommand.Parameters.Add(oParam2);


            dataAdapter.SelectCommand = cmdCommand;
            dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Loads employee details by numeric id. It binds P_EmployeeID to the same
        /// PKG_Employees.DBP_GETEMP_INFO used for usernames, without checking HRIntegrated.
        /// </summary>
        public DataTable GetEmployeeInfo(int employeeID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GETEMP_INFO";

            OracleParameter oParam1 = new OracleParameter("P_EmployeeID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = employeeID;
            _cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Loads employee details by username through PKG_Employees.DBP_GETEMP_INFO. Unlike the
        /// string overload of GetEmployeeInfo, it does not upper-case the name or switch by mode.
        /// </summary>
        public DataTable GetEmployeeInfo_By_Username(string employeeName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GETEMP_INFO";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = employeeName;
            _cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Returns the row(s) for one position id. UpdateEmpPosition reads the DESCRIPTION column
        /// from the first row.
        /// </summary>
        public DataTable GetPositionByID(int PosID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GetPositionByID";

            OracleParameter oParam1 = new OracleParameter("P_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = PosID;
            _cmdCommand.Parameters.Add(oParam1);


            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }


        /// <summary>
        /// Returns all position rows for an employee; UpdateEmpPosition takes the id of the last
        /// row. The argument is a numeric HR id in integrated mode and a username in core mode.
        /// </summary>
        public DataTable GetEmpPositioin(string hrs_emp_id)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
   
            OracleParameter oParam1;
            if (WebsiteConfig.HRIntegrated)
            {
                // Within integrated mode, HRStructure selects the _HR variant of the positions
                // procedure; both variants take the same numeric key.
                if (WebsiteConfig.HRStructure)
                {
                    _cmdCommand.CommandText = "PKG_Employees.DBP_GetEMP_POSITIONS_HR";
                }
                else
                {
                    _cmdCommand.CommandText = "PKG_Employees.DBP_GetEMP_POSITIONS";
                }
                
                oParam1 = new OracleParameter("P_HRS_EMP_ID", OracleType.Number);
                oParam1.Direction = ParameterDirection.Input;
                // A non-numeric argument throws FormatException here, before any query.
                oParam1.Value = Convert.ToInt32(hrs_emp_id);
                _cmdCommand.Parameters.Add(oParam1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_GetEMP_POSITIONS";
                oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = hrs_emp_id;
                _cmdCommand.Parameters.Add(oParam1);
            }

            

           


            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }


        /// <summary>
        /// Lists all positions. The procedure is chosen only by HRStructure, without looking at
        /// HRIntegrated.
        /// </summary>
        public DataTable GetAllPositions()
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            if (WebsiteConfig.HRStructure)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_GETALLPOSITION_HR";
            }
            else
            {
                 _cmdCommand.CommandText = "PKG_Employees.DBP_GetAllPosition";
            }
           

                      

            OracleParameter oParam1 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam1.Direction = ParameterDirection.Output;
            oParam1.Value = null;
            _cmdCommand.Parameters.Add(oParam1);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Returns the rows that DBP_Is_Position_Root yields for a numeric position id; callers
        /// read the result from the table.
        /// </summary>
        public DataTable IsPositionRoot(int positionID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_Is_Position_Root";

            OracleParameter oParam1 = new OracleParameter("P_POS_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = positionID;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;

        }

        /// <summary>
        /// Username-keyed variant of IsPositionRoot that calls the _CORE procedure with
        /// P_POS_USERNAME.
        /// </summary>
        public DataTable IsPositionRoot(string positionUsername)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_IS_POSITION_ROOT_CORE";

            OracleParameter oParam1 = new OracleParameter("P_POS_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = positionUsername;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;

        }


        /// <summary>
        /// Checks whether a position with the given description exists, returning true when the
        /// procedure's P_IS_EXISTS output is above zero. For example, an output of 1 or 2 gives
        /// true and 0 gives false.
        /// </summary>
        public bool CHECK_POSITION_EXISTS(string Description)
        {
            int nCount = 0;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.CHECK_POSITION_EXISTS";

            // Parameters.Add with a name and type both creates the parameter and attaches it, so
            // no separate Add call is needed.
            OracleParameter oParam = _cmdCommand.Parameters.Add("P_DESCRIPTION", OracleType.VarChar);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = Description;

            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_IS_EXISTS", OracleType.Number);
            oParam1.Direction = ParameterDirection.Output;
            oParam1.Value = null;


            _conConnection.Open();
            // The command runs through ExecuteReader, and the result is taken from the output
            // parameter rather than from reader rows; the reader is then closed before the
            // connection.
            _dtrDataReader = _cmdCommand.ExecuteReader();

            nCount = Convert.ToInt32(_cmdCommand.Parameters["P_IS_EXISTS"].Value.ToString());

                _dtrDataReader.Close();
            _conConnection.Close();

            return nCount > 0 ? true : false;
        }


        /// <summary>
        /// Looks up position rows by their description text through GET_POSITION_BY_NAME.
        /// </summary>
        public DataTable GetPositionByName(string Position_Desc)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.GET_POSITION_BY_NAME";

            OracleParameter oParam1 = new OracleParameter("P_DESCRIPTION", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = Position_Desc;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;
            _cmdCommand.Parameters.Add(oParam2);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;

        }

       
        
        /// <summary>
        /// Returns the MANAGER_USERNAME of the first row for a username, or an empty string when
        /// the procedure returns no rows.
        /// </summary>
        public string GetManagerFromTable(string username)
        {
            string managerUsername = string.Empty;
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees_Core.DBP_GET_MGR_FROM_TBL";

            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_username", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = username;
  
            // This procedure's cursor parameter is named P_REF_CURSOR rather than P_REF_CUR, and
            // the name must match the procedure.
            OracleParameter oParam2 = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;

            // When the connection is already open, Fill leaves it open, so the explicit Close
            // afterwards is needed.
            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();

            if (dt.Rows.Count > 0)
            {
                managerUsername = dt.Rows[0]["MANAGER_USERNAME"].ToString();
            }

            return managerUsername;
        }

        /// <summary>
        /// Returns true when USERNAME_EXIST yields at least one row for the username.
        /// </summary>
        public bool usernameExist(string username)
        {
            bool result = false;
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees_Core.USERNAME_EXIST";

            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = username;

            OracleParameter oParam2 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;

            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();

            if (dt.Rows.Count > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns true when POSITIONS_EXISTS yields at least one row for the given position text.
        /// </summary>
        public bool positionsExists(string position)
        {
            bool result = false;
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_EMPLOYEES_CORE.POSITIONS_EXISTS";

            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_POSITION", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = position;

            OracleParameter oParam2 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = null;

            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();

            if (dt.Rows.Count > 0)
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Removes every position link of an employee. The argument is bound as a Number P_EMPID in
        /// integrated mode or a VarChar P_USERNAME in core mode.
        /// </summary>
        public void DeleteAllPositionForEMP(string employeeID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DeleteAllPositionForEMP";

                OracleParameter oParam1 = new OracleParameter("P_EMPID", OracleType.Number);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = employeeID;
                _cmdCommand.Parameters.Add(oParam1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DeleteAllPositionForEMP";

                OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = employeeID;
                _cmdCommand.Parameters.Add(oParam1);
            }

            

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        /// <summary>
        /// Deletes a position and returns the procedure's P_RESULT as a boolean.
        /// </summary>
        public bool DeletePosition(int nPositionID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_DELETE_POSITION";

            OracleParameter oParam1 = new OracleParameter("P_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nPositionID;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_RESULT", OracleType.Number);
            oParam2.Direction = ParameterDirection.Output;
            // The initial value of 1 is sent in with the output parameter and is replaced by the
            // procedure's value after execution.
            oParam2.Value = 1;
            _cmdCommand.Parameters.Add(oParam2);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // Convert.ToBoolean turns the numeric result into a flag: 0 gives false and any other
            // number gives true.
            return Convert.ToBoolean(oParam2.Value);
        }

        /// <summary>
        /// Returns an employee's full name from the P_NAME output, or an empty string when the
        /// procedure returns NULL.
        /// </summary>
        public string sGetEmployeeFullName(string sUserName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.GET_EMPLOYEE_FULL_NAME";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.GET_EMPLOYEE_FULL_NAME";
            }
           

            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sUserName;

            OracleParameter oParam2 = _cmdCommand.Parameters.Add("P_HR_INTEGRATED", OracleType.Number);
            oParam2.Direction = ParameterDirection.Input;
            // The mode flag is also passed to the procedure as a number: true becomes 1 and false
            // becomes 0.
            oParam2.Value = Convert.ToInt32(WebsiteConfig.HRIntegrated);

            OracleParameter oParam3 = _cmdCommand.Parameters.Add("P_NAME", OracleType.VarChar);
            oParam3.Direction = ParameterDirection.Output;
            oParam3.Value = String.Empty;
            // Size 200 sets the buffer for the returned name; longer names would not fit in it.
            oParam3.Size = 200;

            _conConnection.Open();
            // ExecuteScalar's return value is ignored; only the output parameter is used.
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            return oParam3.Value == DBNull.Value ? String.Empty : Convert.ToString(oParam3.Value);
        }

        /// <summary>
        /// Sets an employee's access level and quota. If no quota row exists yet, one is inserted
        /// first with the same quota, and the update procedure then runs in every case.
        /// </summary>
        public void UpdateUserAccessLevelWithQuota(string sEmpIdUserName, int nAccessLevel, decimal dQuota)
        {
            // Both helper calls run before the command is built, because they replace the shared
            // connection and command fields.
            DataTable dtQuota = GetQuotaInfo(sEmpIdUserName);
            if (dtQuota.Rows.Count == 0)
            {
                AddQuotaInfo(sEmpIdUserName, dQuota);            
            }


            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
          
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_UpdateUserAccessWQuota";
                oParam = new OracleParameter("P_EMP_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                // int.Parse throws FormatException for a non-numeric key in integrated mode, and
                // it does so after any AddQuotaInfo insert above has already run.
                oParam.Value = int.Parse(sEmpIdUserName);
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_UpdateUserAccessWQuota";
                oParam = new OracleParameter("P_UserName", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpIdUserName;
                _cmdCommand.Parameters.Add(oParam);
            }


            oParam = new OracleParameter("P_Accesslevel", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = nAccessLevel;
            _cmdCommand.Parameters.Add(oParam);

            oParam = new OracleParameter("P_Quota", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = dQuota;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Loads quota rows for an employee. Integrated mode looks them up by numeric id and core
        /// mode by username, using differently named procedures.
        /// </summary>
        public DataTable GetQuotaInfo(string sEmpIdUserName)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam1;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_GetQuotaInfoByEmpId";
                oParam1 = new OracleParameter("P_EMP_ID", OracleType.Number);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = int.Parse(sEmpIdUserName);
                _cmdCommand.Parameters.Add(oParam1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_GetQuotaInfoByUserName";
                oParam1 = new OracleParameter("P_UserName", OracleType.VarChar);
                oParam1.Direction = ParameterDirection.Input;
                oParam1.Value = sEmpIdUserName;
                _cmdCommand.Parameters.Add(oParam1);
            }

            

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Inserts a quota record, keyed by numeric id in integrated mode or by username otherwise.
        /// UpdateUserAccessLevelWithQuota uses it when GetQuotaInfo finds no row.
        /// </summary>
        public void AddQuotaInfo(string sEmpIdUserName, decimal dQuota)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.DBP_AddQuotaInfo";
                oParam = new OracleParameter("P_EMP_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = int.Parse(sEmpIdUserName);
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_Employees_core.DBP_AddQuotaInfo";
                oParam = new OracleParameter("P_UserName", OracleType.VarChar);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = sEmpIdUserName;
                _cmdCommand.Parameters.Add(oParam);
            }
            
            
            
            oParam = new OracleParameter("P_Quota", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            oParam.Value = dQuota;
            _cmdCommand.Parameters.Add(oParam);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Lists the employees replaced by the given HR employee id. The output cursor is attached
        /// before the input id, which is the reverse of the order used elsewhere.
        /// </summary>
        public DataTable GetAllReplacedEmployees(int nHrsEmpID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GET_ALL_REPLACED_EMPLOYEES";

            OracleParameter oparam5 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            oparam5.Direction = ParameterDirection.Output;
            oparam5.Value = null;

            OracleParameter oparam1 = _cmdCommand.Parameters.Add("P_HRS_EMP_ID", OracleType.Number);
            oparam1.Direction = ParameterDirection.Input;
            oparam1.Value = nHrsEmpID;

            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();
            

            return dt;

        }

        /// <summary>
        /// Searches absence records with optional filters. A null or empty username and missing
        /// from/to dates are each sent as NULL, leaving the procedure to treat NULL as no filter on
        /// that field.
        /// </summary>
        public DataTable GetAbsentEmployees(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_Get_Absent_Employees";

            OracleParameter oparam1 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            oparam1.Direction = ParameterDirection.Input;
            if (!String.IsNullOrEmpty(sUserName))
            {
                oparam1.Value = sUserName;
            }
            else
            {
                oparam1.Value = DBNull.Value;
            }
           

            OracleParameter oparam2 = _cmdCommand.Parameters.Add("P_From", OracleType.DateTime);
            oparam2.Direction = ParameterDirection.Input;
            if (dtiFrom != null)
            {
                oparam2.Value = dtiFrom.Value;
            }
            else
            {
                oparam2.Value = DBNull.Value;
            }
           

            OracleParameter oparam3 = _cmdCommand.Parameters.Add("P_To", OracleType.DateTime);
            oparam3.Direction = ParameterDirection.Input;
            if (dtiTo != null)
            {
                oparam3.Value = dtiTo.Value;
            }
            else
            {
                oparam3.Value = DBNull.Value;
            }

            

            OracleParameter oparam5 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            oparam5.Direction = ParameterDirection.Output;
            oparam5.Value = null;

            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();


            return dt;

        }


        /// <summary>
        /// Checks whether an absence record exists for a user and date range, optionally passing a
        /// record id. It returns true only when IS_EXIST comes back as exactly 1.
        /// </summary>
        public bool bAbsentRecordExist(int? nID, string sEmpUserName,DateTime FromDate, DateTime ToDate)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
      

            // The connection string is read from DatabaseConfig at call time, not from the value
            // cached when the instance was created.
            _conConnection.ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.ABSENT_RECORD_EXIST";

            OracleParameter oParam = new OracleParameter("P_ID", OracleType.Number);
            oParam.Direction = ParameterDirection.Input;
            // A missing id is sent as NULL.
            if (nID != null)
            {
                oParam.Value = nID;
            }
            else
            { oParam.Value = DBNull.Value; }
            _cmdCommand.Parameters.Add(oParam);


            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = sEmpUserName;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("P_FROM_DATE", OracleType.DateTime);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = FromDate;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("P_to_DATE", OracleType.DateTime);
            oParam3.Direction = ParameterDirection.Input;
            oParam3.Value = ToDate;
            _cmdCommand.Parameters.Add(oParam3);

            OracleParameter oParam4 = new OracleParameter("IS_EXIST", OracleType.Number);
            oParam4.Direction = ParameterDirection.Output;
            oParam4.Value = null;
            _cmdCommand.Parameters.Add(oParam4);

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block closes the connection whether or not execution failed, so an
                // error never leaves it open.
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }	

            // The output is read after the connection is closed. NULL gives false; for example, 1
            // gives true while 0 or 2 give false.
            return (_cmdCommand.Parameters["IS_EXIST"].Value != DBNull.Value) ? Convert.ToInt32(_cmdCommand.Parameters["IS_EXIST"].Value) == 1 : false;
        }

        /// <summary>
        /// Maps an Active Directory username to the core username through DBP_GET_DOMAIN_USER,
        /// returning an empty string when the procedure returns NULL.
        /// </summary>
        public string sDomainUserFromHR(string sADUserName)
        {
           
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DBP_GET_DOMAIN_USER";

            OracleParameter oParam2 = new OracleParameter("P_AD_USERNAME", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = sADUserName;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam3 = new OracleParameter("P_CORE_USERNAME", OracleType.VarChar);
            oParam3.Direction = ParameterDirection.Output;
            // Size 500 sets the buffer for the returned username.
            oParam3.Size = 500;            
            oParam3.Value = null;
            _cmdCommand.Parameters.Add(oParam3);

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_conConnection.State != ConnectionState.Closed)
                {
                    _conConnection.Close();
                }
            }	

            // The output is read from the command's collection by name after the connection is
            // closed; DBNull turns into an empty string.
            if (_cmdCommand.Parameters["P_CORE_USERNAME"] != null && _cmdCommand.Parameters["P_CORE_USERNAME"].Value != DBNull.Value)
            {
                return _cmdCommand.Parameters["P_CORE_USERNAME"].Value.ToString();
            }

            return string.Empty;

        }

        /// <summary>
        /// Same filters and NULL handling as GetAbsentEmployees, but against the PKG_Employees_Core
        /// package.
        /// </summary>
        public DataTable GetAbsentEmployeesCore(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees_Core.DBP_Get_Absent_Employees";

            OracleParameter oparam1 = _cmdCommand.Parameters.Add("P_USERNAME", OracleType.VarChar);
            oparam1.Direction = ParameterDirection.Input;
            if (!String.IsNullOrEmpty(sUserName))
            {
                oparam1.Value = sUserName;
            }
            else
            {
                oparam1.Value = DBNull.Value;
            }


            OracleParameter oparam2 = _cmdCommand.Parameters.Add("P_From", OracleType.DateTime);
            oparam2.Direction = ParameterDirection.Input;
            if (dtiFrom != null)
            {
                oparam2.Value = dtiFrom.Value;
            }
            else
            {
                oparam2.Value = DBNull.Value;
            }


            OracleParameter oparam3 = _cmdCommand.Parameters.Add("P_To", OracleType.DateTime);
            oparam3.Direction = ParameterDirection.Input;
            if (dtiTo != null)
            {
                oparam3.Value = dtiTo.Value;
            }
            else
            {
                oparam3.Value = DBNull.Value;
            }



            OracleParameter oparam5 = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            oparam5.Direction = ParameterDirection.Output;
            oparam5.Value = null;

            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            _conConnection.Close();


            return dt;

        }

        /// <summary>
        /// Lists the employees holding a position. Both modes bind P_POS_ID the same way and differ
        /// only in which procedure they call.
        /// </summary>
        public DataTable GetPositionEmployees(int nPositionID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            OracleParameter oParam;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetPostionEmployees";
                oParam = new OracleParameter("P_POS_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = nPositionID;
                _cmdCommand.Parameters.Add(oParam);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetPostionEmployees_CORE";
                oParam = new OracleParameter("P_POS_ID", OracleType.Number);
                oParam.Direction = ParameterDirection.Input;
                oParam.Value = nPositionID;
                _cmdCommand.Parameters.Add(oParam);
            }

            


            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;


        }

        /// <summary>
        /// Detaches employees from the given HR position id through DBP_Unlink_Employee_Position.
        /// </summary>
        public void vUnlinkEmployeePostion(int nHR_PositionID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_Unlink_Employee_Position";

            OracleParameter oParam1 = new OracleParameter("P_HR_Pos_ID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nHR_PositionID;
            _cmdCommand.Parameters.Add(oParam1);
          

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();


        }

        /// <summary>
        /// Loads the full employee list used for autocomplete. Both branches name the same
        /// procedure, so HRIntegrated does not change the call.
        /// </summary>
        public DataTable GetAllEmpForNewAutoComplete()
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_Employees.dbp_getallemployees";             
            }
            else
            {               
                _cmdCommand.CommandText = "PKG_Employees.dbp_getallemployees";
            }

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Loads the employees that dbp_getSelectedEmpoyees returns for p_username, for
        /// autocomplete.
        /// </summary>
        public DataTable GetSelectedEmpoyeesAutoComplete(string p_username)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.dbp_getSelectedEmpoyees";

            OracleParameter oParam1 = new OracleParameter("p_username", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = p_username;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam5 = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Queries dbp_getEmployeesPosition_HR with an id and a numeric flag, both passed through
        /// unchanged.
        /// </summary>
        public DataTable GetEmployeesPositionByHRStructure(int nID, int nIsPositionTitle)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.dbp_getEmployeesPosition_HR";

            OracleParameter oParam1 = new OracleParameter("p_id", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = nID;
            _cmdCommand.Parameters.Add(oParam1);

            OracleParameter oParam2 = new OracleParameter("p_ispositiontitle", OracleType.Number);
            oParam2.Direction = ParameterDirection.Input;
            oParam2.Value = nIsPositionTitle;
            _cmdCommand.Parameters.Add(oParam2);

            OracleParameter oParam5 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            oParam5.Direction = ParameterDirection.Output;
            oParam5.Value = null;
            _cmdCommand.Parameters.Add(oParam5);


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }

        /// <summary>
        /// Deletes every department link for a username through DELETE_USER_DEPARTMENTS.
        /// </summary>
        public void DeleteUserDepartments(string username)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.DELETE_USER_DEPARTMENTS";

            OracleParameter oParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = username;
            _cmdCommand.Parameters.Add(oParam1);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Returns the HR manager username for a company id from an output parameter, or an empty
        /// string when the procedure returns NULL.
        /// </summary>
        public string GetCloudHRManager(int companyID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_Employees.getCloudHRManager";


            OracleParameter oParam1 = _cmdCommand.Parameters.Add("P_COMPANYID", OracleType.Number);
            oParam1.Direction = ParameterDirection.Input;
            oParam1.Value = companyID;
            
            OracleParameter oParam2 = _cmdCommand.Parameters.Add("P_HR_MANAGER_USERNAME", OracleType.VarChar);
            oParam2.Direction = ParameterDirection.Output;
            oParam2.Value = String.Empty;
            // Size 200 sets the buffer for the returned username, and ExecuteScalar's own return
            // value is ignored.
            oParam2.Size = 200;          

            _conConnection.Open();
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            return oParam2.Value == DBNull.Value ? String.Empty : Convert.ToString(oParam2.Value);
        }
        #endregion


        #endregion
    }
}
