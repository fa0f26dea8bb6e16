using System;
using System.Globalization;
using Xunit;

namespace SQLDataProfiler.Tests
{
    /// <summary>
    /// How DashboardModel shows a number of the column profile: its minimum, maximum, average, or a value
    /// of the value distribution.
    /// </summary>
    public class DashboardModelTests
    {
        [Theory]
        [InlineData("123456789012345678901234.5", "123,456,789,012,345,678,901,234.5")]
        [InlineData("-0.5", "-0.5")]
        [InlineData("1E-05", "1E-05")]
        public void Number_IsShownWithThousandSeparators(string value, string shown)
        {
            Type extracted = ExtractedMembers.Compile(ExtractedMembers.Method("DashboardModel.cs.txt", "getThousandSeparated").ToFullString());
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Pins the invariant culture so the expected group separator "," and decimal point "."
            // hold on any machine; the finally restores the culture for later tests.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(shown, ExtractedMembers.Call(extracted, "getThousandSeparated", value));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
