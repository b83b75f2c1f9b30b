using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mibera.WorkFlow.DAL.WFLObjects;

namespace Mibera.WorkFlow.BLL.WFL_OBJECTS
{
    /// <summary>
    /// This Class is used to store details about relations existed in WFL_OBJECTS.
    /// </summary>
    public class WFL_OBJECT_RELATIONS
    {
        #region objects and definition

        private int _WFL_OBJ_ID;
        private string _RELATION;
        private string _RELATION_CODE;

        private int _ID;


        public int WFL_OBJ_ID
        {
            get { return _WFL_OBJ_ID; }
            set { _WFL_OBJ_ID = value; }
        }
        public string RELATION
        {
            get { return _RELATION; }
            set { _RELATION = value; }
        }
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string RELATION_CODE
        {
            get { return _RELATION_CODE; }
            set { _RELATION_CODE = value; }
        }
        #endregion

        /// <summary>
        /// The data access object is created as a field initializer, so it already exists when the
        /// ID constructor calls Load.
        /// </summary>
        Mibera.WorkFlow.DAL.WFLObjects.WFL_OBJECT_RELATIONS WFL_OBJECT_RELATIONS_DAL = new Mibera.WorkFlow.DAL.WFLObjects.WFL_OBJECT_RELATIONS();

        #region Constructors

        /// <summary>
        /// used to initialize the WFL_OBJECT_RELATIONS_DAL
        /// </summary>
        public WFL_OBJECT_RELATIONS()
        {
        }
        /// <summary>
        /// used to load the WFL_OBJECT_RELATIONS with the given ID
        /// </summary>
        /// <param name="ID"></param>
        public WFL_OBJECT_RELATIONS(int ID)
        {
            // _ID must be set before Load, which sends it to the data layer by reference; Load
            // then overwrites all four fields with what the data layer returns.
            _ID = ID;
            Load();
        }
        /// <summary>
        /// initialize WFL_OBJECT_RELATIONS class objects
        /// </summary>
        /// <param name="WFL_OBJ_ID"></param>
        /// <param name="RELATION"></param>
        /// <param name="ID"></param>
        public WFL_OBJECT_RELATIONS(int WFL_OBJ_ID, string RELATION, int ID)
        {
            // RELATION_CODE is not set by this constructor and stays null until it is assigned.
            _WFL_OBJ_ID = WFL_OBJ_ID;
            _RELATION = RELATION;
            _ID = ID;
        }
        #endregion
        /// <summary>
        /// insert WFL_OBJECT_RELATIONS
        /// </summary>
        public void Insert()
        {
            // The data layer's return value replaces _ID, so after Insert the object carries the
            // ID of the stored row.
            _ID = WFL_OBJECT_RELATIONS_DAL.Insert(_WFL_OBJ_ID, _RELATION, _RELATION_CODE, _ID);
        }
        /// <summary>
        /// update WFL_OBJECT_RELATIONS
        /// </summary>
        public void Update()
        {
            WFL_OBJECT_RELATIONS_DAL.Update(_WFL_OBJ_ID, _RELATION, _RELATION_CODE, _ID);
        }
        /// <summary>
        /// delete WFL_OBJECT_RELATIONS
        /// </summary>
        public string Delete()
        {
            return WFL_OBJECT_RELATIONS_DAL.Delete(_ID);

        }
        /// <summary>
        /// get WFL_OBJECT_RELATIONS information
        /// </summary>
        public void Load()
        {
            WFL_OBJECT_RELATIONS_DAL.Load(ref _WFL_OBJ_ID, ref _RELATION, ref _RELATION_CODE, ref _ID);
        }
        /// <summary>
        /// Load all WFL_OBJECT_RELATIONS for specific WFL_OBJECT .
        /// </summary>
        /// <returns>Table</returns>
        public DataTable LoadAll(bool addrow)
        {
            // Rows are filtered by WFL_OBJ_ID, not ID, so WFL_OBJ_ID must be set before calling.
            DataTable dt = WFL_OBJECT_RELATIONS_DAL.LoadAll(_WFL_OBJ_ID);
            // The extra row is appended after the loaded rows, with ID -1 and single-space text.
            // The table must already have these four columns, or the indexer throws.
            if (addrow)
            {
                DataRow dr = dt.NewRow();
                dr["ID"] = -1;
                dr["RELATION"] = " ";
                dr["RELATION_CODE"] = " ";
                dr["WFL_OBJ_ID"] = _WFL_OBJ_ID;
                dt.Rows.Add(dr);
            }
        
            return dt;
        }

    }
}
