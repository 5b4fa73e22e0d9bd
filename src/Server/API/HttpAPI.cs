using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Server.API
{
    /// <summary>
    /// File server access over HTTP (the files server paths, e.g. http://fsmain.example/rt/Files/...).
    /// File_size asks with HEAD (Content-Length); File_download GETs the file with basic/NTLM credentials.
    /// </summary>
    public static class HttpAPI
    {
        private const int HTTP_TIMEOUT = 30000;

        /// <summary>
        /// Downloads remote_path to local_path (the folder is created). When the download fails, local_path is
        /// left as an empty file, so that the callers' size check (FileInfo.Length == 0) reports the failure.
        /// </summary>
        public static async Task File_download(string remote_path, string local_path, string user_name, string password)
        {
            string temp_path = local_path + ".download";
            try
            {
                string folder = Path.GetDirectoryName(local_path);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remote_path);
                request.Method = "GET";
                request.Timeout = HTTP_TIMEOUT;
                request.ReadWriteTimeout = HTTP_TIMEOUT;
                if (!string.IsNullOrEmpty(user_name))
                    request.Credentials = new NetworkCredential(user_name, password);

                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                using (Stream remote_stream = response.GetResponseStream())
                using (FileStream local_stream = new FileStream(temp_path, FileMode.Create, FileAccess.Write))
                {
                    await remote_stream.CopyToAsync(local_stream).ConfigureAwait(false);
                }

                if (File.Exists(local_path))
                    File.Delete(local_path);
                File.Move(temp_path, local_path);
                Manager.Add_line_to_log_file("Http Download", remote_path + " -> " + local_path + ", size - " + new FileInfo(local_path).Length);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "File_download", 0, "remote path - " + remote_path);
                try
                {
                    if (File.Exists(temp_path))
                        File.Delete(temp_path);
                    if (!File.Exists(local_path))
                        File.Create(local_path).Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Size in bytes of remote_path (HEAD, Content-Length); 0 when the file can not be reached.
        /// </summary>
        public static async Task<int> File_size(string remote_path)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remote_path);
                request.Method = "HEAD";
                request.Timeout = HTTP_TIMEOUT;

                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                {
                    if (response.StatusCode != HttpStatusCode.OK || response.ContentLength < 0)
                        return 0;
                    return (int)Math.Min(response.ContentLength, int.MaxValue);
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "File_size", 0, "remote path - " + remote_path);
                return 0;
            }
        }
    }
}
