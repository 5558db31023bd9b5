/*
 * A SQLite table row: an auto-numbered key and a done flag.
 */
using SQLite;

namespace MyPower
{
    public class TodoItem
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public bool Done { get; set; }
    }
}
