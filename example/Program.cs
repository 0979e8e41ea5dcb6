// The example host: starts the game and turns each line of standard input into a command (README).
var host = new GameHost();
host.Launch();
for (string line; (line = System.Console.ReadLine()) != null;)
{
    host.Run(line);
}
