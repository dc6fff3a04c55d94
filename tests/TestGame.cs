using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started as the player starts it (player/Player.cs), on a fresh engine, data folder and
/// game server stand-in; the game's static singletons start anew for each game, as in a new process.
/// </summary>
public sealed class TestGame : IDisposable
{
    public static readonly string ResourcesRoot = FindResources();
    public readonly Player Player;
    public readonly string Data;
    public readonly StringWriter Log = new LogWriter();
    readonly GameServer.GameServerHost _server;
    readonly bool _ownServer;

    /// <param name="data">a data folder to start from (a restart); a new one when null</param>
    /// <param name="server">a server that outlives this game (a restart); a new one when null</param>
    public TestGame(bool debug = false, string data = null, GameServer.GameServerHost server = null)
    {
        Frame.Reset();
        Console.SetOut(Log);
        Data = data ?? Directory.CreateTempSubdirectory("game-test").FullName;
        _ownServer = server == null;
        _server = server ?? GameServer.GameServerHost.Start(0, debug);
        FreshStatics(_server.Url);
        Player = new Player(ResourcesRoot, Data, debug, false, Log);
    }

    /// <summary>A first run up to the main screen: the loading screen, the force tip accepted, UIStart shown.</summary>
    public static TestGame Started(bool debug = false)
    {
        TestGame game = new TestGame(debug);
        game.Run("wait 2", "send UIForceTip OnBtnNext");
        game.WaitFor(() => game.Shown("UIStart") && MoneyGames.Get().loginData != null);
        return game;
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Execute(command);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds (HTTP and Android replies come from other threads); the
    /// game's clock runs about three times as fast as the real one meanwhile.
    /// </summary>
    public void WaitFor(Func<bool> condition, float seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                Assert.Fail("timed out waiting; log:\n" + Tail());
            }
            Frame.Step(Player.FrameTime);
            Thread.Sleep(10);
        }
    }

    public bool Shown(string panel)
    {
        GameObject go = GameObject.Find(panel);
        return go != null && go.activeInHierarchy;
    }

    public T Panel<T>(string name) where T : UIBase
    {
        return (T)UIManager.Get().find(name);
    }

    public string Tail(int lines = 40)
    {
        return string.Join("\n", Log.ToString().Split('\n').TakeLast(lines));
    }

    public void Dispose()
    {
        if (_ownServer)
        {
            _server.Dispose();
        }
        // Replies still in flight fail or land now, and go with this game's frames, not the next game's.
        Thread.Sleep(100);
        Frame.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    // The console output, written from the frames and from HTTP threads at once.
    sealed class LogWriter : StringWriter
    {
        public override void Write(char value) { lock (this) base.Write(value); }
        public override void Write(string value) { lock (this) base.Write(value); }
        public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
        public override void Write(ReadOnlySpan<char> buffer) { lock (this) base.Write(buffer); }
        public override string ToString() { lock (this) return base.ToString(); }
    }

    // The game's statics as a new process has them: the values they had before the first game ran.
    static readonly Dictionary<FieldInfo, object> Initial = typeof(GameGlobal).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t =>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        })
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    static void FreshStatics(string serverUrl)
    {
        foreach (KeyValuePair<FieldInfo, object> field in Initial)
        {
            field.Key.SetValue(null, field.Value);
        }
        // MoneyHttp reads MONEY_SERVER_URL when it starts; each test game has a server of its own.
        foreach (string name in new[] { "ServerURL", "ServerURL_Release" })
        {
            typeof(MoneyHttp).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, serverUrl);
        }
    }

    static string FindResources()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string path = Path.Combine(d.FullName, "src", "Resources");
            if (Directory.Exists(path))
            {
                return path;
            }
        }
        throw new DirectoryNotFoundException("src/Resources");
    }
}
