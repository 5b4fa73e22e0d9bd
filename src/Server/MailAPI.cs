using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class MailAPI
    {
        public MailAPI(string source_mail, string user_name, string password, string smtp, int port)
        {
        }
        public void Release_mail()
        {
            throw new NotImplementedException();
        }
        public void Send_Mail(List<string> mail_address, string subject, string message, List<string> cc_address, List<string> attached_files, string font, string font_size)
        {
            throw new NotImplementedException();
        }
        public static bool Is_valid_email(string email)
        {
            throw new NotImplementedException();
        }
    }
}
