// Stands in for the public time service the scripts ask (.../cgi-bin/gts/time5a.pr?a=2): answers any GET
// with the Unix time after the first '=', e.g. "<html><body>=1797600000.123 </body></html>", from this
// machine's clock. Port: first argument, else TIME_SERVER_PORT, else 8090.
using System.Net;
using System.Text;

string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TIME_SERVER_PORT") ?? "8090";
string prefix = "http://127.0.0.1:" + port + "/";
var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("Time server listening on " + prefix);

while (true)
{
    HttpListenerContext context = listener.GetContext();
    long ms = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    string body = "<html><body>=" + (ms / 1000) + "." + (ms % 1000).ToString("000") + " </body></html>";
    byte[] bytes = Encoding.ASCII.GetBytes(body);
    context.Response.ContentType = "text/html";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
