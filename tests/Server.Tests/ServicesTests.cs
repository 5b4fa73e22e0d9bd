using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Server.API;
using Xunit;

namespace Server.Tests
{
    public class ServicesTests
    {
        [Theory]
        [InlineData("feedback@mail.example", true)]
        [InlineData("first.last@sub.mail.example", true)]
        [InlineData("feedback@", false)]
        [InlineData("no-at-sign.example", false)]
        [InlineData("two words@mail.example", false)]
        [InlineData("a@b@mail.example", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void Is_valid_email_accepts_only_one_plain_address(string email, bool expected)
        {
            Assert.Equal(expected, MailAPI.Is_valid_email(email));
        }

        [Fact]
        public void Send_mail_delivers_to_and_cc_with_the_attachments_that_exist()
        {
            string attached = Path.Combine(Path.GetTempPath(), "services_test_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(attached, "attached log");
            TcpListener smtp_listener = new TcpListener(IPAddress.Loopback, 0);
            smtp_listener.Start();
            try
            {
                Task<string> received = Task.Run(() => Receive_one_mail(smtp_listener));
                MailAPI mail_api = new MailAPI("robotools@mail.example", "", "", "127.0.0.1", ((IPEndPoint)smtp_listener.LocalEndpoint).Port);
                mail_api.Send_Mail(new List<string> { "dev@feedback.example" }, "Feedback", "line 1</br>line 2",
                                   new List<string> { "cc@feedback.example" }, new List<string> { attached, attached + ".missing" }, "Ariel", "15");

                Assert.True(received.Wait(10000));
                string mail = received.Result;
                Assert.Contains("RCPT TO:<dev@feedback.example>", mail);
                Assert.Contains("RCPT TO:<cc@feedback.example>", mail);
                Assert.Contains("Subject: Feedback", mail);
                Assert.Contains("line 1</br>line 2", mail);
                Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("attached log")), mail);
                Assert.DoesNotContain(".missing", mail);
            }
            finally
            {
                smtp_listener.Stop();
                File.Delete(attached);
            }
        }

        /// <summary>
        /// A minimal SMTP receiver: accepts one session and returns everything the client sent
        /// </summary>
        private static string Receive_one_mail(TcpListener smtp_listener)
        {
            StringBuilder session = new StringBuilder();
            using (TcpClient client = smtp_listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 mail.example ready");
                bool in_data = false;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    session.AppendLine(line);
                    if (in_data)
                    {
                        if (line == ".") { in_data = false; writer.WriteLine("250 queued"); }
                        continue;
                    }
                    string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    if (verb == "DATA") { in_data = true; writer.WriteLine("354 go ahead"); }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
            return session.ToString();
        }

        [Fact]
        public async Task Http_file_size_and_download_use_the_server_and_credentials()
        {
            byte[] content = Encoding.ASCII.GetBytes("software version bytes 0123456789");
            using (Http_file_server server = new Http_file_server("/rt/Files/sw.bin", content, "RoboTools", "secret"))
            {
                Assert.Equal(content.Length, await HttpAPI.File_size(server.Base + "rt/Files/sw.bin"));
                Assert.Equal(0, await HttpAPI.File_size(server.Base + "rt/Files/missing.bin"));

                string local_path = Path.Combine(Path.GetTempPath(), "services_test_" + Guid.NewGuid().ToString("N"), "sw.bin");
                try
                {
                    await HttpAPI.File_download(server.Base + "rt/Files/sw.bin", local_path, "RoboTools", "secret");
                    Assert.Equal(content, File.ReadAllBytes(local_path));

                    string missing_path = local_path + ".missing";
                    await HttpAPI.File_download(server.Base + "rt/Files/missing.bin", missing_path, "RoboTools", "secret");
                    Assert.True(File.Exists(missing_path));
                    Assert.Equal(0, new FileInfo(missing_path).Length);

                    string refused_path = local_path + ".refused";
                    await HttpAPI.File_download(server.Base + "rt/Files/sw.bin", refused_path, "RoboTools", "wrong");
                    Assert.Equal(0, new FileInfo(refused_path).Length);
                }
                finally
                {
                    Directory.Delete(Path.GetDirectoryName(local_path), true);
                }
            }
        }

        /// <summary>
        /// Serves one file on 127.0.0.1 (a free port): HEAD without credentials, GET with Basic credentials
        /// </summary>
        private sealed class Http_file_server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread thread;
            public readonly string Base;

            public Http_file_server(string path, byte[] content, string user_name, string password)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                Base = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Base);
                listener.AuthenticationSchemeSelectorDelegate = request =>
                    request.HttpMethod == "GET" ? AuthenticationSchemes.Basic : AuthenticationSchemes.Anonymous;
                listener.Start();

                thread = new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = listener.GetContext(); }
                        catch (Exception) { return; }

                        HttpListenerBasicIdentity identity = context.User == null ? null : context.User.Identity as HttpListenerBasicIdentity;
                        bool authorized = context.Request.HttpMethod == "HEAD"
                                          || (identity != null && identity.Name == user_name && identity.Password == password);
                        if (!authorized)
                        {
                            context.Response.StatusCode = 401;
                            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"files\"");
                        }
                        else if (context.Request.Url.AbsolutePath != path)
                        {
                            context.Response.StatusCode = 404;
                        }
                        else
                        {
                            context.Response.ContentLength64 = content.Length;
                            if (context.Request.HttpMethod == "GET")
                                context.Response.OutputStream.Write(content, 0, content.Length);
                        }
                        context.Response.Close();
                    }
                }) { IsBackground = true };
                thread.Start();
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
