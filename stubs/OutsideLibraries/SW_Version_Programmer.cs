using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace SW_Version_Programmer
{
    public class FormMain
    {
        public int m_result;
        public string user_info_str;
        public FormMain(string[] args)
        {
        }
        public void Start_programming()
        {
            throw new NotImplementedException();
        }
        public int Get_received_pages_number()
        {
            throw new NotImplementedException();
        }
        public int Get_total_pages_number()
        {
            throw new NotImplementedException();
        }
    }
}
