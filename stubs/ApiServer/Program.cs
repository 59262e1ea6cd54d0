// Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080 --video-token TOKEN
CalvaNor.ApiServer.Server.Create(args).Run();
