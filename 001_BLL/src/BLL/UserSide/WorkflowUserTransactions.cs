using System.Data;

namespace Mibera.WorkFlow.BLL.UserSide
{
    public class WorkflowUserTransactions
    {
        /// <summary>
        /// All actions on a workflow document, with their attachments (comma list of file paths), user_name and creation_date.
        /// </summary>
        public DataTable GetWorkflowDocuments(string workflowId)
        {
            Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions DAL_Transactions = new Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions();
            return DAL_Transactions.GetWorkflowDocuments(workflowId);
        }
    }
}
