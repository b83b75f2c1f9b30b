/*
 * Calls stored procedures in the PKG_WMS Oracle package to insert, update, delete and read
 * warehouses, warehouse cabinets, shelf capacities and cabinet shelves, and to check a scanned or
 * typed warehouse number. Every public method builds a new OracleConnection and OracleCommand in
 * the instance fields, sets the command to stored-procedure mode, and adds named parameters. Write
 * methods then open the connection, run ExecuteNonQuery and close it. Read methods hand the
 * command to an OracleDataAdapter, which fills a DataTable from the P_REF_CUR output cursor. The
 * methods share only the connection string and have no required call order, because each call
 * replaces the objects left by the previous one.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace DAL.WMS
{
    /// <summary>
    /// Stateless between calls apart from the three ADO.NET fields, which are overwritten at the
    /// start of every method, so an instance keeps only the connection, command and adapter of its
    /// latest call and needs no setup before use.
    /// </summary>
    public class WareHouse
    {
        #region Data Members
        /// <summary>
        /// Connection built fresh by each method; write methods open and close it explicitly, while
        /// read methods leave opening and closing to the adapter's Fill.
        /// </summary>
        private OracleConnection _conConnection;
        /// <summary>
        /// Command of the latest call, still holding that call's parameter collection until the
        /// next method replaces it.
        /// </summary>
        private OracleCommand _cmdCommand;
        /// <summary>
        /// Adapter set only by the read methods and by nCheckOnWHNo; it runs the command as its
        /// SelectCommand and copies the cursor rows into a DataTable.
        /// </summary>
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Field initializer, so the connection string is read from DatabaseConfig once, when the
        /// instance is constructed; a later change to that setting reaches only instances created
        /// afterwards.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        #endregion

        #region WAM_WAREHOUSES_

        /// <summary>
        /// Adds a warehouse row through DP_WAM_WAREHOUSES_INSERT; all nine arguments go in as input
        /// parameters, and the method returns nothing, so the caller gets no generated ID back.
        /// </summary>
        public void vWarehousesInsert(string sCode, string sName, Int32 nCityCode, string sAddress,
                                Int32 nNumberOfSections, Int32 nManagerID, Int32 nAreaMeter, DateTime dtCreationDate, string sCreatedBy)
        {
            // A new command starts with an empty Parameters collection; reusing the old one would
            // keep the previous call's parameters and send duplicates to the procedure.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            // StoredProcedure mode makes the provider treat CommandText as a package.procedure
            // name, not as SQL text, so the string must match a procedure in PKG_WMS exactly.
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_INSERT";

            // Parameter names must match the procedure's argument names; renaming one on either
            // side breaks the call at run time, not at compile time.
            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_NAME = new OracleParameter("P_NAME", OracleType.VarChar);
            prm_NAME.Direction = ParameterDirection.Input;
            prm_NAME.Value = sName;
            _cmdCommand.Parameters.Add(prm_NAME);

            // The method's city code goes to the procedure argument P_CRG_CTY_ID; the Int32 is
            // sent as an Oracle NUMBER.
            OracleParameter prm_CITY = new OracleParameter("P_CRG_CTY_ID", OracleType.Number);
            prm_CITY.Direction = ParameterDirection.Input;
            prm_CITY.Value = nCityCode;
            _cmdCommand.Parameters.Add(prm_CITY);

            OracleParameter prm_ADRR = new OracleParameter("P_ADDRESS", OracleType.VarChar);
            prm_ADRR.Direction = ParameterDirection.Input;
            prm_ADRR.Value = sAddress;
            _cmdCommand.Parameters.Add(prm_ADRR);

            OracleParameter prm_NS = new OracleParameter("P_NUMBER_OF_SECTIONS", OracleType.Number);
            prm_NS.Direction = ParameterDirection.Input;
            prm_NS.Value = nNumberOfSections;
            _cmdCommand.Parameters.Add(prm_NS);

            OracleParameter prm_AM = new OracleParameter("P_AREA_METER", OracleType.Number);
            prm_AM.Direction = ParameterDirection.Input;
            prm_AM.Value = nAreaMeter;
            _cmdCommand.Parameters.Add(prm_AM);

            OracleParameter prm_MID = new OracleParameter("P_HRS_MGR_ID", OracleType.Number);
            prm_MID.Direction = ParameterDirection.Input;
            prm_MID.Value = nManagerID;
            _cmdCommand.Parameters.Add(prm_MID);

            // The creation date comes from the caller, not from the database clock, so whatever
            // DateTime is passed is what gets stored.
            OracleParameter prm_CD = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            prm_CD.Direction = ParameterDirection.Input;
            prm_CD.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(prm_CD);

            OracleParameter prm_CB = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            prm_CB.Direction = ParameterDirection.Input;
            prm_CB.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(prm_CB);

            // Open sits outside the try, so if it fails there is no open connection to close; once
            // it succeeds, the finally block closes the connection even when the procedure raises
            // an error, which then reaches the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Changes the warehouse identified by nID through DP_WAM_WAREHOUSES_UPDATE, resending
        /// every editable column together with the modification date and user; the caller has to
        /// pass current values for fields it does not mean to change.
        /// </summary>
        public void vWarehousesUpdate(Int32 nID, string sCode, string sName, Int32 nCityCode, string sAddress,
                               Int32 nNumberOfSections, Int32 nManagerID, Int32 nAreaMeter,DateTime dtModificationDate, string sModifiedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_UPDATE";

            // P_ID picks the row to update; the other parameters carry the new values.
            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_NAME = new OracleParameter("P_NAME", OracleType.VarChar);
            prm_NAME.Direction = ParameterDirection.Input;
            prm_NAME.Value = sName;
            _cmdCommand.Parameters.Add(prm_NAME);

            OracleParameter prm_CITY = new OracleParameter("P_CRG_CTY_ID", OracleType.Number);
            prm_CITY.Direction = ParameterDirection.Input;
            prm_CITY.Value = nCityCode;
            _cmdCommand.Parameters.Add(prm_CITY);

            OracleParameter prm_ADRR = new OracleParameter("P_ADDRESS", OracleType.VarChar);
            prm_ADRR.Direction = ParameterDirection.Input;
            prm_ADRR.Value = sAddress;
            _cmdCommand.Parameters.Add(prm_ADRR);

            OracleParameter prm_NS = new OracleParameter("P_NUMBER_OF_SECTIONS", OracleType.Number);
            prm_NS.Direction = ParameterDirection.Input;
            prm_NS.Value = nNumberOfSections;
            _cmdCommand.Parameters.Add(prm_NS);

            OracleParameter prm_AM = new OracleParameter("P_AREA_METER", OracleType.Number);
            prm_AM.Direction = ParameterDirection.Input;
            prm_AM.Value = nAreaMeter;
            _cmdCommand.Parameters.Add(prm_AM);

            OracleParameter prm_MID = new OracleParameter("P_HRS_MGR_ID", OracleType.Number);
            prm_MID.Direction = ParameterDirection.Input;
            prm_MID.Value = nManagerID;
            _cmdCommand.Parameters.Add(prm_MID);

            OracleParameter prm_MD = new OracleParameter("P_MODIFICATION_DATE", OracleType.DateTime);
            prm_MD.Direction = ParameterDirection.Input;
            prm_MD.Value = dtModificationDate;
            _cmdCommand.Parameters.Add(prm_MD);

            OracleParameter prm_MB = new OracleParameter("P_MODIFIED_BY", OracleType.VarChar);
            prm_MB.Direction = ParameterDirection.Input;
            prm_MB.Value = sModifiedBy;
            _cmdCommand.Parameters.Add(prm_MB);

            // Same open and try/finally close pattern as the insert, so a database error still
            // closes the connection before it reaches the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
        }

        /// <summary>
        /// Removes the warehouse with the given ID through DP_WAM_WAREHOUSES_DELETE; whatever the
        /// procedure does about dependent cabinets is handled in the database.
        /// </summary>
        public void vWarehousesDelete(Int32 nID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_DELETE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            // Opens, executes and closes in sequence; an OracleException from the procedure goes
            // straight to the caller.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Reads one warehouse by ID; the returned table takes its columns from the cursor the
        /// procedure opens, and holds no rows when nothing matches.
        /// </summary>
        public DataTable dtWarehousesGet(Int32 nID)
        {
            // The table is created here and filled by the adapter, so the caller receives a new,
            // independent DataTable on each call.
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_GET";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            // The procedure returns its rows through this REF CURSOR output; the adapter reads the
            // rows from it after execution, so the value set before execution is only a
            // placeholder.
            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            // Fill opens the closed connection itself and closes it again afterwards, which is why
            // no Open or Close call appears in the read methods.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        /// <summary>
        /// Lists all warehouses through DP_WAM_WAREHOUSES_GET_ALL; the cursor is the only
        /// parameter, so no filter is applied on this side.
        /// </summary>
        public DataTable dtWarehousesGetAll()
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_GET_ALL";

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        /// <summary>
        /// Searches warehouses by name, city, address and section count; the two numeric filters
        /// are nullable so a caller can leave them out, and the procedure decides how null or empty
        /// values affect the search.
        /// </summary>
        public DataTable dtWarehousesSearch(string sName, Int32? nCityCode, string sAddress, Int32? nNumberOfSections)
        {

            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WAREHOUSES_SEARCH";

            OracleParameter prm_NM = new OracleParameter("P_NAME", OracleType.VarChar);
            prm_NM.Direction = ParameterDirection.Input;
            // The name string is assigned as it is, with no null-to-DBNull conversion like the one
            // used for the numeric filters below.
            prm_NM.Value = sName;
            _cmdCommand.Parameters.Add(prm_NM);

            OracleParameter prm_CID = new OracleParameter("P_CRG_CTY_ID", OracleType.Number);
            prm_CID.Direction = ParameterDirection.Input;
            // Maps a missing city to DBNull so the procedure receives SQL NULL; for example
            // nCityCode = 5 sends 5, and null sends NULL. The (object) cast is required because
            // the conditional operator needs one common type for DBNull and int?.
            prm_CID.Value = (nCityCode == null) ? DBNull.Value : (object)nCityCode;
            _cmdCommand.Parameters.Add(prm_CID);

            OracleParameter prm_ADR = new OracleParameter("P_ADDRESS", OracleType.VarChar);
            prm_ADR.Direction = ParameterDirection.Input;
            prm_ADR.Value = sAddress;
            _cmdCommand.Parameters.Add(prm_ADR);

            OracleParameter prm_NS = new OracleParameter("P_NUMBER_OF_SECTIONS", OracleType.Number);
            prm_NS.Direction = ParameterDirection.Input;
            // Same mapping for the section count: nNumberOfSections = 3 sends 3, and null sends
            // NULL.
            prm_NS.Value = (nNumberOfSections == null)?DBNull.Value : (object)nNumberOfSections;
            _cmdCommand.Parameters.Add(prm_NS);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }
       

        #endregion

        #region WAM_WHS_CABINETS_

        /// <summary>
        /// Creates a cabinet in a warehouse and returns the ID the procedure writes into P_ID;
        /// rows, columns and section describe the cabinet's layout and location in the warehouse.
        /// </summary>
        public Int32 nWHSCabinetsInsert(Int32 nId, string sCode, Int32 nWareHouseID, Int32 nNOofRows, 
            Int32 nNOofColumns,Int32 nWareHouseSection, DateTime dtCreationDate, string sCreatedBy)
        {
            // Placeholder that is overwritten after execution; the method returns the value read
            // from P_ID, not this zero.
            Int32 intReturenValue = 0;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CABINETS_INSERT";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            // P_ID is an output parameter, so the procedure fills it in; the nId argument assigned
            // here is not what the caller gets back.
            prm_ID.Direction = ParameterDirection.Output;
            prm_ID.Value = nId;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_WHID = new OracleParameter("P_WHS_ID", OracleType.Number);
            prm_WHID.Direction = ParameterDirection.Input;
            prm_WHID.Value = nWareHouseID;
            _cmdCommand.Parameters.Add(prm_WHID);

            OracleParameter prm_ROWS = new OracleParameter("P_NO_OF_ROWS", OracleType.Number);
            prm_ROWS.Direction = ParameterDirection.Input;
            prm_ROWS.Value = nNOofRows;
            _cmdCommand.Parameters.Add(prm_ROWS);

            OracleParameter prm_COL = new OracleParameter("P_NO_OF_COLUMNS", OracleType.Number);
            prm_COL.Direction = ParameterDirection.Input;
            prm_COL.Value = nNOofColumns;
            _cmdCommand.Parameters.Add(prm_COL);

            OracleParameter prm_SEC = new OracleParameter("P_WHS_SECTION", OracleType.Number);
            prm_SEC.Direction = ParameterDirection.Input;
            prm_SEC.Value = nWareHouseSection;
            _cmdCommand.Parameters.Add(prm_SEC);

            OracleParameter prm_CD = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            prm_CD.Direction = ParameterDirection.Input;
            prm_CD.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(prm_CD);

            OracleParameter prm_CB = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            prm_CB.Direction = ParameterDirection.Input;
            prm_CB.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(prm_CB);

            _conConnection.Open();
            // The output value is read before Close, while the command still holds the parameter
            // values set by this execution.
            _cmdCommand.ExecuteNonQuery();

            // Converts the procedure's NUMBER output to Int32, so an output of 42 returns 42; if
            // the procedure leaves P_ID null, Convert.ToInt32 on DBNull throws
            // InvalidCastException.
            intReturenValue = Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);
            _conConnection.Close();

            return intReturenValue;
        }

        /// <summary>
        /// Sends code, warehouse, rows, columns and section to DP_WAM_WHS_CABINETS_UPDATE without
        /// an ID parameter, so the procedure decides from these values which cabinet row changes.
        /// </summary>
        public void vWHSCabinetsUpdate(string sCode, Int32 nWareHouseID, Int32 nNOofRows,
            Int32 nNOofColumns, Int32 nWareHouseSection)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CABINETS_UPDATE";

            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_WHID = new OracleParameter("P_WHS_ID", OracleType.Number);
            prm_WHID.Direction = ParameterDirection.Input;
            prm_WHID.Value = nWareHouseID;
            _cmdCommand.Parameters.Add(prm_WHID);

            OracleParameter prm_ROWS = new OracleParameter("P_NO_OF_ROWS", OracleType.Number);
            prm_ROWS.Direction = ParameterDirection.Input;
            prm_ROWS.Value = nNOofRows;
            _cmdCommand.Parameters.Add(prm_ROWS);

            OracleParameter prm_COL = new OracleParameter("P_NO_OF_COLUMNS", OracleType.Number);
            prm_COL.Direction = ParameterDirection.Input;
            prm_COL.Value = nNOofColumns;
            _cmdCommand.Parameters.Add(prm_COL);

            OracleParameter prm_SEC = new OracleParameter("P_WHS_SECTION", OracleType.Number);
            prm_SEC.Direction = ParameterDirection.Input;
            prm_SEC.Value = nWareHouseSection;
            _cmdCommand.Parameters.Add(prm_SEC);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Removes the cabinet with the given ID through DP_WAM_WHS_CABINETS_DELETE; its shelves
        /// and capacity rows have separate delete methods below, which run only if a caller invokes
        /// them.
        /// </summary>
        public void vWHSCabinetsDelete(Int32 nID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CABINETS_DELETE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Reads one cabinet by ID into a new DataTable, with no rows when the ID does not exist.
        /// </summary>
        public DataTable dtWHSCabinetsGet(Int32 nID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CABINETS_GET";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }
        /// <summary>
        /// Lists the cabinets of one warehouse by passing its ID as P_WHS_ID to
        /// DP_WAM_WHS_CAB_GET_BYWHSID.
        /// </summary>
        public DataTable dtWHSCabinetGetWHS_ID(Int32 nWHS_ID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CAB_GET_BYWHSID";

            OracleParameter prm_WHID = new OracleParameter("P_WHS_ID", OracleType.Number);
            prm_WHID.Direction = ParameterDirection.Input;
            prm_WHID.Value = nWHS_ID;
            _cmdCommand.Parameters.Add(prm_WHID);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        /// <summary>
        /// Lists every cabinet through DP_WAM_WHS_CABINETS_GET_ALL without a filter.
        /// </summary>
        public DataTable dtWHSCabinetsGetALL()
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CABINETS_GET_ALL";

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        #endregion

        #region WAM_SHELF_CAPACITY_
        /// <summary>
        /// Sends a cabinet ID to DP_WAM_WHS_CAB_DELETE_DETAILS; which detail rows belonging to that
        /// cabinet are removed is decided by the procedure.
        /// </summary>
        public void vWAMShelfCapacityDeleteDetails(Int32 nCabID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_WHS_CAB_DELETE_DETAILS";

            OracleParameter prm_CABID = new OracleParameter("P_CAB_ID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();          
        }

        /// <summary>
        /// Rewrites one shelf-capacity row identified by nID, resending cabinet, shelf, box type
        /// and allowed box count.
        /// </summary>
        public void vWAMShelfCapacityUpdate(Int32 nID, Int32 nCabID, Int32 nShelfID, Int32 nBoxType,
           Int32 nBoxesAllowed)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_SHELF_CAPACITY_UPDATE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CABID = new OracleParameter("P_CAB_ID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            // The shelf ID is a plain Int32 here, so unlike the insert, an update cannot send a
            // NULL shelf.
            OracleParameter prm_SHLFID = new OracleParameter("P_SHF_ID", OracleType.Number);
            prm_SHLFID.Direction = ParameterDirection.Input;
            prm_SHLFID.Value = nShelfID;
            _cmdCommand.Parameters.Add(prm_SHLFID);

            OracleParameter prm_BTYPE = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            prm_BTYPE.Direction = ParameterDirection.Input;
            prm_BTYPE.Value = nBoxType;
            _cmdCommand.Parameters.Add(prm_BTYPE);

            OracleParameter prm_BALD = new OracleParameter("P_BOXES_ALLOWED", OracleType.VarChar);
            prm_BALD.Direction = ParameterDirection.Input;
            prm_BALD.Value = nBoxesAllowed;
            _cmdCommand.Parameters.Add(prm_BALD);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }
        /// <summary>
        /// Adds a shelf-capacity row for a cabinet and box type; the shelf is optional, so a
        /// capacity can be recorded for the cabinet without naming a shelf.
        /// </summary>
        public void vWAMShelfCapacityInsert(Int32 nCabID, Int32? nShelfID, Int32 nBoxType,
            Int32 nBoxesAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_SHELF_CAPACITY_INSERT";

            OracleParameter prm_CABID = new OracleParameter("P_CAB_ID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            OracleParameter prm_SHLFID = new OracleParameter("P_SHF_ID", OracleType.Number);
            prm_SHLFID.Direction = ParameterDirection.Input;
            // HasValue chooses between the shelf ID and SQL NULL: nShelfID = 12 sends 12, and null
            // sends DBNull.Value, which the procedure receives as NULL.
            if (nShelfID.HasValue)
            {
                prm_SHLFID.Value = nShelfID;
            }
            else
            {
                prm_SHLFID.Value = DBNull.Value;
            }            
            _cmdCommand.Parameters.Add(prm_SHLFID);

            OracleParameter prm_BTYPE = new OracleParameter("P_BOX_TYPE_ID", OracleType.Number);
            prm_BTYPE.Direction = ParameterDirection.Input;
            prm_BTYPE.Value = nBoxType;
            _cmdCommand.Parameters.Add(prm_BTYPE);

            OracleParameter prm_BALD = new OracleParameter("P_BOXES_ALLOWED", OracleType.VarChar);
            prm_BALD.Direction = ParameterDirection.Input;
            prm_BALD.Value = nBoxesAllowed;
            _cmdCommand.Parameters.Add(prm_BALD);

            OracleParameter prm_CD = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            prm_CD.Direction = ParameterDirection.Input;
            prm_CD.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(prm_CD);

            OracleParameter prm_CB = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            prm_CB.Direction = ParameterDirection.Input;
            prm_CB.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(prm_CB);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Removes one shelf-capacity row by its own ID; use vWAMShelfCapacityDeleteDetails to act
        /// on a whole cabinet instead.
        /// </summary>
        public void vWAMShelfCapacityDelete(Int32 nID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_SHELF_CAPACITY_DELETE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Reads one shelf-capacity row by ID into a new DataTable, with no rows when the ID does
        /// not exist.
        /// </summary>
        public DataTable dtWAMShelfCapacityGet(Int32 nID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();


            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_SHELF_CAPACITY_GET";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            // The adapter is created after the parameters are added, which works because it only
            // has to exist before Fill runs the command.
            _dataAdapter = new OracleDataAdapter();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }       
        #endregion

        #region WAM_CAB_SHELVES_

        /// <summary>
        /// Adds a shelf with a code to a cabinet through DP_WAM_CAB_SHELVES_INSERT; no ID comes
        /// back, so callers that need it have to read the shelves again.
        /// </summary>
        public void vWAMCABShelvesInsert(Int32 nCabID, string  sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHELVES_INSERT";

            OracleParameter prm_CABID = new OracleParameter("P_CAB_ID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_CD = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            prm_CD.Direction = ParameterDirection.Input;
            prm_CD.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(prm_CD);

            OracleParameter prm_CB = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            prm_CB.Direction = ParameterDirection.Input;
            prm_CB.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(prm_CB);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Updates the shelf identified by nID; besides cabinet and code it resends the creation
        /// date and creator, so the stored creation values become whatever the caller passes.
        /// </summary>
        public void vWAMCABShelvesUpdate(Int32 nID, Int32 nCabID, string sCode, DateTime dtCreationDate, string sCreatedBy)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHELVES_UPDATE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CABID = new OracleParameter("P_CAB_ID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            OracleParameter prm_CODE = new OracleParameter("P_CODE", OracleType.VarChar);
            prm_CODE.Direction = ParameterDirection.Input;
            prm_CODE.Value = sCode;
            _cmdCommand.Parameters.Add(prm_CODE);

            OracleParameter prm_CD = new OracleParameter("P_CREATION_DATE", OracleType.DateTime);
            prm_CD.Direction = ParameterDirection.Input;
            prm_CD.Value = dtCreationDate;
            _cmdCommand.Parameters.Add(prm_CD);

            OracleParameter prm_CB = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            prm_CB.Direction = ParameterDirection.Input;
            prm_CB.Value = sCreatedBy;
            _cmdCommand.Parameters.Add(prm_CB);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Removes one shelf by its own ID.
        /// </summary>
        public void vWAMCABShelvesDelete(Int32 nID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHELVES_DELETE";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        /// <summary>
        /// Removes shelves by cabinet through DP_WAM_CAB_SHLVS_DLTE_BY_CABID; this procedure names
        /// its argument P_CABID without the underscore used by P_CAB_ID elsewhere, and the name
        /// must match the procedure.
        /// </summary>
        public void vWAMCABShelvesDeleteByCabenitID(Int32 nCabID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHLVS_DLTE_BY_CABID";

            OracleParameter prm_CABID = new OracleParameter("P_CABID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabID;
            _cmdCommand.Parameters.Add(prm_CABID);

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }


        /// <summary>
        /// Reads one shelf by ID into a new DataTable, with no rows when the ID does not exist.
        /// </summary>
        public DataTable dtWAMCABShelvesGet(Int32 nID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHELVES_GET";

            OracleParameter prm_ID = new OracleParameter("P_ID", OracleType.Number);
            prm_ID.Direction = ParameterDirection.Input;
            prm_ID.Value = nID;
            _cmdCommand.Parameters.Add(prm_ID);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        /// <summary>
        /// Lists a cabinet's shelves through DP_WAM_CAB_SHLVS_GET_BY_CAB_ID with P_CAPACITY set to
        /// NULL; dtCABShelvesCapacity calls the same procedure and differs only in that value.
        /// </summary>
        public DataTable dtWAMCABShelvesGetByCAbinetID(Int32 nCabinetID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHLVS_GET_BY_CAB_ID";

            OracleParameter prm_CABID = new OracleParameter("P_CABID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabinetID;
            _cmdCommand.Parameters.Add(prm_CABID);

            OracleParameter prm_CAPACITY = new OracleParameter("P_CAPACITY", OracleType.Number);
            prm_CAPACITY.Direction = ParameterDirection.Input;
            // NULL here is what separates this call from dtCABShelvesCapacity, which passes 1; for
            // cabinet 7 this method sends (7, NULL) and the other sends (7, 1), and the procedure
            // decides what the flag changes in the result.
            prm_CAPACITY.Value = DBNull.Value;
            _cmdCommand.Parameters.Add(prm_CAPACITY);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }

        /// <summary>
        /// Same procedure and cabinet filter as dtWAMCABShelvesGetByCAbinetID, but with P_CAPACITY
        /// fixed at 1 so the procedure takes its other path for the same cabinet.
        /// </summary>
        public DataTable dtCABShelvesCapacity(Int32 nCabinetID)
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHLVS_GET_BY_CAB_ID";

            OracleParameter prm_CABID = new OracleParameter("P_CABID", OracleType.Number);
            prm_CABID.Direction = ParameterDirection.Input;
            prm_CABID.Value = nCabinetID;
            _cmdCommand.Parameters.Add(prm_CABID);

            OracleParameter prm_CAPACITY = new OracleParameter("P_CAPACITY", OracleType.Number);
            prm_CAPACITY.Direction = ParameterDirection.Input;
            prm_CAPACITY.Value = 1;
            _cmdCommand.Parameters.Add(prm_CAPACITY);

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }        

        /// <summary>
        /// Lists every cabinet shelf through DP_WAM_CAB_SHELVES_GET_ALL without a filter.
        /// </summary>
        public DataTable dtWAMCABShelvesGetALL()
        {
            DataTable _dataTable = new DataTable();

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CAB_SHELVES_GET_ALL";

            OracleParameter prm_CUR = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prm_CUR.Direction = ParameterDirection.Output;
            prm_CUR.Value = null;
            _cmdCommand.Parameters.Add(prm_CUR);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(_dataTable);

            return _dataTable;
        }
        #endregion
       
        /// <summary>
        /// this function is used to check if user scanned 
        /// or entered the correct warehouse no in wh screen
        /// </summary>
        public Int32 nCheckOnWHNo(string sEnvelopNo)
        {
            // The answer comes back through the P_COUNT output parameter rather than a cursor, so
            // this method opens and closes the connection itself instead of calling Fill.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = System.Data.CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_WMS.DP_WAM_CHECK_ON_WH_NO";

            // Output parameter the procedure sets to its count; the 0 assigned here is only a
            // starting value and is replaced by the value the procedure writes.
            OracleParameter prm_COUNT = new OracleParameter("P_COUNT", OracleType.Number);
            prm_COUNT.Direction = ParameterDirection.Output;
            prm_COUNT.Value = 0;
            _cmdCommand.Parameters.Add(prm_COUNT);

            OracleParameter prm_WHNO = new OracleParameter("P_WH_NO", OracleType.VarChar);
            prm_WHNO.Direction = ParameterDirection.Input;
            prm_WHNO.Value = sEnvelopNo;
            _cmdCommand.Parameters.Add(prm_WHNO);

            _conConnection.Open();
            // The scalar result is discarded; only the output parameter carries the answer, and
            // Close runs before that value is read, which still works because the value stays on
            // the parameter object.
            _cmdCommand.ExecuteScalar();
            _conConnection.Close();

            // Converts the NUMBER output to Int32, so a count of 1 returns 1 and a count of 0
            // returns 0; how callers treat a nonzero count is their choice, and a null output
            // would make Convert.ToInt32 throw InvalidCastException.
            return Convert.ToInt32(prm_COUNT.Value);
        }
    }
}
