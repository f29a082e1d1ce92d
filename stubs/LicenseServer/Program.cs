// Stand-in for the licence server that LicenseManager talks to. It listens on 127.0.0.1 (port
// from the command line, 5080 by default, as in the program's LicenseServerUrl setting), reads
// each request's JSON and always refuses: no key and no trial is ever granted here.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LicenseServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Licence server stand-in on http://127.0.0.1:{port}/ (refuses every request)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try { Answer(context); }
                catch (Exception ex) { Console.WriteLine("Request failed: " + ex.Message); }
            }
        }

        /// <summary>
        /// /validate answers valid = false naming the key; /freetrial answers 403 naming the
        /// email; a body that is not the expected JSON gets 400, an unknown path 404.
        /// </summary>
        static void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            JObject request = null;
            try { request = JsonConvert.DeserializeObject(body) as JObject; } catch (JsonException) { }

            string path = context.Request.Url.AbsolutePath;
            int status;
            object answer;
            if (path != "/validate" && path != "/freetrial")
            {
                status = 404;
                answer = new { error = "Unknown request: " + path };
            }
            else if (request == null || request[path == "/validate" ? "license_key" : "email"] == null)
            {
                status = 400;
                answer = new { error = "The request body is not the expected JSON." };
            }
            else if (path == "/validate")
            {
                status = 200;
                answer = new { valid = false, error = $"License key '{request["license_key"]}' is not valid." };
            }
            else
            {
                status = 403;
                answer = new { error = $"No free trial can be granted to {request["email"]}." };
            }

            Console.WriteLine($"{path}: {status}");
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
