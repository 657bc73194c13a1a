// Test host for jobs that reach the game's server: the server stand-in runs on a free loopback port and
// the game's WWW (games.example) reaches it as its HTTP proxy; panels get their canvas before they wake.
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

public abstract class ServerTest : GameTest {
    // HttpClient takes its proxy once, at its first request: this one follows the running server.
    sealed class Route : IWebProxy {
        public static Uri To;
        public static IWebProxy Env;
        public ICredentials Credentials { get; set; }
        public Uri GetProxy(Uri uri) => To ?? Env.GetProxy(uri);
        public bool IsBypassed(Uri uri) => To == null && Env.IsBypassed(uri);
    }
    [ModuleInitializer]
    internal static void Init() { Route.Env = HttpClient.DefaultProxy; HttpClient.DefaultProxy = new Route(); }

    protected readonly GameServer.Server server = new GameServer.Server();

    protected ServerTest() {
        server.Start(0);
        Route.To = new Uri("http://127.0.0.1:" + server.Port);
    }

    public override void Dispose() {
        Route.To = null;
        server.Stop();
        base.Dispose();
    }

    /// <summary>Runs frames until done() while the server answers (at most 10 s).</summary>
    protected static void RunUntil(Func<bool> done) {
        for (int i = 0; i < 1000 && !done(); i++) { Engine.Step(); Thread.Sleep(10); }
        Assert.True(done());
    }
}
