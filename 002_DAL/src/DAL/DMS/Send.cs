/*
 * Names two delivery channels with fixed numeric values.
 */
namespace Mibera.WorkFlow.DAL.DMS
{
    public enum SendType
    {
        /// <summary>
        /// The default value zero matches neither member.
        /// </summary>
        Fax = 1,Email = 2
    }

}
