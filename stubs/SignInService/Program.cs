// Stand-in for the sign-in service that logIn asks (method GetPublishings): not the service. It
// never checks an account: every login is signed in, with e-mail = the login, and, like a store
// that has not been paid, the account holds no publication, so the game stays the free version.
//   dotnet run --project stubs/SignInService -- 8085
using System;
using System.Net;
using System.Text;
using System.Threading;

public sealed class SignInServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly bool paid;

    SignInServer(int port, bool paid)
    {
        this.paid = paid;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>Starts answering on 127.0.0.1:port. Only a test's own call passes paid.</summary>
    public static SignInServer Start(int port, bool paid = false)
    {
        var server = new SignInServer(port, paid);
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string body = Answer(context.Request.QueryString["Method"], context.Request.QueryString["Login"]);
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{\"message\":\"unknown method\"}");
            context.Response.StatusCode = body == null ? 400 : 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    /// <summary>The JSON array logIn reads: the sign-in result, then the account's publications.</summary>
    string Answer(string method, string login)
    {
        if (method != "GetPublishings") return null;
        string user = Escape(login ?? "");
        string publication = paid ? "\"PLAYLEAR U\"" : "null";
        return "[{\"autenticacao\":[{\"Login\":\"" + user + "\",\"result\":\"success\",\"email\":\"" + user + "\"}],\"publicationId\":" + publication + "}]";
    }

    static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\"", "\\\""); }

    public void Dispose() { listener.Close(); }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
        using (Start(port))
        {
            Console.WriteLine("sign-in stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }
}
