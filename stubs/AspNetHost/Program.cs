// Stand-in for xsp4, the ASP.NET web server (Debian's crashes on this Mono): serves one ASP.NET
// application folder on a loopback prefix through HttpListener, each request on its own pool thread.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public class Program
    {
        // AspNetHost.exe <application folder> [prefix, default http://127.0.0.1:8090/]
        public static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args[0]);
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8090/";
            // ASP.NET loads the host type from the application's bin folder.
            string bin = Path.Combine(folder, "bin", Path.GetFileName(typeof(Program).Assembly.Location));
            File.Copy(typeof(Program).Assembly.Location, bin, true);
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", folder);
            host.Start(prefix);
            Console.WriteLine("Serving {0} on {1}. Press Enter to stop.", folder, prefix);
            Console.ReadLine();
            host.Stop();
        }
    }

    public class Host : MarshalByRefObject
    {
        HttpListener listener = new HttpListener();

        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => HttpRuntime.ProcessRequest(new Request(context)));
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    class Request : SimpleWorkerRequest
    {
        HttpListenerContext context;

        public Request(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
        {
            this.context = context;
        }

        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return context.Request.Url.Host; }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = context.Request.Headers;
            var all = new string[headers.Count][];
            for (int i = 0; i < headers.Count; i++)
                all[i] = new[] { headers.GetKey(i), headers[i] };
            return all;
        }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            return context.Request.InputStream.Read(buffer, 0, size);
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        /// <summary>
        /// Unlike a full web server, which passes on every header ASP.NET gives it, this stub drops
        /// Transfer-Encoding and Connection and leaves chunking and keep-alive to HttpListener;
        /// Content-Length is set through ContentLength64 instead of the header collection.
        /// </summary>
        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Length")
                context.Response.ContentLength64 = long.Parse(value);
            else if (name != "Transfer-Encoding" && name != "Connection")
                context.Response.Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            context.Response.OutputStream.Write(data, 0, length);
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            context.Response.Close();
        }
    }
}
