// Stand-in for the vendor's online registration service that Create 3D Photo Viewer posts its
// registration form to. It listens on the loopback address it is given and answers each form
// with a RegisterResult name: EmailRequired for an empty email, InvalidEmail for one that isn't
// name@domain, else OK after appending the registration to its file.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace RegistrationServer
{
    public class RegistrationServer
    {
        private static readonly Regex _Email = new Regex(@"^[^@\s]+@[^@\s]+$");

        private readonly HttpListener _Listener = new HttpListener();
        private readonly string _File;

        /// <summary>
        /// Starts answering at prefix (such as http://127.0.0.1:8080/), recording to file.
        /// </summary>
        public RegistrationServer(string prefix, string file)
        {
            _File = file;
            _Listener.Prefixes.Add(prefix);
            _Listener.Start();
            _Listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            _Listener.Close();
        }

        /// <summary>
        /// Usage: RegistrationServer http://127.0.0.1:PORT/ [file]
        /// </summary>
        public static void Main(string[] args)
        {
            RegistrationServer server = new RegistrationServer(args[0], args.Length > 1 ? args[1] : "registrations.txt");
            Console.WriteLine("Listening at {0}; press Enter to stop.", args[0]);
            Console.ReadLine();
            server.Stop();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _Listener.EndGetContext(result);
                _Listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            byte[] answer = Encoding.UTF8.GetBytes(Register(HttpUtility.ParseQueryString(body)));
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        private string Register(NameValueCollection form)
        {
            string email = form["email"];
            if (string.IsNullOrEmpty(email))
            {
                return "EmailRequired";
            }
            if (!_Email.IsMatch(email))
            {
                return "InvalidEmail";
            }
            lock (_Listener)
            {
                File.AppendAllText(_File, string.Join("\t", email, form["firstname"], form["lastname"], form["country"], form["product"], form["lang"]) + Environment.NewLine);
            }
            return "OK";
        }
    }
}
