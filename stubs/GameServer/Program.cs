// The game server's stand-in, started with: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:PORT
GameServer.StandInServer.Create(args).Run();
