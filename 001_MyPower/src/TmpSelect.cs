/*
 * Holds one result row as twenty string properties with public getters and setters and no logic of
 * its own; every value is kept as text, so a number or date has to be parsed from it.
 */
namespace MyPower
{
    /// <summary>A row of a free query: its columns are aliased DataValue1 … DataValue20.</summary>
    public class TmpSelect
    {
        /// <summary>
        /// Starts null, like every other property here, so a row that sets fewer than twenty values
        /// leaves the later ones null rather than empty.
        /// </summary>
        public string DataValue1 { get; set; }
        public string DataValue2 { get; set; }
        public string DataValue3 { get; set; }
        public string DataValue4 { get; set; }
        public string DataValue5 { get; set; }
        public string DataValue6 { get; set; }
        public string DataValue7 { get; set; }
        public string DataValue8 { get; set; }
        public string DataValue9 { get; set; }
        public string DataValue10 { get; set; }
        public string DataValue11 { get; set; }
        public string DataValue12 { get; set; }
        public string DataValue13 { get; set; }
        public string DataValue14 { get; set; }
        public string DataValue15 { get; set; }
        public string DataValue16 { get; set; }
        public string DataValue17 { get; set; }
        public string DataValue18 { get; set; }
        public string DataValue19 { get; set; }
        public string DataValue20 { get; set; }
    }
}
