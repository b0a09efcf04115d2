// Stand-in for the app's web server: `dotnet run --project stubs/TordevoServer -- --urls http://127.0.0.1:5080`.
TordevoServer.Server.Build(args).Run();
