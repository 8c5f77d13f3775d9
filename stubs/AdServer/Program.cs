// Stand-in for the author's ad and sign-in server and for icanhazip.com, not a rebuild of them. The program reaches it
// as its HTTP proxy, so each request's Host names the server it was meant for. icanhazip.com answers the caller's
// address; every other request gets the file www/HOST/PATH (--www names the folder), or 404. Each request is logged.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
var www = app.Configuration["www"] ?? Path.Combine(AppContext.BaseDirectory, "www");

app.Run(async context =>
{
    var request = context.Request;
    Console.WriteLine($"{request.Method} http://{request.Host}{request.Path}{request.QueryString}");
    var file = Path.Combine(www, request.Host.Host, request.Path.Value.TrimStart('/'));
    if (request.Host.Host == "icanhazip.com")
        await context.Response.WriteAsync(context.Connection.RemoteIpAddress.ToString());
    else if (File.Exists(file))
        await context.Response.SendFileAsync(file);
    else
        context.Response.StatusCode = 404;
});
app.Start();
Console.WriteLine("listening on " + string.Join(' ', app.Urls));
app.WaitForShutdown();
