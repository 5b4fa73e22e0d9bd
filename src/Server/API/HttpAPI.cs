using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server.API
{
    public static class HttpAPI
    {
        public static Task File_download(string remote_path, string local_path, string user_name, string password)
        {
            throw new NotImplementedException();
        }
        public static Task<int> File_size(string remote_path)
        {
            throw new NotImplementedException();
        }
    }
}
