// The loop of the server stand-ins under stubs/ (EssbaseServer, HfmServer, NetSuiteServer,
// OneStreamServer): an HttpListener on a loopback port that hands each request to the stand-in
// and writes back its status, content type and body.
using System;
using System.IO;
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

        /// <summary>Starts the listener and serves until Enter is pressed.</summary>
        public void RunUntilEnter(string name, int port)
        {
            Start();
            Console.WriteLine($"{name} stand-in listening on http://localhost:{port}/ (Enter stops it)");
            Console.ReadLine();
            Dispose();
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
