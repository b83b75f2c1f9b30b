/*
 * Reads and writes plan records, and the detail rows that tie a plan to a form and a position, by
 * calling stored procedures in the PKG_PLANS Oracle package. Every public method follows the same
 * path. It builds a new connection, command and adapter into the instance fields, sets the command
 * to a stored procedure and adds input parameters in a fixed order. Then it either fills a
 * DataTable from an output ref cursor or runs the procedure with ExecuteNonQuery. The query
 * methods return the filled table, while the check methods return an integer read from a numeric
 * output parameter after execution. Two methods choose between procedure variants based on
 * WebsiteConfig.HRIntegrated.
 */
#region<<Using>>
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;
#endregion
namespace Mibera.WorkFlow.DAL.PLANS
{
    /// <summary>
    /// Each instance reads its connection string once, when it is created. Every method then builds
    /// its own command objects, so no method depends on another having been called first.
    /// </summary>
    public class Plans
    {
        /// <summary>
        /// Replaced at the start of every method, so after a call it refers to the connection of
        /// that most recent call. No method reuses a connection left by an earlier call.
        /// </summary>
        private OracleConnection _conConnection;
        /// <summary>
        /// Rebuilt per call, so its Parameters collection starts empty each time. Parameters added
        /// for one procedure are never carried into the next call.
        /// </summary>
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Set per call and given the command as its SelectCommand. Fill opens and closes a closed
        /// connection itself, which is why the query methods never call Open.
        /// </summary>
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Evaluated when the instance is constructed, so a change to the configured value reaches
        /// only instances created after it.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// Returns the employees linked to one plan detail. Which procedure runs, and whether the
        /// username is sent, depends on WebsiteConfig.HRIntegrated.
        /// </summary>
        public DataTable GetPlanEmployees(int nPlan_Det_ID, string sUsername)
        {
            // A new empty table per call means rows from earlier calls never mix into the result.
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            // With StoredProcedure, CommandText is read as a procedure name, qualified here by its
            // package.
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Created in both branches but added to the command only in the non-integrated branch,
            // so sUsername is ignored when HRIntegrated is true.
            OracleParameter pUsername = new OracleParameter("P_USERNAME",OracleType.VarChar);
            // When HR is integrated, the procedure gets only the detail id and the cursor.
            // Otherwise the CORE variant also gets P_USERNAME, added before the id.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_EMPLOYEES_BY_ID";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_EMPLOYEES_BY_CORE";

                pUsername.Direction = ParameterDirection.Input;
                pUsername.Value = sUsername;
                _cmdCommand.Parameters.Add(pUsername);
            }

            OracleParameter par_PLAN_DET_ID = new OracleParameter("P_PLAN_DET_ID", OracleType.Number);
            par_PLAN_DET_ID.Direction = ParameterDirection.Input;
            par_PLAN_DET_ID.Value = nPlan_Det_ID;
            _cmdCommand.Parameters.Add(par_PLAN_DET_ID);

            // The procedure opens a cursor into this output parameter. Fill reads every row of
            // that cursor into dt and builds the columns from the cursor's result shape.
            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            // Output parameters start with no value; the provider sets the cursor when the
            // procedure returns.
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            // Fill opens the connection, runs the procedure, reads the cursor and closes the
            // connection again. A database error surfaces here as an exception, and no table is
            // returned.
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns every row DBP_GETPLANS yields. No filter is sent, only the output cursor.
        /// </summary>
        public DataTable GetPlans()
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLANS";

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Looks up plan detail rows for one position id, sent as a Number. An id with no details
        /// gives an empty table, not null.
        /// </summary>
        public DataTable GetPlansDetailsByPositionId(int nPositionId)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLANSDETAILS_BY_POS_ID";

            OracleParameter par_PositionID = new OracleParameter("P_PositionID", OracleType.Number);
            par_PositionID.Direction = ParameterDirection.Input;
            par_PositionID.Value = nPositionId;
            _cmdCommand.Parameters.Add(par_PositionID);

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Same shape as the position lookup, but keyed by form id through P_FormID.
        /// </summary>
        public DataTable GetPlansDetailsByFormId(int nFormId)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLANSDETAILS_BY_FORM_ID";

