using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace STM_Software_Programmer
{
    public class FormMain
    {
        public int m_result;
        public FormMain(string[] args)
        {
        }
        public void Start(bool silent, string[] args)
        {
            throw new NotImplementedException();
        }
        public void Software_version_program_start()
        {
            throw new NotImplementedException();
        }
    }
}
