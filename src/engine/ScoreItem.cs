/*
 * Maps one score and player name to a LINQ to SQL table row. The row is keyed by a
 * database-generated identity ID that is synced back on insert.
 */
using System.Data.Linq.Mapping;

namespace CarRacing.engine
{
    [Table]
    public class ScoreItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, CanBeNull = false, DbType = "INT NOT NULL Identity", AutoSync = AutoSync.OnInsert)]
        public int ID { get; set; }
        [Column]
        public int Score { get; set; }
        [Column]
        public string Name { get; set; }
    }
}
