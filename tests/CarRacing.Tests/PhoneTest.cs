/*
 * Points the phone's storage at a per-test temporary folder through PHONE_ISOSTORE. It also offers
 * helpers that flatten frames into one line and read or seed the score table.
 */
using System;
using System.IO;
using System.Linq;
using CarRacing.engine;
using PhoneShell;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CarRacing.Tests
{
    /// <summary>Gives each test a fresh isolated storage folder.</summary>
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// Uses a new GUID per instance. xUnit builds one instance per test, so no two tests share
        /// a folder.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "isostore-" + Guid.NewGuid());

        protected PhoneTest()
        {
            // The variable is process-wide, which is why test parallelization is disabled.
            Environment.SetEnvironmentVariable("PHONE_ISOSTORE", store);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PHONE_ISOSTORE", null);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        protected static string Lines(string screen)
        {
            return screen.Replace(Environment.NewLine, "|");
        }

        protected static ScoreItem[] StoredScores()
        {
            return new ScoreDataContext(ScoreDataContext.DBCOnnectionString).Scores.ToArray();
        }

        protected static void StoreScores(params (string Name, int Score)[] scores)
        {
            ScoreDataContext db = new ScoreDataContext(ScoreDataContext.DBCOnnectionString);
            // Creates the database before the inserts so that seeding works on an empty store.
            db.CreateDatabase();
            foreach ((string name, int score) in scores)
                db.Scores.InsertOnSubmit(new ScoreItem { Name = name, Score = score });
            db.SubmitChanges();
        }
    }
}
