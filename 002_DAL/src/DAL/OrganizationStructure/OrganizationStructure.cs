/*
 * Wraps Oracle stored procedures for an organization chart and for employee substitution in
 * workflow documents, and exposes each procedure as a method that returns a DataTable, an int, a
 * bool or nothing. Every method builds a new connection and command, and a data adapter when it
 * reads rows. It then names one package procedure, binds its inputs plus an output cursor or
 * output status, and either fills a table through the adapter or opens the connection and runs a
 * non-query. Many methods choose between two procedure names using WebsiteConfig.HRIntegrated or
 * WebsiteConfig.HRStructure, and some also change the type of the identifying parameter between a
 * numeric id and a VarChar user name. The only state the methods share is the connection string
 * and three object fields, which each call overwrites, so no method depends on another having run
 * first.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.OrganizationStructure
{
    /// <summary>
    /// Gives data access for the chart and workflow procedures. An instance keeps no results
    /// between calls, and each public method can be called on its own in any order.
    /// </summary>
    public class OrganizationStructure
    {
        /// <summary>
        /// Read once, when the instance is constructed. Every method copies it into the new
        /// connection it builds, so an instance keeps the value it saw at construction time.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// Replaced at the start of each non-query and most query methods, so it only refers to the
        /// connection of the latest call. GetEmployeeInfo uses a local connection and leaves this
        /// field alone.
        /// </summary>
        private OracleConnection _conConnection;
        /// <summary>
        /// Overwritten per call, like the connection field. The bool-returning methods read their
        /// output parameter back through this field after execution, so nothing may replace it
        /// between ExecuteNonQuery and that read.
        /// </summary>
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Only query methods assign this, so after a non-query call it still holds the adapter of
        /// some earlier query.
        /// </summary>
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Returns the rows that GetCharts yields through its P_REF_CUR cursor and takes no input.
        /// The connection is never opened explicitly here: DbDataAdapter.Fill opens a closed
        /// connection for the call and closes it again, so the table is fully loaded when it is
        /// returned.
        /// </summary>
        public DataTable GetCharts()
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            // CommandType.StoredProcedure with a package-qualified name makes the provider call
            // PKG_ORGANIZATIONSTRUCTURE.GetCharts directly, not run a SQL text.
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.GetCharts";

            // The procedure hands back its result set through this ref cursor. Fill reads the rows
            // from it, so the name and the Output direction must match the procedure's out
            // parameter.
            OracleParameter param = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            // With no rows, the table comes back empty, not null. Errors raised by the procedure
            // surface as exceptions from Fill.
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Runs the delete procedure for one position id and returns nothing, so the caller learns
        /// of a failure only through an exception. ValidatePositionDeletion is a separate query on
        /// the same P_POS_ID and is not called from here.
        /// </summary>
        public void DeletePositionByID(int nPositionId)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_DELETE_POSITION_POSID";

            OracleParameter paramInput = new OracleParameter("P_Pos_ID", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nPositionId;
            _cmdCommand.Parameters.Add(paramInput);
            // ExecuteNonQuery, unlike Fill, needs an already open connection. The finally block
            // closes it even when the procedure raises an error.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }
        /// <summary>
        /// Looks up rows by a numeric id through GETEMPBYID. The id goes in as P_ID and the rows
        /// come back through P_REF_CUR.
        /// </summary>
        public DataTable GetEmployeeByID(int ID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.GETEMPBYID";
            OracleParameter paramInput = new OracleParameter("P_ID", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = ID;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter param = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Returns the tree rows for one chart type. This procedure uses p_tree as its cursor name
        /// instead of P_REF_CUR, so the names here follow each procedure's own signature.
        /// </summary>
        public DataTable GetTreeByType(int ChartType)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_get_tree_by_type";

            OracleParameter paramInput = new OracleParameter("p_type", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = ChartType;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter param = new OracleParameter("p_tree", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }
        /// <summary>
        /// Returns the position tree for one node. The flag only decides which procedure runs; both
        /// receive the same p_node_id input and p_tree cursor.
        /// </summary>
        public DataTable GetPositionTree(int nodeID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // When HRStructure is set the _HR procedure runs, otherwise dbp_GetPositionTree does.
            // The parameter list is identical either way.
            if (WebsiteConfig.HRStructure)
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GetpositionTree_HR";
            else
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetPositionTree";

            OracleParameter paramInput = new OracleParameter("p_node_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nodeID;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter param = new OracleParameter("p_tree", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }
        /// <summary>
        /// Returns the tree of a chart node through p_tree, keyed by both a chart id and a node id.
        /// The procedure is picked by HRIntegrated, and the _core variant runs when the flag is
        /// off.
        /// </summary>
        public DataTable GetTreeWithoutSub(int chartID, int NodeID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetTree_withoutSub";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetTree_withoutSub_core";
            }

            OracleParameter paramInput = new OracleParameter("p_chart_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = chartID;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter paramInput1 = new OracleParameter("p_node_id", OracleType.Number);
            paramInput1.Direction = ParameterDirection.Input;
            paramInput1.Value = NodeID;
            _cmdCommand.Parameters.Add(paramInput1);

            OracleParameter param = new OracleParameter("p_tree", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }
        /// <summary>
        /// The meaning of EMPID depends on HRIntegrated. When the flag is set it is parsed into a
        /// numeric P_EMPID for dbp_GetSignature; otherwise the raw string goes to
        /// dbp_GetSignature_core as P_USERNAME. Either way the rows come back through P_REF_CUR.
        /// </summary>
        public DataTable GetSignature(string EMPID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetSignature";
                OracleParameter paramInput1 = new OracleParameter("P_EMPID", OracleType.Number);
                paramInput1.Direction = ParameterDirection.Input;
                // Convert.ToInt32 on a string turns "42" into 42, turns null into 0, and throws
                // FormatException for text such as "abc". In this branch the caller must therefore
                // pass a whole number in string form.
                paramInput1.Value = Convert.ToInt32(EMPID);
                _cmdCommand.Parameters.Add(paramInput1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetSignature_core";
                OracleParameter paramInput1 = new OracleParameter("P_USERNAME", OracleType.VarChar);
                paramInput1.Direction = ParameterDirection.Input;
                paramInput1.Value = EMPID;
                _cmdCommand.Parameters.Add(paramInput1);
            }

            OracleParameter param = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Deletes one chart node by id through dbp_delete_chart_node. It opens and closes its own
        /// connection around the call, as DeletePositionByID does.
        /// </summary>
        public void DeleteChartNode(int nodeID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_delete_chart_node";

            OracleParameter paramInput = new OracleParameter("p_node_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nodeID;
            _cmdCommand.Parameters.Add(paramInput);

            // The explicit open is required for ExecuteNonQuery, and the finally returns the
            // connection even if the procedure fails.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
          
        }
        /// <summary>
        /// Runs dbp_ValidatePosDeletion for a position id and returns whatever rows it yields. What
        /// those rows mean for the deletion is decided inside the procedure; this method does no
        /// check of its own.
        /// </summary>
        public DataTable ValidatePositionDeletion(int nPositionId)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_ValidatePosDeletion";
            OracleParameter paramInput = new OracleParameter("P_POS_ID", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nPositionId;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter param = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Sends the node to change and the new related node id to dbp_UpdateChart. For example,
        /// UpdateChart(15, 3) binds p_node_id = 15 and p_new_node_id = 3. Nothing is returned.
        /// </summary>
        public void UpdateChart(int CurrentNodeID, int ParentID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_UpdateChart";

            OracleParameter paramInput = new OracleParameter("p_node_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = CurrentNodeID;
            _cmdCommand.Parameters.Add(paramInput);

            // The ParentID argument is bound under the name p_new_node_id, so the procedure's
            // parameter name, not the C# name, decides how it is used.
            OracleParameter paramInput1 = new OracleParameter("p_new_node_id", OracleType.Number);
            paramInput1.Direction = ParameterDirection.Input;
            paramInput1.Value = ParentID;
            _cmdCommand.Parameters.Add(paramInput1);

            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Adds a tree node and returns the procedure's p_status. In HRIntegrated mode nEmpID must
        /// be numeric text and goes to dbp_AddTreeNode as p_emp_id; otherwise it is sent unchanged
        /// as P_username to the _core procedure. In this overload p_company_id is always -1.
        /// </summary>
        public int addNode(int nChartID, string sNodeType, int nParentID, int nBranch, int nDept, int nPosistion, string nEmpID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // The employee parameter is added before the shared ones, so its place in the
            // collection differs from the other addNode overload, where p_emp_id comes seventh.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddTreeNode";
                OracleParameter paramInput1 = new OracleParameter("p_emp_id", OracleType.Number);
                paramInput1.Direction = ParameterDirection.Input;
                // The same Convert.ToInt32 rule as in GetSignature applies: null becomes 0 and
                // non-numeric text throws FormatException before any database call.
                paramInput1.Value = Convert.ToInt32(nEmpID);
                _cmdCommand.Parameters.Add(paramInput1);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddTreeNode_core";
                OracleParameter paramInput1 = new OracleParameter("P_username", OracleType.VarChar);
                paramInput1.Direction = ParameterDirection.Input;
                paramInput1.Value = nEmpID;
                _cmdCommand.Parameters.Add(paramInput1);
            }

            OracleParameter paramInput = new OracleParameter("p_chart_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nChartID;
            _cmdCommand.Parameters.Add(paramInput);

            // paramInput is reused as a variable for each new parameter. Each OracleParameter is a
            // separate object already added to the collection, so later reassignment does not
            // change earlier ones.
            paramInput = new OracleParameter("p_node_type", OracleType.VarChar);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = sNodeType;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_parent_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nParentID;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_branch", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nBranch;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_dept", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nDept;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_position", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nPosistion;
            _cmdCommand.Parameters.Add(paramInput);

            // This overload hard-codes -1 for the company id, while the eight-argument overload
            // lets the caller pass one.
            paramInput = new OracleParameter("p_company_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = -1;
            _cmdCommand.Parameters.Add(paramInput);

            // p_status is the only result of the call. The 0 assigned here is a placeholder, and
            // the procedure's output replaces it after ExecuteNonQuery.
            OracleParameter param = new OracleParameter("p_status", OracleType.Number);
            param.Direction = ParameterDirection.Output;
            param.Value = 0;
            _cmdCommand.Parameters.Add(param);

            // The connection is opened only after every parameter is bound, so it stays open only
            // for the execution itself.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // The output value is still on the parameter object after Close, so reading it here
            // works. Convert.ToInt32 turns the provider's number into the int that is returned.
            return Convert.ToInt32(param.Value);

        }

        /// <summary>
        /// Always calls dbp_AddTreeNode with a numeric employee id and a caller-supplied company
        /// id, whatever HRIntegrated says. It returns p_status the same way as the other overload.
        /// </summary>
        public int addNode(int nChartID, string sNodeType, int nParentID, int nBranch, int nDept, int nPosistion, int nEmpID,
            int nCompanyID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddTreeNode";

            OracleParameter paramInput = new OracleParameter("p_chart_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nChartID;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_node_type", OracleType.VarChar);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = sNodeType;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_parent_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nParentID;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_branch", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nBranch;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_dept", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nDept;
            _cmdCommand.Parameters.Add(paramInput);

            paramInput = new OracleParameter("p_position", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nPosistion;
            _cmdCommand.Parameters.Add(paramInput);

            // The employee id is bound as a number directly, so this overload does no string
            // parsing.
            OracleParameter paramInput1 = new OracleParameter("p_emp_id", OracleType.Number);
            paramInput1.Direction = ParameterDirection.Input;
            paramInput1.Value = nEmpID;
            _cmdCommand.Parameters.Add(paramInput1);

            paramInput = new OracleParameter("p_company_id", OracleType.Number);
            paramInput.Direction = ParameterDirection.Input;
            paramInput.Value = nCompanyID;
            _cmdCommand.Parameters.Add(paramInput);

            OracleParameter param = new OracleParameter("p_status", OracleType.Number);
            param.Direction = ParameterDirection.Output;
            param.Value = 0;
            _cmdCommand.Parameters.Add(param);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            return Convert.ToInt32(param.Value);

        }

        /// <summary>
        /// Returns the subtree below one node through dbp_GetSubTree. The node id goes in as
        /// p_node_id and the rows come back through p_tree.
        /// </summary>
        public DataTable getSubTree(int nID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_GetSubTree";

            _cmdCommand.Connection = _conConnection;
            OracleParameter param = new OracleParameter("p_node_id", OracleType.Number);
            param.Value = nID;
            param.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_tree", OracleType.Cursor);
            // An Output parameter sends no input value to the procedure, so the empty string
            // assigned here is not passed as data.
            param.Value = "";
            param.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }
        /// <summary>
        /// Returns the rows for one parent id through p_tree, using dbp_getTree when HRIntegrated
        /// is set and dbp_getTree_core otherwise.
        /// </summary>
        public DataTable getTree(int nParentId)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_getTree";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_getTree_core";
            }


            OracleParameter param = new OracleParameter("p_parent_id", OracleType.Number);
            param.Value = nParentId;
            param.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_tree", OracleType.Cursor);
            param.Value = "";
            param.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Returns chart details for a chart type. The HR flag and the language are passed in as
        /// numbers, and the procedure is chosen by HRStructure. The bHrIntegrated argument is sent
        /// as data and does not choose the procedure; only WebsiteConfig.HRStructure does that.
        /// </summary>
        public DataTable GetAllChartDetails(int nChartType, bool bHrIntegrated, int bLanguage)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRStructure)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GET_CHART_DETAILS_HR";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GET_CHART_DETAILS";
            }

            OracleParameter param = new OracleParameter("P_CHART_TYPE", OracleType.Number);
            param.Value = nChartType;
            param.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param);

            OracleParameter paramHrIntegrated = new OracleParameter("P_HR_INTEGRATED", OracleType.Number);
            // Convert.ToInt32 maps true to 1 and false to 0, so P_HR_INTEGRATED always receives
            // one of those two numbers.
            paramHrIntegrated.Value = Convert.ToInt32(bHrIntegrated);
            paramHrIntegrated.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(paramHrIntegrated);

            OracleParameter param1 = new OracleParameter("P_LANG", OracleType.Number);
            // bLanguage is an int despite its prefix and is passed through unchanged as P_LANG.
            param1.Value = bLanguage;
            param1.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("p_tree", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(param2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }
        /// <summary>
        /// Takes the same three inputs as GetAllChartDetails and returns its rows through p_tree.
        /// It always calls DBP_GET_CHART_FOR_ACTIVE_EMP, with no configuration switch.
        /// </summary>
        public DataTable GetChartForActiveEmployees(int nChartType, bool bHrIntegrated, int bLanguage)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GET_CHART_FOR_ACTIVE_EMP";

            OracleParameter param = new OracleParameter("P_CHART_TYPE", OracleType.Number);
            param.Value = nChartType;
            param.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param);

            OracleParameter paramHrIntegrated = new OracleParameter("P_HR_INTEGRATED", OracleType.Number);
            paramHrIntegrated.Value = Convert.ToInt32(bHrIntegrated);
            paramHrIntegrated.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(paramHrIntegrated);

            OracleParameter param1 = new OracleParameter("P_LANG", OracleType.Number);
            param1.Value = bLanguage;
            param1.Direction = ParameterDirection.Input;
            _cmdCommand.Parameters.Add(param1);

            OracleParameter param2 = new OracleParameter("p_tree", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            _cmdCommand.Parameters.Add(param2);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Passes an employee, a representative and a replacement, each as a display name plus user
        /// name, together with optional filters: form code, form name, a date range and a document
        /// id list. They go to the substitution procedure of the package chosen by HRIntegrated. It
        /// returns false only when p_outputmessage comes back as exactly "error" and true in every
        /// other case.
        /// </summary>
        public bool vUpdateWFLEmpSubOnAllProcesses(string sEmp_Name, string sEmp_UserName, string sRep_Name, string sRep_UserName, string sReplacedBy_Name,
            string sReplacedBy_UserName, string sFormCode, string sFormName, DateTime? dtFromDate, DateTime? dtToDate, string sDocumentIDs)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.UPDATE_WFLEmpSubOnAllProcesses";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.UPDATE_WFLEmpSubOnAllProcesses";
            }


            OracleParameter param = new OracleParameter("p_empname", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sEmp_Name;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_empusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sEmp_UserName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_repname", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sRep_Name;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_repusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sRep_UserName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_replacedbyname", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sReplacedBy_Name;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_replacedbyusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sReplacedBy_UserName;
            _cmdCommand.Parameters.Add(param);

            // A VarChar output needs a Size so the provider can reserve a buffer. Up to 100
            // characters of the procedure's message are received.
            param = new OracleParameter("p_outputmessage", OracleType.VarChar);
            param.Direction = ParameterDirection.Output;
            param.IsNullable = true;
            param.Size = 100;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_formname", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sFormName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_documentids", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sDocumentIDs;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_formcode", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            // A null form code is sent as DBNull.Value so the procedure receives SQL NULL.
            if (sFormCode == null)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = sFormCode;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_fromdate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            // Each missing date becomes SQL NULL, and a present one is sent as its DateTime value.
            // For example, a call with only dtFromDate set sends that date for p_fromdate and NULL
            // for p_todate.
            if (!dtFromDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtFromDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_todate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            if (!dtToDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtToDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            // The connection is opened only now, after all parameters are bound, and closed right
            // after the call. The output message is read afterwards from the parameter collection.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();


            // The value is looked up by name in the collection of the command this call built. If
            // the procedure leaves the message NULL, DBNull.ToString() gives an empty string, and
            // the method returns true.
            string strOutputMessage = _cmdCommand.Parameters["p_outputmessage"].Value.ToString();

            // The comparison is exact and case-sensitive: "Error" or "error " would count as
            // success.
            if (strOutputMessage == "error")
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Returns all rows from GetAllProcRepTransactions, with no inputs, choosing the package by
        /// HRIntegrated. With no rows the result is an empty table.
        /// </summary>
        public DataTable dtGetAllProcessTransactions()
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.GetAllProcRepTransactions";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.GetAllProcRepTransactions";
            }

            OracleParameter param = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Sends a transaction id, the modifying user's name and user name, and a document id list
        /// to Update_WFLRestoreTransaction. Like vUpdateWFLEmpSubOnAllProcesses, it returns false
        /// only when p_outputmessage equals "error".
        /// </summary>
        public bool vUpdate_WFLRestoreTransaction(int nID, string sModifiedBy_Name, string sModifiedBy_UserName, string sDocumentIDs)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.Update_WFLRestoreTransaction";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.Update_WFLRestoreTransaction";
            }

            OracleParameter param = new OracleParameter("p_id", OracleType.Number);
            param.Direction = ParameterDirection.Input;
            param.Value = nID;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_modifiedbyname", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sModifiedBy_Name;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_modifiedbyusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sModifiedBy_UserName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_documentids", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sDocumentIDs;
            _cmdCommand.Parameters.Add(param);

            // This output is sized to 100 characters for the same buffer reason as in the
            // substitution method.
            param = new OracleParameter("p_outputmessage", OracleType.VarChar);
            param.Direction = ParameterDirection.Output;
            param.IsNullable = true;
            param.Size = 100;
            _cmdCommand.Parameters.Add(param);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

            // A NULL message becomes an empty string here, which counts as success.
            string strOutputMessage = _cmdCommand.Parameters["p_outputmessage"].Value.ToString();

            if (strOutputMessage == "error")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #region Employee

        /// <summary>
        /// Returns employee rows for a user name, using the PKG_Employees or PKG_Employees_core
        /// package by HRIntegrated. It uses local connection, command and adapter objects instead
        /// of the fields, so it leaves the shared fields as they were.
        /// </summary>
        public DataTable GetEmployeeInfo(string userName)
        {
            DataTable dtbl = new DataTable();
            OracleConnection con = new OracleConnection();
            OracleCommand cmd = new OracleCommand();
            OracleDataAdapter da = new OracleDataAdapter();

            con.ConnectionString = this._ConnectionString; ;
            cmd.Connection = con;
            cmd.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                cmd.CommandText = "PKG_Employees.DBP_GETEMP_INFO";
            }
            else
            {
                cmd.CommandText = "PKG_Employees_core.DBP_GETEMP_INFO";
            }

            OracleParameter param = new OracleParameter("P_USERNAME", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            // The user name is upper-cased with the current culture before binding, so "abc.def"
            // is sent as "ABC.DEF". A null userName throws NullReferenceException here, before any
            // database work.
            param.Value = userName.ToUpper();
            cmd.Parameters.Add(param);

            OracleParameter param2 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param2.Direction = ParameterDirection.Output;
            param2.Value = null;
            cmd.Parameters.Add(param2);

            da.SelectCommand = cmd;
            da.Fill(dtbl);

            return dtbl;
        }

        /// <summary>
        /// Returns the rows of documents for a user name, filtered by document ids, form code and
        /// an optional date range. Unlike most methods here, it returns null instead of an empty
        /// table when no rows match, so callers must check for null.
        /// </summary>
        public DataTable GetNeedsActionDocuemntByUserName(string sEmpUserName, string sFormCode, DateTime? dtFromDate, DateTime? dtToDate, string sDocumentIDs)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.Get_NeedAction_Doc_By_UserName";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.Get_NeedAction_Doc_By_UserName";
            }

            OracleParameter param = new OracleParameter("p_empusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sEmpUserName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_documentids", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sDocumentIDs;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_formcode", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            if (sFormCode == null)
            {
                param.Value = sFormCode;
            }
            else
            {
                param.Value = sFormCode;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_fromdate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            // A missing bound becomes SQL NULL, as in the substitution method, leaving that end of
            // the date range to the procedure.
            if (!dtFromDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtFromDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_todate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            if (!dtToDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtToDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            // Zero rows give null. One or more rows give the filled table.
            if (dtbl.Rows.Count > 0)
                return dtbl;
            else
                return null;

        }

        /// <summary>
        /// Same user name, form code and date filters as GetNeedsActionDocuemntByUserName, but
        /// without a document id list. It always returns the table, which is empty when nothing
        /// matches.
        /// </summary>
        public DataTable GetNeedsActionTasksByUserName(string sEmpUserName, string sFormCode, DateTime? dtFromDate, DateTime? dtToDate)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.Get_NeedsAction_By_UserName";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.Get_NeedsAction_By_UserName";
            }

            OracleParameter param = new OracleParameter("p_empusername", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sEmpUserName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_formcode", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            if (sFormCode == null)
            {
                param.Value = sFormCode;
            }
            else
            {
                param.Value = sFormCode;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_fromdate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            if (!dtFromDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtFromDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_todate", OracleType.DateTime);
            param.Direction = ParameterDirection.Input;
            if (!dtToDate.HasValue)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = dtToDate.Value;
            }
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;

        }

        /// <summary>
        /// Returns the detail rows of one transaction for a given name, bound as P_TRANSID and
        /// P_REPNAME, from the package chosen by HRIntegrated.
        /// </summary>
        public DataTable dtGetTransactionDetails(int nTransID, string sRepName)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG.GET_TRANSACTION_DETAILS";
            }
            else
            {
                _cmdCommand.CommandText = "WORKFLOW_DOCUMENT_PKG_CORE.GET_TRANSACTION_DETAILS";
            }

            OracleParameter param = new OracleParameter("P_TRANSID", OracleType.Number);
            param.Direction = ParameterDirection.Input;
            param.Value = nTransID;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("P_REPNAME", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = sRepName;
            _cmdCommand.Parameters.Add(param);

            param = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            param.Value = null;
            _cmdCommand.Parameters.Add(param);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);

            return dtbl;
        }

        #endregion

        #region Get Chart ID

        /// <summary>
        /// Looks up a node id for a user and returns the ID column of the first row the procedure
        /// yields, or -1 when it yields none. For example, rows with IDs 7 and 9 give 7.
        /// </summary>
        public int nGetParentNodeIdCode(string username)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            // In HRIntegrated mode the argument is bound as P_HRS_EMP_ID for
            // DBP_GET_PARENT_NODE_ID. Otherwise it goes as P_USERNAME to the _CORE procedure.
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GET_PARENT_NODE_ID";
                OracleParameter param = new OracleParameter("P_HRS_EMP_ID", OracleType.Number);
                param.Direction = ParameterDirection.Input;
                param.Value = username;
                _cmdCommand.Parameters.Add(param);
            }
            else
            {
                _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GET_PARENT_NODE_ID_CORE";
                OracleParameter param = new OracleParameter("P_USERNAME", OracleType.VarChar);
                param.Direction = ParameterDirection.Input;
                param.Value = username;
                _cmdCommand.Parameters.Add(param);
            }

            OracleParameter param1 = new OracleParameter("p_ref_cur", OracleType.Cursor);
            param1.Direction = ParameterDirection.Output;
            param1.Value = null;
            _cmdCommand.Parameters.Add(param1);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            // Only the first row is read and any further rows are ignored. The cursor must include
            // a column named ID, or the row lookup throws ArgumentException.
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                // Convert.ToInt32 turns the provider's numeric value into an int. The -1 returned
                // for an empty result lets callers tell "no node found" apart from a real id.
                return Convert.ToInt32(dtbl.Rows[0]["ID"]);
            }
            else return -1;
        }
        #endregion

    }

}
