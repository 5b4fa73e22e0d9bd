// Stand-in for the in-house RX/RT (STM32) firmware-programmer application (STM_Software_Programmer.FormMain): only the members Manager calls. No window: it sends the image over the serial page protocol described in PageProtocol.cs (KIND 'T').
using System;
using OutsideLibraries.Programming;

namespace STM_Software_Programmer
{
    /// <summary>
    /// Manager builds it with null, calls Start(true, args) (possibly twice: it only takes the arguments), then
    /// Software_version_program_start(), which programs synchronously, and reads m_result.
    /// Arguments as for the RS/RC programmer: [0] verify, [1] image file (.bin, or .hex), [2] serial port, [3] "True",
    /// [4] "COMPort", [5] baud rate, [6] CPU memory size number, [7] "1".
    /// m_result: 0 not run, 1 programming, 2 success; failures: 3 bad arguments, 4 file error, 5 port error, 6 no answer,
    /// 7 refused / CRC mismatch, 8 verification failed (Error_text says what happened).
    /// </summary>
    public class FormMain
    {
        public volatile int m_result;

        private string[] arguments;

        /// <summary>The failure text of the last run ("" on success); the application shows it in its window.</summary>
        internal string Error_text { get; private set; } = string.Empty;

        public FormMain(string[] args)
        {
            arguments = args;
            m_result = ProgrammerResult.Idle;
        }

        /// <summary>Takes the arguments for the next run. silent: no window (this stand-in never shows one).</summary>
        public void Start(bool silent, string[] args)
        {
            if (args != null)
                arguments = args;
        }

        /// <summary>Programs the image; returns when done, with m_result 2 on success.</summary>
        public void Software_version_program_start()
        {
            ProgrammerArguments parsed = ProgrammerArguments.Parse(arguments, out string error);
            if (parsed == null)
            {
                Error_text = error;
                m_result = ProgrammerResult.Bad_arguments;
                return;
            }
            m_result = ProgrammerResult.In_progress;
            string info;
            int result;
            try
            {
                result = new PageProgrammer(parsed, 'T').Run(out info);
            }
            catch (Exception ex)
            {
                result = ProgrammerResult.Port_error;
                info = "Programming failed: " + ex.Message;
            }
            Error_text = info ?? string.Empty;
            m_result = result;
        }
    }
}
