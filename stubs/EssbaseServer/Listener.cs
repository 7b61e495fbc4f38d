// The loop of the server stand-ins under stubs/ (EssbaseServer, HfmServer, NetSuiteServer,
// OneStreamServer): an HttpListener on a loopback port that hands each request to the stand-in
// and writes back its status, content type and body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ServerStandIns
{
    internal sealed class StandInAnswer
    {
        public StandInAnswer(int status, string contentType, string body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public int Status { get; }
        public string ContentType { get; }
        public string Body { get; }
    }

    internal sealed class Listener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, StandInAnswer> _answer;

        /// <summary>Listens on http://localhost:port/ and answers each request through answer(request, body).</summary>
        public Listener(int port, Func<HttpListenerRequest, string, StandInAnswer> answer)
        {
            _answer = answer;
            _listener.Prefixes.Add($"http://localhost:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>A data file of records: one a line, fields separated by '|', '#' starts a comment.</summary>
        public static List<string[]> ReadRecords(string dataFile) =>
            File.ReadAllLines(dataFile)
                .Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"))
                .Select(l => l.Split('|').Select(f => f.Trim()).ToArray())
                .ToList();

        /// <summary>A SOAP 1.1 fault carrying the message, as the SOAP stand-ins answer a failed call.</summary>
        public static StandInAnswer SoapFault(string message) =>
            new StandInAnswer(500, "text/xml; charset=utf-8",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode>s:Server</faultcode>"
                + $"<faultstring>{System.Security.SecurityElement.Escape(message)}</faultstring></s:Fault></s:Body></s:Envelope>");

        /// <summary>A listener on the port, started, answering through answer(request, body).</summary>
        public static IDisposable Start(int port, Func<HttpListenerRequest, string, StandInAnswer> answer)
        {
            var listener = new Listener(port, answer);
            listener.Start();
            return listener;
        }

        /// <summary>
        /// A stand-in's Main: starts it on the port (first argument, else defaultPort) with the data
        /// file (second argument, else defaultDataFile beside the exe) and serves until Enter.
        /// </summary>
        public static void Run(string name, string[] args, int defaultPort, string defaultDataFile, Func<int, string, IDisposable> start)
        {
            var port = args.Length > 0 ? int.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : defaultPort;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, defaultDataFile);
            using (start(port, dataFile))
            {
                Console.WriteLine($"{name} stand-in listening on http://localhost:{port}/ (Enter stops it)");
                Console.ReadLine();
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                StandInAnswer answer;
                try
                {
                    answer = _answer(context.Request, body);
                }
                catch (Exception exception)
                {
                    answer = new StandInAnswer(500, "text/plain", exception.Message);
                }

                var bytes = Encoding.UTF8.GetBytes(answer.Body ?? string.Empty);
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = answer.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }

            _listener.Close();
        }
    }
}
