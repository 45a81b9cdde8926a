// The replacement for the MelbeRen back end, for the calls that the app makes:
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data path/to/data.json]

namespace MelbeRenServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Create(args).Run();
		}

		public static WebApplication Create(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
			var app = builder.Build();
			var backend = Backend.Load(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
			Backend = backend;

			app.MapPost("/token", (HttpRequest request) =>
			{
				var form = request.Form;
				string token = form["grant_type"] == "password" ? backend.SignIn(form["username"], form["password"]) : null;
				if (token == null)
					return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
				return Results.Json(new { access_token = token, token_type = "bearer", expires_in = Backend.TokenSeconds });
			});

			// Every other call needs the bearer token.
			var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
			{
				string header = context.HttpContext.Request.Headers.Authorization;
				var user = backend.UserOfToken(header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null);
				if (user == null)
					return Results.Json(new { error = Backend.Status("unauthorized", "Please sign in.") }, statusCode: 401);
				context.HttpContext.Items["user"] = user;
				return await next(context);
			});
			Func<HttpContext, UserData> caller = context => (UserData)context.Items["user"];

			api.MapGet("/user", (HttpContext c) => Results.Json(caller(c).profile));
			api.MapGet("/events", (HttpContext c) => Results.Json(backend.EventsFor(caller(c))));
			api.MapPost("/events/{key}/register", (HttpContext c, string key) =>
				Results.Json(backend.Register(caller(c), key, c.Request.Form["contacts"], c.Request.Form["comment"])));
			api.MapGet("/resources", () => Results.Json(backend.Resources(Backend.Status("ok", null))));
			api.MapGet("/resources/{key}/status", (HttpContext c, string key, string from, string to) =>
				Results.Json(backend.Status(caller(c), key, from, to)));
			api.MapPost("/resources/{key}/reserve", (HttpContext c, string key) =>
				Results.Json(backend.Reserve(caller(c), key, c.Request.Form["date"], c.Request.Form["time"])));
			api.MapGet("/news", (string since) => Results.Json(backend.NewsSince(since)));
			return app;
		}

		/// <summary>The state of the last server created, for a test to look into.</summary>
		public static Backend Backend { get; private set; }
	}
}
