// Stand-in for the registration (licence) server that ServerAPIMgr posts serials to. It is an HTTP
// listener on this machine that always refuses: a login gets "not_valid", a serial check
// "serial_invalid" and a registration "error". Nothing passes the licence check through it.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class RegistrationServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();

    RegistrationServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Starts listening under the URL the app is configured with, e.g. http://127.0.0.1:18080/devAPI/.</summary>
    public static RegistrationServer Start(string url)
    {
        var uri = new Uri(url);
        return new RegistrationServer(uri.GetLeftPart(UriPartial.Authority) + "/");
    }

    /// <summary>The refusal for each script the client calls.</summary>
    static string Answer(string path)
    {
        if (path.EndsWith("api_login.php")) return "not_valid";
        if (path.EndsWith("api_reecheck.php")) return "serial_invalid";
        return "error";
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath));
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }
}
