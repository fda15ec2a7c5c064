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
    public class Game
    {
        public readonly Session Session = new Session();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        public string Opening;

        public Game(Action<Game> before = null)
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("PLAYER_WWW_SERVER", null);
            Environment.SetEnvironmentVariable("PLAYER_INSTALLED_PACKAGES", null);
            Directory.CreateDirectory(DataPath);
            EngineLoop.Reset();
            before?.Invoke(this);
            Opening = Session.Start();
        }

        /// <summary>Runs each line as typed at the start and returns all it printed.</summary>
        public string Run(params string[] lines) => string.Concat(lines.Select(Session.Run));

        public ShowCaseHandler Menu => ShowCaseHandler.instance;
        public GameManager Race => GameManager.instance;
    }
}
