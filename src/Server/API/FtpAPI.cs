/*
 * Talks to an FTP server with FtpWebRequest: lists folders, collects each file's modification time
 * and size, reads one file's size, downloads a file while publishing progress events, and offers
 * static upload and existence checks. The instance methods authenticate with the username and
 * password given to the constructor; the two static methods use their own fixed credentials.
 * Get_all_files resets the all_files field and has Collect_all_files_from_folder fill it, so that
 * field only holds valid data during a Get_all_files call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Server;
using Server.Events;
using Encoding = System.Text.Encoding;

namespace Server.API
{
    public class FtpAPI
    {
        private string ftp_password;
        private string ftp_username;
        /// <summary>
        /// Collects full file URIs during a Get_all_files call; it is rebuilt on every call.
        /// </summary>
        private List<string> all_files;

        public FtpAPI(string username, string password)
        {
            ftp_username = username;
            ftp_password = password;
        }

        public List<GlobalVariables.FtpFileInfoType> Get_all_files(string path)
        {
            List<GlobalVariables.FtpFileInfoType> file_list = new List<GlobalVariables.FtpFileInfoType>();
            FtpWebRequest ftp_request;
            Stream ftp_stream = null;
            FileStream stream_file = null;
            FtpWebResponse response = null;
            StreamReader reader = null;
            try
            {
                //get list of all files
                ftp_request = WebRequest.Create(new Uri(path)) as FtpWebRequest;
                ftp_request.Method = "NLST";
                ftp_request.UseBinary = true;
                // Only this first listing request has a 3-second timeout; the per-file requests
                // use the default.
                ftp_request.Timeout = 3000;
                ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);

                response = (FtpWebResponse)ftp_request.GetResponse();
                ftp_stream = response.GetResponseStream();
                reader = new StreamReader(ftp_stream);

                all_files = new List<string>();

                Collect_all_files_from_folder(ftp_request, response, ftp_stream, reader, path);
                foreach (var file in all_files)
                {
                    ftp_request = WebRequest.Create(new Uri(file)) as FtpWebRequest;
                    ftp_request.Method = "MDTM";
                    ftp_request.UseBinary = true;
                    ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);

                    response = (FtpWebResponse)ftp_request.GetResponse();
                    DateTime last_modified = new DateTime();
                    last_modified = response.LastModified;

                    response.Close();

                    ftp_request = WebRequest.Create(new Uri(file)) as FtpWebRequest;
                    ftp_request.Method = "SIZE";
                    ftp_request.UseBinary = true;
                    ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);
                    response = (FtpWebResponse)ftp_request.GetResponse();
                    GlobalVariables.FtpFileInfoType info = new GlobalVariables.FtpFileInfoType(file.Replace(path, string.Empty), last_modified, response.ContentLength);
                    file_list.Add(info);
                    response.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (ftp_stream != null) ftp_stream.Close();
                if (stream_file != null) stream_file.Close();
                if (response != null) response.Close();
                if (reader != null) reader.Close();
                if (response != null) response.Close();
            }

            return file_list;
        }

        /// <summary>
        /// Non-recursive variant: lists one folder and returns info for entries that have a file
        /// extension. Each entry is appended straight to path, so path must end with "/".
        /// </summary>
        public List<GlobalVariables.FtpFileInfoType> Get_info_files(string path)
        {
            List<GlobalVariables.FtpFileInfoType> file_list = new List<GlobalVariables.FtpFileInfoType>();
            FtpWebRequest ftp_request;
            Stream ftp_stream = null;
            FileStream stream_file = null;
            FtpWebResponse response = null;
            StreamReader reader = null;
            try
            {
                //get list of all files
                ftp_request = WebRequest.Create(new Uri(path)) as FtpWebRequest;
                ftp_request.Method = "NLST";
                ftp_request.UseBinary = true;
                ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);

                response = (FtpWebResponse)ftp_request.GetResponse();
                ftp_stream = response.GetResponseStream();
                reader = new StreamReader(ftp_stream);
                // NLST returns one name per CRLF-separated line; blank lines are dropped.
                var list = reader.ReadToEnd().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                foreach (string file in list)
                {
                    if (Path.GetExtension(file) != string.Empty)
                    {
                        ftp_request = WebRequest.Create(new Uri(path + file)) as FtpWebRequest;
                        ftp_request.Method = "MDTM";
                        ftp_request.UseBinary = true;
                        ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);

                        response = (FtpWebResponse)ftp_request.GetResponse();
                        DateTime last_modified = new DateTime();
                        last_modified = response.LastModified;

                        response.Close();

                        ftp_request = WebRequest.Create(new Uri(path + file)) as FtpWebRequest;
                        ftp_request.Method = "SIZE";
                        ftp_request.UseBinary = true;
                        ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);

                        response = (FtpWebResponse)ftp_request.GetResponse();

                        GlobalVariables.FtpFileInfoType info = new GlobalVariables.FtpFileInfoType(file, last_modified, response.ContentLength);
                        file_list.Add(info);
                        response.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (ftp_stream != null) ftp_stream.Close();
                if (stream_file != null) stream_file.Close();
                if (response != null) response.Close();
                if (reader != null) reader.Close();
                if (response != null) response.Close();
            }

            return file_list;
        }

        /// <summary>
        /// Descends only one level. At the top level, entries without an extension are treated as
        /// folders and listed. Inside a folder every entry is added as a file, so deeper folders
        /// appear as file paths. The request, response and stream parameters are passed by value
        /// and only reused as locals; the caller's variables are not changed.
        /// </summary>
        private void Collect_all_files_from_folder(FtpWebRequest ftp_request, FtpWebResponse response, Stream ftp_stream, StreamReader reader, string path, string _directory = "")
        {
            // Adds a trailing slash so the folder and file names below can be appended directly.
            if (!path.EndsWith("/")) path += "/";

            ftp_request = WebRequest.Create(new Uri(path + _directory)) as FtpWebRequest;
            ftp_request.Method = "NLST";
            ftp_request.UseBinary = true;
            ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);
            response = (FtpWebResponse)ftp_request.GetResponse();
            ftp_stream = response.GetResponseStream();
            reader = new StreamReader(ftp_stream);
            var list = reader.ReadToEnd().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            reader.Close();
            response.Close();
            foreach (string d in list)
            {
                if (Path.GetExtension(d) == string.Empty && _directory == string.Empty) Collect_all_files_from_folder(ftp_request, response, ftp_stream, reader, path, d);
                else if (_directory != string.Empty) all_files.Add(path + _directory + "/" + d.Split('/').Last());
                else all_files.Add(path + d.Split('/').Last());
            }
        }

        /// <summary>
        /// Returns the SIZE reply's length as an int. Any failure, including a length above
        /// int.MaxValue that makes int.Parse overflow, is reported and returns 0.
        /// </summary>
        public int File_size(string uri)
        {
            FtpWebRequest ftp_request;
            Stream ftp_stream = null;
            FileStream stream_file = null;
            FtpWebResponse response = null;

            try
            {
                ftp_request = WebRequest.Create(new Uri(uri)) as FtpWebRequest;
                ftp_request.Method = "SIZE";
                ftp_request.UseBinary = true;
                ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);
                response = ftp_request.GetResponse() as FtpWebResponse;
                ftp_stream = response.GetResponseStream();
                long size = response.ContentLength;
                return int.Parse(size.ToString());
            }
            catch (Exception exc)
            {
                Manager.Catch_exception(exc);
                return 0;
            }
            finally
            {
                if (ftp_stream != null) ftp_stream.Close();
                if (stream_file != null) stream_file.Close();
                if (response != null) response.Close();
            }
        }

        /// <summary>
        /// Streams the file in 2048-byte chunks into file_path, truncating any existing file,
        /// unless overwrite is false and the file already exists. Errors are reported rather than
        /// thrown, so a partial file can remain.
        /// </summary>
        public void File_download(string uri, string file_path, bool overwrite, int server_software_version_size)
        {
            FtpWebRequest ftp_request;
            Stream ftp_stream = null;
            FileStream stream_file = null;
            FtpWebResponse response = null;

            if (!overwrite && File.Exists(file_path))
                return;

            try
            {
                ftp_request = WebRequest.Create(new Uri(uri)) as FtpWebRequest;
                ftp_request.Method = "RETR";
                ftp_request.UseBinary = true;
                ftp_request.Credentials = new NetworkCredential(ftp_username, ftp_password);
                response = ftp_request.GetResponse() as FtpWebResponse;
                ftp_stream = response.GetResponseStream();

                int buffer_size = 2048;
                byte[] buffer = new byte[2048];
                stream_file = new FileStream(file_path, FileMode.Create);

                int readCount = ftp_stream.Read(buffer, 0, buffer_size);
                while (readCount > 0)
                {
                    FileInfo fileInfo = new FileInfo(file_path);
                    // Percent is the bytes already on disk over server_software_version_size, e.g.
                    // 524288 of 1048576 gives 50. The value is read before the current chunk is
                    // written and FileStream buffers writes, so it lags behind. An expected size
                    // of 0 gives NaN or Infinity.
                    Manager.Publish(new UpdateProgressBarEvent(GlobalVariables.ProcesState.file_download, (((double)fileInfo.Length / (double)server_software_version_size) * 100), "Download Burning File"));
                    stream_file.Write(buffer, 0, readCount);
                    readCount = ftp_stream.Read(buffer, 0, buffer_size);

                }
            }
            catch (Exception exc)
            {
                Manager.Catch_exception(exc);
            }
            finally
            {
                if (ftp_stream != null) ftp_stream.Close();
                if (stream_file != null) stream_file.Close();
                if (response != null) response.Close();
            }
        }

        /// <summary>
        /// Uploads to ftp_path + "/" + file_name with STOR. Only WebException is caught: it is
        /// reported together with the server's status text, if any, and false is returned. Other
        /// exceptions propagate.
        /// </summary>
        public static bool Upload_file_to_ftp_server(string ftp_path, string file_path_to_upload, string file_name)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Credentials = new NetworkCredential("FTP_USERNAME", "FTP_PASSWORD");
                    client.UploadFile(ftp_path + @"/" + file_name, "STOR", file_path_to_upload);
                }
            }
            catch (WebException exception)
            {
                FtpWebResponse ftp_response = exception.Response as FtpWebResponse;
                string status = ftp_response != null ? ftp_response.StatusDescription : null;
                Manager.Catch_exception(exception, "Upload_file_to_ftp_server", 341, status);
                return false;
            }

            return true;
        }

        /// <summary>
        /// file_name is appended to file_path with no separator, so file_path must end with "/". A
        /// successful SIZE reply means the file exists.
        /// </summary>
        public static bool Check_if_file_exist(string file_name, string file_path)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(file_path + file_name);
                request.Credentials = new NetworkCredential("FTP_USERNAME", "FTP_PASSWORD");
                request.Method = WebRequestMethods.Ftp.GetFileSize;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            }
            catch (WebException ex)
            {
                FtpWebResponse response = (FtpWebResponse)ex.Response;
                // Only the "file unavailable" status counts as not found; any other failure is
                // rethrown to the caller.
                if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return false;
                }
                throw;
            }
            return true;
        }
    }
}
