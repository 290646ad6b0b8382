/*
 * Builds a multipart/form-data POST body in memory and sends it with HttpWebRequest, returning the
 * response text. Fields and files are written through a StreamWriter into a MemoryStream, each
 * part opened with the boundary chosen in the constructor; Post adds the closing boundary, copies
 * the buffer to the request and reads the reply. Calls go in order: constructor, then SetHeader,
 * AppendField and AppendFile as needed, then Post once; after Post the writer is gone and further
 * Append calls do nothing.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Web;

namespace TorraNia
{
    public class HttpPostClient: IDisposable
    {
        private static ILog log = LogManager.GetLogger(typeof(HttpPostClient));

        private HttpWebRequest _Request;
        private StreamWriter _Writer;
        /// <summary>
        /// Part separator made of dashes and the current tick count in hex; by the multipart rules
        /// it must not occur inside any part's content.
        /// </summary>
        private string _Boundary;

        //Header length needed for extracting mime types
        const int MaxHeaderLength = 256;

        /// <summary>
        /// urlmon's content sniffer; it inspects the leading bytes it is given and returns a MIME
        /// string allocated with the COM allocator.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("urlmon.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private extern static uint FindMimeFromData(
        IntPtr pBC,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string pwzUrl,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray,
         ArraySubType = System.Runtime.InteropServices.UnmanagedType.I1,
         SizeParamIndex = 2)]byte[] pBuffer,
         uint cbSize,
         [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string pwzMimeProposed,
         uint dwMimeFlags,
         out IntPtr ppwzMimeOut,
         uint dwReserverd
    );

        public HttpPostClient(string url)
        {
            log.Info("HttpPostClient::HttpPostClient::Url=" + url);

            _Boundary = "-------------------" + DateTime.Now.Ticks.ToString("x");

            _Request = (HttpWebRequest)WebRequest.Create(url);
            _Request.ContentType = "multipart/form-data; boundary=" + _Boundary;
            _Request.Method = "POST";
            _Request.KeepAlive = true;

            _Writer = new StreamWriter(new MemoryStream(), Encoding.UTF8);
            _Writer.WriteLine();
        }

        ~HttpPostClient()
        {
            this.Dispose(false);
        }

        public void SetHeader(string key, string value)
        {
            _Request.Headers.Add(key, value);
        }

        public void AppendField(string name, string format, params object[] args)
        {
            if (_Writer == null)
                return;

            log.Debug("HttpPostClient::AppendField::Field=" + name);
            _Writer.WriteLine("--" + _Boundary);
            _Writer.WriteLine(String.Format("Content-Disposition: form-data; name=\"{0}\"", name));
            _Writer.WriteLine();
            // The value goes through String.Format, so braces in format must be paired and args
            // fill its placeholders.
            _Writer.WriteLine(String.Format(format, args));
        }

        public void AppendFile(string name, string filePath, string fileName = null)
        {
            if (_Writer == null)
                return;

            if (String.IsNullOrWhiteSpace(fileName))
               fileName = Path.GetFileName(filePath);
            
            // UrlEncode escapes the name for the header: my report.pdf becomes my+report.pdf.
            fileName = HttpUtility.UrlEncode(fileName);

            log.Debug("HttpPostClient::AppendFile::Field=" + name);
            log.Debug("Adding file " + filePath + " as file:" + fileName);
            _Writer.WriteLine("--" + _Boundary);
            _Writer.WriteLine(String
                .Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"",
                    name, fileName));
            _Writer.WriteLine("Content-Type: " + GetMimeFromFile(filePath));
            log.Debug("Content-Type: " + GetMimeFromFile(filePath));
            _Writer.WriteLine("Content-Transfer-Encoding: binary");
            _Writer.WriteLine();
            // The flush is needed because the file bytes go straight to the underlying stream;
            // text still buffered in the writer would otherwise land after them.
            _Writer.Flush();

            using (FileStream fileStream = File.OpenRead(filePath))
            {
                // Bytes are copied without text encoding, so binary files arrive unchanged; the
                // WriteLine after the copy ends the part before the next boundary.
                fileStream.CopyTo(_Writer.BaseStream);
            }

            _Writer.WriteLine();
        }

        public string Post()
        {
            log.Debug("HttpPostClient::Post");
            if (_Writer != null)
            {
                // The closing boundary carries two trailing dashes, marking the end of the body.
                _Writer.WriteLine("--" + _Boundary + "--");

                _Writer.Flush();
                // The request stream is disposed before GetResponse, so the whole body has been
                // written before the reply is requested.
                using (Stream requestStream = _Request.GetRequestStream())
                {
                    ((MemoryStream)_Writer.BaseStream).WriteTo(requestStream);
                }
                _Writer.Close();

                _Writer = null;
            }

            using (StreamReader sr = new StreamReader(
                _Request.GetResponse().GetResponseStream()))
            {
                return sr.ReadToEnd();
            }
        }

        //Extract MIME-type from file
        private string GetMimeFromFile(string filePath)
        {
            // Reads at most 256 leading bytes, fewer for a short file (a 100-byte file gives 100),
            // and passes only the bytes read to the sniffer. A zero return means success, and the
            // returned string is freed with FreeCoTaskMem after copying; any other outcome falls
            // back to unknown/unknown.
            byte[] buffer = new byte[MaxHeaderLength];
            int readLength;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                if (fs.Length >= MaxHeaderLength)
                    readLength = fs.Read(buffer, 0, MaxHeaderLength);
                else
                    readLength = fs.Read(buffer, 0, (int)fs.Length);
            }
            try
            {
                IntPtr mimetype;
                if (FindMimeFromData(IntPtr.Zero, null, buffer, (uint)readLength, null, 0, out mimetype, 0) == 0)
                {
                    string mime = Marshal.PtrToStringUni(mimetype);
                    Marshal.FreeCoTaskMem(mimetype);
                    return mime;
                }
            }
            catch (Exception e)
            {
                log.Warn("HttpPostClient::GetMimeFromFile::Exception while getting mime");
                log.Warn(e);
            }
            return "unknown/unknown";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the managed writer is released, and only on an explicit Dispose; the finalizer
            // path does nothing.
            if (disposing)
            {
                if (_Writer != null)
                {
                    _Writer.Dispose();
                    _Writer = null;
                }
            }
        }
    }
}
