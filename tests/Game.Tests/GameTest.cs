using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, as Unity's is: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from an empty world with its own save folder.</summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Each instance gets a fresh folder, so one test's saves never reach another. "N" gives
        /// the Guid's 32 hex digits without dashes.
        /// </summary>
        protected readonly string m_strSaveDir = Path.Combine(Path.GetTempPath(), "c5test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = m_strSaveDir;
            Debug.Errors.Clear();
        }

        /// <summary>Runs frames of dt seconds for the given time.</summary>
        protected static void Run(float seconds, float dt = 1f / 30f)
        {
            // The 1e-4 keeps float drift from adding a frame. For example, 0.3 s at 1/30 gives 9
            // steps, not 10.
            for (float t = 0f; t < seconds - 1e-4f; t += dt) EngineLoop.Step(dt);
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            // A folder never written to throws DirectoryNotFoundException, which is an IOException
            // and is ignored here.
            try { Directory.Delete(m_strSaveDir, true); } catch (IOException) { }
        }
    }
}
