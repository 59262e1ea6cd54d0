// The start: runs the app on the device stand-in. Settings:
//   --api URL          the API server, ending with "/"
//   --video URL        the video service
//   --video-token T    the video service's token
// Then reads a person's actions, one a line: tap TEXT [#N] | type FIELD=VALUE | leave FIELD | pick PICKER=ITEM
// | answer yes|no | scroll | go ROUTE | wait SECONDS | quit
using CalvaNor.Device;

var settings = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2)
    settings[args[i].TrimStart('-')] = args[i + 1];
if (!settings.TryGetValue("api", out var api))
{
    Console.Error.WriteLine("usage: --api URL [--video URL --video-token TOKEN]");
    return 2;
}

using var phone = await Phone.Start(api, settings.GetValueOrDefault("video", ""), settings.GetValueOrDefault("video-token", ""));

async Task Show()
{
    await Task.Delay(500);
    Console.WriteLine("screen: " + string.Join(" | ", await phone.Screen()));
}

await Show();
while (Console.ReadLine() is { } line)
{
    var (verb, rest) = line.IndexOf(' ') is var at and > 0 ? (line[..at], line[(at + 1)..]) : (line, "");
    try
    {
        switch (verb)
        {
            case "tap": await phone.Tap(rest); break;
            case "type": await phone.Type(rest[..rest.IndexOf('=')], rest[(rest.IndexOf('=') + 1)..]); break;
            case "leave": await phone.Leave(rest); break;
            case "pick": await phone.Pick(rest[..rest.IndexOf('=')], rest[(rest.IndexOf('=') + 1)..]); break;
            case "answer": phone.Answers.Enqueue(rest == "yes"); break;
            case "scroll": await phone.Scroll(); break;
            case "go": await phone.Do(() => phone.Shell.GoToAsync(rest)); break;
            case "wait": await Task.Delay(TimeSpan.FromSeconds(double.Parse(rest))); break;
            case "quit": return 0;
        }
        await Show();
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
return 0;
