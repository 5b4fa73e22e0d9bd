using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace SharpAESCrypt
{
    public enum ProgressReportingMode
    {
        RaiseCompletedEvent
    }

    public class SharpAESCrypt
    {
        public static void Decrypt(string password, string inputfile, string outputfile, bool skipFileSizeCheck, ProgressReportingMode reportingMode)
        {
            throw new NotImplementedException();
        }
    }
}
