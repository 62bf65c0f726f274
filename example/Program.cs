// Stand-in for the phone that runs the game: `dotnet run --project example -- --data <folder>
// [--server <setting>=<value> ...] [--device <setting>=<value> ...]`, then typed commands, one a
// line (see GameHost.Execute).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        string data = "data";
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] == "--data") data = args[i + 1];
        var host = new GameHost(data);
        // Server settings given on the command line hold from the first request.
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] == "--server") Console.Write(host.Execute("server " + string.Join(" ", args[i + 1].Split('=', 2))));
        // So do device settings: the phone is what it is before the game starts (screen, ids).
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] == "--device") Console.Write(host.Execute("device " + string.Join(" ", args[i + 1].Split('=', 2))));
        host.Start();
        Console.WriteLine("game started, data in " + host.DataFolder + "; type `help` for the commands");
        Console.Write("> ");

        // Lines are read on their own thread so that the frames go on while nobody types.
        var lines = new BlockingCollection<string>();
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!host.QuitRequested && !Engine.QuitRequested && !lines.IsCompleted) {
            if (lines.TryTake(out string line, 10)) Console.Write(host.Execute(line) + "> ");
            else Engine.Step();
        }
        host.Stop();
    }
}
