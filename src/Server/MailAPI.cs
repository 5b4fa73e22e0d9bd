using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// Sends mail through an SMTP server (System.Net.Mail).
    /// The SMTP server, port and the sender's account come from the [Mail Configuration] table.
    /// Port 587 uses STARTTLS (EnableSsl); any other port sends without TLS.
    /// The message is sent as HTML ("</br>" line breaks) in the given font family and size (px).
    /// </summary>
    public class MailAPI
    {
        private const int SMTP_TLS_PORT = 587;
        private const int SMTP_TIMEOUT = 30000;

        private static readonly Regex Email_regex = new Regex(@"^[^@\s""<>(),;:\[\]\\]+@[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)*\.[A-Za-z]{2,}$");

        private readonly string source_mail;
        private readonly string user_name;
        private readonly string password;
        private readonly string smtp;
        private readonly int port;

        private SmtpClient smtp_client;
        private MailMessage mail_message;

        public MailAPI(string source_mail, string user_name, string password, string smtp, int port)
        {
            this.source_mail = source_mail;
            this.user_name = user_name;
            this.password = password;
            this.smtp = smtp;
            this.port = port;
        }

        /// <summary>
        /// Releases the last message (its attachments keep the attached files open) and the SMTP connection
        /// </summary>
        public void Release_mail()
        {
            try
            {
                if (mail_message != null)
                {
                    mail_message.Dispose();
                    mail_message = null;
                }
                if (smtp_client != null)
                {
                    smtp_client.Dispose();
                    smtp_client = null;
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Release_mail");
            }
        }

        /// <summary>
        /// Sends a mail to mail_address, with copies to cc_address and the attached files that exist.
        /// Throws when the mail can not be sent, so that the caller reports the failure.
        /// </summary>
        public void Send_Mail(List<string> mail_address, string subject, string message, List<string> cc_address, List<string> attached_files, string font, string font_size)
        {
            try
            {
                Release_mail();

                mail_message = new MailMessage();
                mail_message.From = new MailAddress(source_mail);
                foreach (string address in mail_address ?? new List<string>())
                {
                    if (!string.IsNullOrWhiteSpace(address))
                        mail_message.To.Add(new MailAddress(address.Trim()));
                }
                foreach (string address in cc_address ?? new List<string>())
                {
                    if (!string.IsNullOrWhiteSpace(address))
                        mail_message.CC.Add(new MailAddress(address.Trim()));
                }
                if (mail_message.To.Count == 0 && mail_message.CC.Count == 0)
                    throw new ArgumentException("No mail address to send to");

                mail_message.Subject = subject ?? string.Empty;
                mail_message.IsBodyHtml = true;
                mail_message.Body = "<div style=\"font-family:" + WebUtility.HtmlEncode(font ?? "Ariel") + ";font-size:" + WebUtility.HtmlEncode(font_size ?? "15") + "px\">"
                                    + (message ?? string.Empty) + "</div>";

                foreach (string file in attached_files ?? new List<string>())
                {
                    if (!string.IsNullOrEmpty(file) && File.Exists(file))
                        mail_message.Attachments.Add(new Attachment(file));
                }

                smtp_client = new SmtpClient(smtp, port)
                {
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    EnableSsl = (port == SMTP_TLS_PORT),
                    Timeout = SMTP_TIMEOUT
                };
                if (!string.IsNullOrEmpty(user_name))
                {
                    smtp_client.UseDefaultCredentials = false;
                    smtp_client.Credentials = new NetworkCredential(user_name, password);
                }

                smtp_client.Send(mail_message);
                Manager.Add_line_to_log_file("Send Mail", "Subject - " + subject + ", To - " + mail_message.To.ToString() + ", attachments - " + mail_message.Attachments.Count);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Send_Mail", 0, "smtp - " + smtp + ":" + port);
                throw;
            }
            finally
            {
                Release_mail();
            }
        }

        /// <summary>
        /// True when email is one address of the form local@domain.tld
        /// </summary>
        public static bool Is_valid_email(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                string trimmed = email.Trim();
                if (!Email_regex.IsMatch(trimmed))
                    return false;
                MailAddress address = new MailAddress(trimmed);
                return address.Address == trimmed;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
