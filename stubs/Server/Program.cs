// Stand-in for the club's API, web site and push service, run on its own:
// dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--TokenEnvironment PRD]
using BrameTix.Server;

await StandInServer.RunAsync(args);
