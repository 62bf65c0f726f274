using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

/// <summary>
/// Starts the game as the README's start command does (the host program with its server
/// stand-in, scene and device) in a data folder of its own, and types commands into it. Each
/// start is a new process, as each start of the app is.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "flower-test-" + Guid.NewGuid().ToString("N"));
    Process game;
    /// <summary>`device` settings the phone has from its start (e.g. "screen=1080x2340"), for the next StartGame.</summary>
    protected readonly List<string> Device = new List<string>();

    /// <summary>Starts (or restarts) the game; settings are `server` settings given before the first request.</summary>
    protected string StartGame(params string[] serverSettings) {
        Quit();
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(Data);
        foreach (string s in serverSettings) { info.ArgumentList.Add("--server"); info.ArgumentList.Add(s); }
        foreach (string s in Device) { info.ArgumentList.Add("--device"); info.ArgumentList.Add(s); }
        game = Process.Start(info);
        game.ErrorDataReceived += (o, e) => { };
        game.BeginErrorReadLine();
        return ReadToPrompt() + Run("wait 1");
    }

    /// <summary>The consent granted, so the loading screen is gone and the game is played.</summary>
    protected string StartPlaying(params string[] serverSettings) {
        return StartGame(serverSettings) + Run("send AuthorizePopupIndex AuthorizeButton") + Run("wait 1.5");
    }

    /// <summary>Types one command and returns what the game prints for it.</summary>
    protected string Run(string command) {
        game.StandardInput.WriteLine(command);
        return ReadToPrompt();
    }

    string ReadToPrompt() {
        var text = new StringBuilder();
        int c;
        while ((c = game.StandardOutput.Read()) >= 0) {
            text.Append((char)c);
            if (c == ' ' && text.Length >= 2 && text[text.Length - 2] == '>' && (text.Length == 2 || text[text.Length - 3] == '\n')) {
                text.Length -= 2;
                break;
            }
        }
        return text.ToString();
    }

    /// <summary>Closes the game and sets strings in its saved PlayerPrefs, as time passing since would leave them.</summary>
    protected void QuitAndSetSavedStrings(params (string key, string value)[] strings) {
        Run("quit");
        Thread.Sleep(500);
        string file = Path.Combine(Data, "PlayerPrefs.json");
        JObject prefs = JObject.Parse(File.ReadAllText(file));
        foreach (var (key, value) in strings) prefs["strings"][key] = value;
        File.WriteAllText(file, prefs.ToString());
    }

    /// <summary>The open popups, as `screen` lists them.</summary>
    protected string[] Popups() {
        string first = Run("screen").Split('\n')[0];
        return first.Substring("popups: ".Length).Split(", ", StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>The server stand-in's player record.</summary>
    protected JObject Player() => JObject.Parse(Run("server player").Split('\n')[0]);

    /// <summary>The stats server's events on a path ending so (`/pv`, `/click`), as "path,slot_id,action".</summary>
    protected string[] StatEvents(string path) {
        var list = new List<string>();
        foreach (string line in Run("server stats").Split('\n', StringSplitOptions.RemoveEmptyEntries)) {
            if (!line.StartsWith("{")) continue;
            JObject e = JObject.Parse(line);
            if (!((string)e["path"]).EndsWith(path)) continue;
            list.Add(e["param"]["path"] + "," + e["param"]["slot_id"] + "," + e["param"]["action"]);
        }
        return list.ToArray();
    }

    void Quit() {
        if (game == null) return;
        if (!game.HasExited) {
            game.StandardInput.WriteLine("quit");
            if (!game.WaitForExit(10000)) game.Kill();
        }
        game.Dispose();
        game = null;
    }

    public void Dispose() {
        Quit();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
