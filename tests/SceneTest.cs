/*
 * Test parallelism is turned off for the assembly because every test changes shared static state:
 * Console.Out, Simulation, GlobalData and the save path environment variable.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts a scene through the host's builder in a fresh world with its own save folder,
    /// drives it with the host's commands and reads what the program printed.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter output = new StringWriter();
        /// <summary>
        /// A new GUID in each instance gives each test its own empty folder.
        /// </summary>
        protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected SceneTest()
        {
            // Clears the previous simulated world before this test sets its own state.
            Simulation.Reset();
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", saveFolder);
            Managers.GlobalData.doorIntroAlreadyPlayed = false;
            Managers.GlobalData.lastCompletedLevel = 0;
            DialogueSystem.GenericScriptableObjectArchive archive = new GameObject("Archive").AddComponent<DialogueSystem.GenericScriptableObjectArchive>();
            archive.SetReset();
            // A fixed seed makes random results repeat from run to run.
            UnityEngine.Random.InitState(7);
            // Captures everything printed so tests can read it through Printed.
            Console.SetOut(output);
        }

        protected void Start(string scene) => Commands.Start(scene);

        protected void Run(params string[] lines)
        {
            foreach (var line in lines) Commands.Execute(line);
        }

        /// <summary>
        /// Throws rather than returning null, so a missing object fails with its name.
        /// </summary>
        protected static GameObject Find(string name) => Simulation.Find(name) ?? throw new ArgumentException($"no object {name}");

        protected static T Get<T>(string name) => Find(name).GetComponent<T>();

        protected string Printed => output.ToString();

        public void Dispose()
        {
            // Restores the real console and clears the world, then deletes the save folder and all
            // its contents.
            Console.SetOut(console);
            Simulation.Reset();
            if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        }
    }
}
