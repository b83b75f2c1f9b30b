/*
 * Nested enums name archive item kinds, numbered from 1, and move operations.
 */
namespace Mibera.WorkFlow.DAL.DMS
{
	public class CabinetsMove
	{
		public enum ArchiveTypeEnum
		{
			Documents=1,
			Folders,			
		}

		public enum OperationTypeEnum
		{
			Move=1	
		}

	}
}
