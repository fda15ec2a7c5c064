using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh run of the start over a fresh data folder; the engine is shared, so tests run one at a time.</summary>
    public sealed class Game : IDisposable
    {
        public readonly Session Session = new Session();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        public readonly string Opening;
        LocalServer server;

        /// <summary>online: WWW and ad requests reach a server on this machine. before: runs on the fresh data, before the start.</summary>
        public Game(bool online = false, Action before = null)
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("PLAYER_WWW_SERVER", null);
            Environment.SetEnvironmentVariable("PLAYER_INSTALLED_PACKAGES", null);
            Directory.CreateDirectory(DataPath);
            EngineLoop.Reset();
            if (online) Online();
            before?.Invoke();
            // A new process reads the saved control again.
            Constant.Controle = PlayerPrefs.GetInt("Controle", 0);
            Opening = Session.Start();
        }

        public void Online() => server ??= new LocalServer();

        public void Offline()
        {
            server?.Dispose();
            server = null;
        }

        public void Dispose() => Offline();

        /// <summary>Runs each line as typed at the start and returns all it printed.</summary>
        public string Run(params string[] lines) => string.Concat(lines.Select(Session.Run));

        public ShowCaseHandler Menu => ShowCaseHandler.instance;
        public GameManager Race => GameManager.instance;
        public MoveCar Car => MoveCar.instance;

        /// <summary>From the main screen through way and city selection into the race; the first race asks for the control.</summary>
        public string ToRace(int way = 0, int city = 0) =>
            Run("ClickOnStart 0", "WaySelection " + way, "ClickOnWaySelectionNExtBtn", "CitySlection " + city, "click PlayBtnOnCitySelection", "wait 2");

        /// <summary>Into the race with buttons chosen, past the countdown.</summary>
        public string Drive(int way = 0, int city = 0) =>
            ToRace(way, city) + Run("ClickOnControll_Button ControllSelectionPanel", "wait 3.1");

        /// <summary>Puts a traffic car at lane x, dz ahead of the player's car.</summary>
        public void TrafficAhead(float x, float dz)
        {
            var p = Car.transform.position;
            Car.TrafficCar[0].transform.position = new Vector3(x, 0, p.z + dz);
        }
    }
}

namespace Tests
{
    /// <summary>A web server on this machine that answers every GET with 200; WWW and ad requests go to it.</summary>
    public sealed class LocalServer : System.IDisposable
    {
        readonly System.Net.HttpListener listener = new System.Net.HttpListener();

        public LocalServer()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(address);
            listener.Start();
            System.Threading.Tasks.Task.Run(Serve);
            System.Environment.SetEnvironmentVariable("PLAYER_WWW_SERVER", address);
        }

        async System.Threading.Tasks.Task Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = await listener.GetContextAsync();
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                }
                catch (System.Exception)
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            System.Environment.SetEnvironmentVariable("PLAYER_WWW_SERVER", null);
            listener.Close();
        }
    }
}
