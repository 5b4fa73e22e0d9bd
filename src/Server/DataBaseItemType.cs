/*
 * Kinds of SQL Server database items, with NONE as zero.
 */
using System.Data.SqlClient;
namespace Server
{
    public enum DataBaseItemType
    {
        NONE                = 0,
        TABLE               = 1,
        USER_DEFINED_TYPE   = 2,
        STORED_PROCEDURE    = 3
    }
}
