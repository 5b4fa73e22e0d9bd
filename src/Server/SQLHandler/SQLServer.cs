using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server.SQLHandler
{
    public static class SQLServer
    {
        public static System.Data.SqlClient.SqlConnection Connection;
        public static void Open_SQLExpress_connection()
        {
            throw new NotImplementedException();
        }
        public static Task<bool> Local_db_healthy()
        {
            throw new NotImplementedException();
        }
        public static Task ManageDatabase()
        {
            throw new NotImplementedException();
        }
    }
}
