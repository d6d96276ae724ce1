// Stands for the game's server (see Server.cs): runs it on 127.0.0.1 until stopped.
// Usage: GameServer [port] [seed file of accounts]; the port is 5580 unless given.
int port = 5580;
string seed = null;
foreach (string arg in args)
{
    if (int.TryParse(arg, out int number)) port = number;
    else seed = arg;
}
new GameServer.Server(seed).Start(port);
Console.WriteLine($"Game server stand-in listening on http://127.0.0.1:{port}/");
Thread.Sleep(Timeout.Infinite);
