using System;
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
