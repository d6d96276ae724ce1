using System;

/// <summary>The start: loads splash, then runs the typed commands read from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        HostCommands.Start();
        string line;
        while ((line = Console.ReadLine()) != null && HostCommands.Execute(line, Console.Out)) { }
    }
}