            OracleParameter par_FormID = new OracleParameter("P_FormID", OracleType.Number);
            par_FormID.Direction = ParameterDirection.Input;
            par_FormID.Value = nFormId;
            _cmdCommand.Parameters.Add(par_FormID);

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns the rows for one plan id. When nothing matches, callers get an empty table
        /// rather than null.
        /// </summary>
        public DataTable GetPlan(int PlanID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN";

            OracleParameter par_PlanID = new OracleParameter("p_PlanID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Input;
            par_PlanID.Value = PlanID;
            _cmdCommand.Parameters.Add(par_PlanID);  
            
            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Every criterion is optional: a null string, or a date with no value, is sent as DBNull,
        /// so the procedure receives SQL NULL for it. For example, SearchPlan("Q1", null, null,
        /// DateTime.Today) sends a name and an end date, with NULL for the description and the
        /// start date.
        /// </summary>
        public DataTable SearchPlan(string planName, string planDescription,DateTime? startDate, DateTime? endDate)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_SEARCH_PLAN";

            OracleParameter  par_planName = new OracleParameter("P_PLANNAME", OracleType.VarChar);
            par_planName.Direction = ParameterDirection.Input;
            // The cast to object lets ?? combine a string with DBNull.Value, which have no other
            // common type.
            par_planName.Value = planName ?? (object)DBNull.Value;
            _cmdCommand.Parameters.Add(par_planName);   

            OracleParameter par_planDescription = new OracleParameter("P_PLANDESCRIPTION", OracleType.VarChar);
            par_planDescription.Direction = ParameterDirection.Input;
            par_planDescription.Value = planDescription ?? (object)DBNull.Value;
            _cmdCommand.Parameters.Add(par_planDescription);   

            OracleParameter par_startDate = new OracleParameter("P_STARTDATE", OracleType.DateTime);
            par_startDate.Direction = ParameterDirection.Input;
            // A DateTime? that has a value boxes to a plain DateTime, so the parameter receives
            // the date itself.
            par_startDate.Value = !startDate.HasValue ? DBNull.Value : (object)startDate;
            _cmdCommand.Parameters.Add(par_startDate);   

            OracleParameter par_endDate = new OracleParameter("P_ENDDATE", OracleType.DateTime);
            par_endDate.Direction = ParameterDirection.Input;
            par_endDate.Value = !endDate.HasValue ? DBNull.Value : (object)endDate;
            _cmdCommand.Parameters.Add(par_endDate);   

            OracleParameter ref_Cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Inserts one plan. Unlike SearchPlan, all four values are assigned as given, with no
        /// DBNull mapping for null strings.
        /// </summary>
        public void InsertPlan(string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_INSERT_PLAN";

            OracleParameter par_planName = new OracleParameter("P_PLANNAME", OracleType.VarChar);
            par_planName.Direction = ParameterDirection.Input;
            par_planName.Value = planName;
            _cmdCommand.Parameters.Add(par_planName);

            OracleParameter par_planDescription = new OracleParameter("P_PLANDESCRIPTION", OracleType.VarChar);
            par_planDescription.Direction = ParameterDirection.Input;
            par_planDescription.Value = planDescription;
            _cmdCommand.Parameters.Add(par_planDescription);

            OracleParameter par_startDate = new OracleParameter("P_STARTDATE", OracleType.DateTime);
            par_startDate.Direction = ParameterDirection.Input;
            par_startDate.Value = startDate;
            _cmdCommand.Parameters.Add(par_startDate);

            OracleParameter par_endDate = new OracleParameter("P_ENDDATE", OracleType.DateTime);
            par_endDate.Direction = ParameterDirection.Input;
            par_endDate.Value = endDate;
            _cmdCommand.Parameters.Add(par_endDate);

            // ExecuteNonQuery needs an open connection, unlike Fill, so it is opened here. The
            // finally block closes it even when the procedure raises an error, and the error still
            // propagates to the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }
        /// <summary>
        /// Updates the plan identified by ID. The ID is a string sent as VarChar, whereas GetPlan
        /// and DeletePlan send their plan id as a Number.
        /// </summary>
        public void UpdatePlan(string ID, string planName, string planDescription,DateTime startDate, DateTime endDate)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_UPDATE_PLAN";

            OracleParameter par_ID = new OracleParameter("P_ID", OracleType.VarChar);
            par_ID.Direction = ParameterDirection.Input;
            par_ID.Value = ID;
            _cmdCommand.Parameters.Add(par_ID);

            OracleParameter par_planName = new OracleParameter("P_PLANNAME", OracleType.VarChar);
            par_planName.Direction = ParameterDirection.Input;
            par_planName.Value = planName;
            _cmdCommand.Parameters.Add(par_planName);

            OracleParameter par_planDescription = new OracleParameter("P_PLANDESCRIPTION", OracleType.VarChar);
            par_planDescription.Direction = ParameterDirection.Input;
            par_planDescription.Value = planDescription;
            _cmdCommand.Parameters.Add(par_planDescription);

            OracleParameter par_startDate = new OracleParameter("P_STARTDATE", OracleType.DateTime);
            par_startDate.Direction = ParameterDirection.Input;
            par_startDate.Value = startDate;
            _cmdCommand.Parameters.Add(par_startDate);

            OracleParameter par_endDate = new OracleParameter("P_ENDDATE", OracleType.DateTime);
            par_endDate.Direction = ParameterDirection.Input;
            par_endDate.Value = endDate;
            _cmdCommand.Parameters.Add(par_endDate);

            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }
        /// <summary>
        /// Deletes one plan by id. Detail rows are removed by DeletePlanDetailsByPlanID, a separate
        /// call on its own connection, so the two deletions are independent executions with no
        /// shared transaction.
        /// </summary>
        public void DeletePlan(int PlanID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_DELETE_PLAN";

            OracleParameter par_PlanID = new OracleParameter("p_PlanID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Input;
            par_PlanID.Value = PlanID;
            _cmdCommand.Parameters.Add(par_PlanID);

      
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }
        /// <summary>
        /// Removes a single detail row by its own id. DeletePlanDetailsByPlanID, by contrast,
        /// targets all details of a plan.
        /// </summary>
        public void DeletePlanDetails(int PlanDetailID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_DELETE_PLAN_DETAILS";

            OracleParameter par_PlanDetailID = new OracleParameter("P_PLAN_DETAIL_ID", OracleType.Number);
            par_PlanDetailID.Direction = ParameterDirection.Input;
            par_PlanDetailID.Value = PlanDetailID;
            _cmdCommand.Parameters.Add(par_PlanDetailID);

            // Open, execute and close run in sequence. The command has no output parameters, so
            // nothing is read back.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Targets every detail under one plan id, sent as P_PLAN_ID. DeletePlan names the same
        /// kind of value p_PlanID.
        /// </summary>
        public void DeletePlanDetailsByPlanID(int PlanID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_DELETE_PLAN_DETAILS_BY_PLAN";

            OracleParameter par_PlanID = new OracleParameter("P_PLAN_ID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Input;
            par_PlanID.Value = PlanID;
            _cmdCommand.Parameters.Add(par_PlanID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Returns the number the procedure writes to P_ID for a given plan, form, position and
        /// date. The date is sent as a string in P_Date, so its text format is whatever the
        /// procedure parses. InsertPlanDetails sends the same kind of value as a DateTime.
        /// </summary>
        public int CheckPlansDetails(int planID, int formID, int positionId, string Date)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_CHECK_PLAN_DETAILS";

            OracleParameter par_planID = new OracleParameter("P_PLANID", OracleType.Number);
            par_planID.Direction = ParameterDirection.Input;
            par_planID.Value = planID;
            _cmdCommand.Parameters.Add(par_planID);

            OracleParameter par_formID = new OracleParameter("P_FORMID", OracleType.Number);
            par_formID.Direction = ParameterDirection.Input;
            par_formID.Value = formID;
            _cmdCommand.Parameters.Add(par_formID);

            OracleParameter par_positionId = new OracleParameter("P_POSITIONID", OracleType.Number);
            par_positionId.Direction = ParameterDirection.Input;
            par_positionId.Value = positionId;
            _cmdCommand.Parameters.Add(par_positionId);

            OracleParameter par_dateParam = new OracleParameter("P_Date", OracleType.VarChar);
            par_dateParam.Direction = ParameterDirection.Input;
            par_dateParam.Value = Date;
            _cmdCommand.Parameters.Add(par_dateParam);

            // A numeric output parameter whose value exists only after ExecuteNonQuery has
            // returned.
            OracleParameter par_ID = new OracleParameter("P_ID", OracleType.Number);
            par_ID.Direction = ParameterDirection.Output;
            par_ID.Value = null;
            _cmdCommand.Parameters.Add(par_ID);

            _conConnection.Open();
            // ExecuteNonQuery fills the output parameters in place. Reading par_ID.Value before
            // this line would give the null set above.
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // If the procedure leaves P_ID NULL, Value holds DBNull and Convert.ToInt32 throws
            // InvalidCastException, so a value must always be assigned.
            return Convert.ToInt32(par_ID.Value);
        }
        /// <summary>
        /// Adds one detail row for a plan, form, position and date, with the date sent as an Oracle
        /// DateTime. No id or result is read back.
        /// </summary>
        public void InsertPlanDetails(int planID, int formID, int positionId, DateTime Date)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_INSERT_PLAN_DETAILS";

            OracleParameter par_planID = new OracleParameter("P_PLANID", OracleType.Number);
            par_planID.Direction = ParameterDirection.Input;
            par_planID.Value = planID;
            _cmdCommand.Parameters.Add(par_planID);

            OracleParameter par_formID = new OracleParameter("P_FORMID", OracleType.Number);
            par_formID.Direction = ParameterDirection.Input;
            par_formID.Value = formID;
            _cmdCommand.Parameters.Add(par_formID);

            OracleParameter par_positionId = new OracleParameter("P_POSITIONID", OracleType.Number);
            par_positionId.Direction = ParameterDirection.Input;
            par_positionId.Value = positionId;
            _cmdCommand.Parameters.Add(par_positionId);

            OracleParameter par_dateParam = new OracleParameter("P_Date", OracleType.DateTime);
            par_dateParam.Direction = ParameterDirection.Input;
            par_dateParam.Value = Date;
            _cmdCommand.Parameters.Add(par_dateParam);

            // Opened explicitly because ExecuteNonQuery requires an open connection. Only an
            // exception signals that the insert failed.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
            
        }
        /// <summary>
        /// Returns the detail rows of one plan. The procedure name must stay exactly as written,
        /// DETIALS included, because CommandText is matched by name.
        /// </summary>
        public DataTable GetPlanDetails(int PlanID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_DETIALS";

            OracleParameter par_PlanID = new OracleParameter("p_PlanID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Input;
            par_PlanID.Value = PlanID;
            _cmdCommand.Parameters.Add(par_PlanID);

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns detail rows for a date, optionally narrowed to one position. A null nPositionID
        /// is sent as DBNull, so P_POSITION_ID is NULL. For example, (today, 7) sends 7, while
        /// (today, null) sends NULL.
        /// </summary>
        public DataTable GetPlanDetailsByDate(DateTime PlanDate, int? nPositionID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_DETIALS_BY_DATE";

            OracleParameter  par_planDate = new OracleParameter("P_DETAIL_DATE", OracleType.DateTime);
            par_planDate.Direction = ParameterDirection.Input;
            par_planDate.Value = PlanDate;
            _cmdCommand.Parameters.Add(par_planDate);   

            OracleParameter par_positionID = new OracleParameter("P_POSITION_ID", OracleType.Number);
            par_positionID.Direction = ParameterDirection.Input;
            // The object cast gives the conditional one type for both the boxed int and
            // DBNull.Value.
            par_positionID.Value = nPositionID.HasValue ? nPositionID.Value : (object)DBNull.Value;
            _cmdCommand.Parameters.Add(par_positionID);   

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);

          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns plan rows tied to one username on one date. Unlike PlanForms, it always calls
        /// the same procedure, whatever HRIntegrated is set to.
        /// </summary>
        public DataTable dtGetPlanFormsByUser(string sUsername,DateTime dtmPlanDate) {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_BY_AUTHORIZED_USER";

            OracleParameter par_Username = new OracleParameter("P_USERNAME", OracleType.VarChar);
            par_Username.Direction = ParameterDirection.Input;
            par_Username.Value = sUsername;
            _cmdCommand.Parameters.Add(par_Username);

            OracleParameter par_planDate = new OracleParameter("P_DETAIL_DATE", OracleType.DateTime);
            par_planDate.Direction = ParameterDirection.Input;
            par_planDate.Value = dtmPlanDate;
            _cmdCommand.Parameters.Add(par_planDate);   

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);

          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns plan forms for a username, calling DBP_GETPLAN_FORMS when HR is integrated and
        /// DBP_GETPLAN_FORMS_CORE otherwise. Both variants receive P_USERNAME, unlike
        /// GetPlanEmployees, where only the non-integrated variant takes it.
        /// </summary>
        public DataTable PlanForms(string username)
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
                _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_FORMS";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_FORMS_CORE";
            }

            OracleParameter par_Username = new OracleParameter("P_USERNAME", OracleType.VarChar);
            par_Username.Direction = ParameterDirection.Input;
            par_Username.Value = username;
            _cmdCommand.Parameters.Add(par_Username);


            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Records a log row for a form, a user and a workflow id. The workflow id is sent as a
        /// VarChar string, while the form id is a Number.
        /// </summary>
        public void InsertPlanLog(int formID, string username, string workflowID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_INSERT_PLAN_LOG";

            OracleParameter par_FORM_ID = new OracleParameter("P_FORM_ID", OracleType.Number);
            par_FORM_ID.Direction = ParameterDirection.Input;
            par_FORM_ID.Value = formID;
            _cmdCommand.Parameters.Add(par_FORM_ID);

            OracleParameter par_USERNAME = new OracleParameter("P_USERNAME", OracleType.VarChar);
            par_USERNAME.Direction = ParameterDirection.Input;
            par_USERNAME.Value = username;
            _cmdCommand.Parameters.Add(par_USERNAME);


            OracleParameter par_WORKFLOW_ID = new OracleParameter("P_WORKFLOW_ID", OracleType.VarChar);
            par_WORKFLOW_ID.Direction = ParameterDirection.Input;
            par_WORKFLOW_ID.Value = workflowID;
            _cmdCommand.Parameters.Add(par_WORKFLOW_ID);

          
            // Opened before execution. The procedure returns no output, so only an exception
            // signals failure.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
          
            
        }
        /// <summary>
        /// Reports whether DBP_PLAN_SENT returns any row for this form and sending date: one or
        /// more rows gives true, an empty cursor gives false. The form id is taken as a string and
        /// sent as VarChar.
        /// </summary>
        public bool PlanSent(string FormID,DateTime SendingDate)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_PLAN_SENT";

            OracleParameter par_FormID = new OracleParameter("P_FORM_ID", OracleType.VarChar);
            par_FormID.Direction = ParameterDirection.Input;
            par_FormID.Value = FormID;
            _cmdCommand.Parameters.Add(par_FormID);

            OracleParameter par_SendingDate = new OracleParameter("P_SENDING_DATE", OracleType.DateTime);
            par_SendingDate.Direction = ParameterDirection.Input;
            par_SendingDate.Value = SendingDate;
            _cmdCommand.Parameters.Add(par_SendingDate);

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            // Only the row count matters here; the columns of the returned rows are never read.
            return dt.Rows.Count>0?true:false ;
        }
        /// <summary>
        /// Calls the same procedure with the same parameters as GetPlanDetailsByDate, so both
        /// return the same rows for the same arguments.
        /// </summary>
        public DataTable SearchPlanDetails(DateTime PlanDate, int? nPositionID)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GETPLAN_DETIALS_BY_DATE";

            OracleParameter par_planDate = new OracleParameter("P_DETAIL_DATE", OracleType.DateTime);
            par_planDate.Direction = ParameterDirection.Input;
            par_planDate.Value = PlanDate;
            _cmdCommand.Parameters.Add(par_planDate);   

            OracleParameter par_positionID = new OracleParameter("P_POSITION_ID", OracleType.Number);
            par_positionID.Direction = ParameterDirection.Input;
            par_positionID.Value = nPositionID.HasValue ? nPositionID.Value : (object)DBNull.Value;
            _cmdCommand.Parameters.Add(par_positionID);   

            OracleParameter ref_Cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);

          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Returns the number the procedure writes to P_RESULT for a form, user and sending date.
        /// The parameters are added in the order form id, username, sending date, which differs
        /// from the method's own argument order. The sending date is a string whose format the
        /// procedure parses.
        /// </summary>
        public int CheckSubmitForms(int nFormID, string sSendingDate, string sUsername) {
            // Only a connection and a command are built, because the result comes from an output
            // parameter, not a cursor. _dataAdapter keeps whatever an earlier call left in it.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_CHECK_SUMIT_FORMS";

            OracleParameter par_FormID = new OracleParameter("P_FORM_ID", OracleType.Number);
            par_FormID.Direction = ParameterDirection.Input;
            par_FormID.Value = nFormID;
            _cmdCommand.Parameters.Add(par_FormID);

            OracleParameter par_Username = new OracleParameter("P_USERNAME", OracleType.VarChar);
            par_Username.Direction = ParameterDirection.Input;
            par_Username.Value = sUsername;
            _cmdCommand.Parameters.Add(par_Username);

            OracleParameter par_SendingDate = new OracleParameter("P_SENDING_DATE", OracleType.VarChar);
            par_SendingDate.Direction = ParameterDirection.Input;
            par_SendingDate.Value = sSendingDate;
            _cmdCommand.Parameters.Add(par_SendingDate);

            OracleParameter par_Result = new OracleParameter("P_RESULT", OracleType.Number);
            par_Result.Direction = ParameterDirection.Output;
            par_Result.Value = null;
            _cmdCommand.Parameters.Add(par_Result);

        
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
           
            // Read after execution. A NULL result would reach Convert.ToInt32 as DBNull and throw.
            return Convert.ToInt32(par_Result.Value);
        
        }

        /// <summary>
        /// Returns the integer the procedure writes to P_PlanID after matching a plan name and a
        /// start and end date. All three are sent as VarChar strings, unlike InsertPlan, which
        /// sends its dates as DateTime.
        /// </summary>
        public int CheckExistPlans(string PlaneName,string StartDate,string EndDate)
        {
              _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
        

            _conConnection.ConnectionString = _ConnectionString;

            // Same setup as the other check methods: a stored procedure call with inputs first and
            // a single numeric output added last.
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_CHECK_EXIST_PLANS";

            OracleParameter par_PlanName = new OracleParameter("P_PlanName", OracleType.VarChar);
            par_PlanName.Direction = ParameterDirection.Input;
            par_PlanName.Value = PlaneName;
            _cmdCommand.Parameters.Add(par_PlanName);

            OracleParameter par_StartDate = new OracleParameter("P_StartDate", OracleType.VarChar);
            par_StartDate.Direction = ParameterDirection.Input;
            par_StartDate.Value = StartDate;
            _cmdCommand.Parameters.Add(par_StartDate);

            OracleParameter par_EndDate = new OracleParameter("P_EndDate", OracleType.VarChar);
            par_EndDate.Direction = ParameterDirection.Input;
            par_EndDate.Value = EndDate;
            _cmdCommand.Parameters.Add(par_EndDate);

            OracleParameter par_PlanID = new OracleParameter("P_PlanID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Output;
            par_PlanID.Value = null;
            _cmdCommand.Parameters.Add(par_PlanID);

        
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
           
            // Convert.ToInt32 throws if the procedure leaves P_PlanID NULL, since Value then holds
            // DBNull.
            return Convert.ToInt32(par_PlanID.Value);
        }

        /// <summary>
        /// Returns the rows from DBP_GET_PLAN_TASK. The plan id is sent first as a Number, then
        /// form, position and date as strings, although plan_id is the method's last argument.
        /// Reordering the Parameters.Add calls changes the order the procedure receives them in.
        /// </summary>
        public DataTable DBP_GET_PLAN_TASK(string formName, string position, string eventDate, int plan_id)
        {
            DataTable dt = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_PLANS.DBP_GET_PLAN_TASK";

            OracleParameter par_PlanID = new OracleParameter("P_PLAN_ID", OracleType.Number);
            par_PlanID.Direction = ParameterDirection.Input;
            par_PlanID.Value = plan_id;
            _cmdCommand.Parameters.Add(par_PlanID);

            OracleParameter par_FORM = new OracleParameter("P_FORM", OracleType.VarChar);
            par_FORM.Direction = ParameterDirection.Input;
            par_FORM.Value = formName;
            _cmdCommand.Parameters.Add(par_FORM);

            OracleParameter par_POSITION = new OracleParameter("P_POSITION", OracleType.VarChar);
            par_POSITION.Direction = ParameterDirection.Input;
            par_POSITION.Value = position;
            _cmdCommand.Parameters.Add(par_POSITION);

            OracleParameter par_PLAN_DATE = new OracleParameter("P_PLAN_DATE", OracleType.VarChar);
            par_PLAN_DATE.Direction = ParameterDirection.Input;
            par_PLAN_DATE.Value = eventDate;
            _cmdCommand.Parameters.Add(par_PLAN_DATE);

            // Named in upper case here, like in SearchPlan. The rows from this cursor become the
            // returned table.
            OracleParameter ref_Cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            ref_Cur.Direction = ParameterDirection.Output;
            ref_Cur.Value = null;
            _cmdCommand.Parameters.Add(ref_Cur);
          
            _dataAdapter.SelectCommand = _cmdCommand;
           
            _dataAdapter.Fill(dt);
            return dt;
        }
    }
}
