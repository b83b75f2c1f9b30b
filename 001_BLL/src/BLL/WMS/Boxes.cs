/*
 * Business-layer wrapper for box records and box-capacity records. Each method creates a new
 * data-layer Boxes object, passes its arguments on unchanged, and returns the DataTable when there
 * is one. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using DAL.WMS;
using System.Data;

namespace BLL.WMS
{
    public class Boxes
    {
        public void vBoxesInsert(string sCode, int nBoxType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy,int nQuntity)
        {
            // A new data-layer object is created for each call; nothing is cached or shared with
            // other methods.
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            
            DAL_Boxes.vBoxesInsert(sCode, nBoxType, sBatchNO, dtCreationDate, sCreatedBy, nQuntity);
            
        }

        public void vBoxesUpdate(int nID, string sCode, int nBoxType, string sBatchNO)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            DAL_Boxes.vBoxesUpdate(nID, sCode, nBoxType, sBatchNO);
        }

        /// <summary>
        /// Boxes are found by ID together with batch number; the delete method takes the same pair.
        /// </summary>
        public DataTable dtBoxesGet(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesGet(nID, sBatchNo);
        }

        public DataTable dtBoxesGetAll()
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesGetAll();
        }

        public DataTable dtBoxesDragGetAll()
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesDragGetAll();
        }

        /// <summary>
        /// A null box type or warehouse ID is passed on as null; this layer does not replace it
        /// with a default.
        /// </summary>
        public DataTable dtBoxesSearch(string sCode, int? nBoxTypeID, int? nWH_ID)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesSearch(sCode, nBoxTypeID, nWH_ID);
        }

        public void vBoxesDelete(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            DAL_Boxes.vBoxesDelete(nID, sBatchNo);

        }

        /// <summary>
        /// A capacity record links a box ID and batch number to an envelope type and the number of
        /// envelopes allowed. The creation date and user come from the caller, not from the clock.
        /// </summary>
        public void vBoxesCapacityInsert(int nBoxID, string sBatchNo, int nEnvelopTypeID, int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            DAL_Boxes.vBoxesCapacityInsert(nBoxID, sBatchNo, nEnvelopTypeID, nEnvelopsAllowed, dtCreationDate, sCreatedBy);
        }

        /// <summary>
        /// Updates a capacity record by its own ID. Unlike insert, it takes no batch number.
        /// </summary>
        public void vBoxesCapacityUpdate(int nID, int nBoxID, int nEnvelopTypeID, int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            DAL_Boxes.vBoxesCapacityUpdate(nID, nBoxID, nEnvelopTypeID, nEnvelopsAllowed, dtCreationDate, sCreatedBy);
        }

        /// <summary>
        /// Capacity records are found and deleted by ID together with batch number, like the box
        /// methods.
        /// </summary>
        public DataTable dtBoxesCapacityGet(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesCapacityGet(nID, sBatchNo);

        }

        public void vBoxesCapacityDelete(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            DAL_Boxes.vBoxesCapacityDelete(nID, sBatchNo);
        }
        public DataTable dtBoxesGetByBoxID(int nBoxID)
        {
            DAL.WMS.Boxes DAL_Boxes = new DAL.WMS.Boxes();
            return DAL_Boxes.dtBoxesGetByBoxID(nBoxID);
        }
    }
}
