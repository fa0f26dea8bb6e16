namespace NordaRa.Models
{
    /// <summary>
    /// One value of a column and how often it occurs.
    /// </summary>
    public class ColumnValueDistributionProperties
    {
        public string ColumnName { get; set; }
        public string ColumnValue { get; set; }
        public string ValueCount { get; set; }
        public decimal ValueDistributionPer { get; set; }
    }
}
