using System.Data.Linq;

namespace CarRacing.engine
{
    /// <summary>
    /// LINQ to SQL context whose single table, Scores, holds the high scores in a database file in
    /// isolated storage.
    /// </summary>
    public class ScoreDataContext : DataContext
    {
        public ScoreDataContext(string connectionString)
            : base(connectionString)
        {
        }

        public Table<ScoreItem> Scores;

        public static string DBCOnnectionString = "Data Source=isostore:/Score.sdf";

    }
}
