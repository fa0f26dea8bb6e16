/*
 * Holds every measure as text, so a count or percentage must be parsed before any numeric use.
 */
namespace NordaRa.Models
{
    /// <summary>
    /// The profile of one column, as the column profile grid shows it.
    /// </summary>
    public class DataProfilerProperties
    {
        public string CommentNotification { get; set; }
        public string Comment { get; set; }
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public string Length { get; set; }
        public string IsNullable { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string MinLength { get; set; }
        public string MaxLength { get; set; }
        public string AvgLength { get; set; }
        /// <summary>
        /// Counts and percentages come in pairs, such as NoOfNulls with NullPercentage; a new
        /// measure usually needs both.
        /// </summary>
        public string NoOfNulls { get; set; }
        public string NullPercentage { get; set; }
        public string ZeroLengthNumber { get; set; }
        public string ZeroLengthPercentage { get; set; }
        public string NoOfIsNumeric { get; set; }
        public string IsNumericPercentage { get; set; }
        public string NoOfIsDate { get; set; }
        public string IsDatePercentage { get; set; }
        public string NoDistinct { get; set; }
        public string DistinctPercentage { get; set; }
        /// <summary>
        /// The date measures, from MinDate through NoOfDateSPercentage, apply to date columns; the
        /// Min/Max Value and Length fields cover the others.
        /// </summary>
        public string MinDate { get; set; }
        public string MaxDate { get; set; }
        public string NoOfDateHMS { get; set; }
        public string NoOfDateHMSPercentage { get; set; }
        public string NoOfDateS { get; set; }
        public string NoOfDateSPercentage { get; set; }
    }
}
