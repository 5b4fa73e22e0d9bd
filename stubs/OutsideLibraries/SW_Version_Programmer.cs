// Stand-in for the in-house RS/RC firmware-programmer application (SW_Version_Programmer.FormMain): only the members Manager calls. No window: it sends the image over the serial page protocol described in PageProtocol.cs (KIND 'R').
using System;
using System.Threading;
using OutsideLibraries.Programming;

namespace SW_Version_Programmer
{
    /// <summary>
    /// Arguments (Manager.Burn_new_software_verion): [0] verify "True"/"False", [1] image file (.bin, or .hex), [2] serial port,
    /// [3] "True", [4] "COMPort", [5] baud rate, [6] CPU memory size number, [7] "1".
    /// m_result: 0 not started, 1 programming (Start_programming returns at once, the pages go on a background thread),
    /// 2 success; failures: 3 bad arguments, 4 file error, 5 port error, 6 no answer from the device, 7 refused / CRC mismatch,
    /// 8 verification failed — user_info_str then says what happened (it stays "" on success).
    /// </summary>
    public class FormMain
    {
        public volatile int m_result;
        public string user_info_str;

        private readonly string[] arguments;
        private PageProgrammer programmer;
        private Thread worker;

        public FormMain(string[] args)
        {
            arguments = args;
            m_result = ProgrammerResult.Idle;
            user_info_str = string.Empty;
        }

        /// <summary>Starts programming on a background thread; m_result is 1 until it ends. A call while a run is going on is ignored.</summary>
        public void Start_programming()
        {
            if (m_result == ProgrammerResult.In_progress)
                return;
            ProgrammerArguments parsed = ProgrammerArguments.Parse(arguments, out string error);
            if (parsed == null)
            {
                user_info_str = error;
                m_result = ProgrammerResult.Bad_arguments;
                return;
            }
            programmer = new PageProgrammer(parsed, 'R');
            user_info_str = string.Empty;
            m_result = ProgrammerResult.In_progress;
            worker = new Thread(Run) { IsBackground = true, Name = "SW_Version_Programmer" };
            worker.Start();
        }

        private void Run()
        {
            int result;
            string info;
            try
            {
                result = programmer.Run(out info);
            }
            catch (Exception ex)
            {
                result = ProgrammerResult.Port_error;
                info = "Programming failed: " + ex.Message;
            }
            user_info_str = info ?? string.Empty;
            m_result = result;
        }

        /// <summary>Pages the device has acknowledged so far.</summary>
        public int Get_received_pages_number() => programmer?.Received_pages ?? 0;

        /// <summary>Pages of the image (0 before the file is read).</summary>
        public int Get_total_pages_number() => programmer?.Total_pages ?? 0;
    }
}
