using System;
using Xunit;

namespace SQLDataProfiler.Tests
{
    /// <summary>
    /// The check that ProfileThreshold makes of a percentage box or sparse cell before it takes the value.
    /// </summary>
    public class ProfileThresholdTests
    {
        /// <summary>
        /// The last case lies beyond the range of int, so it checks that an overflowing number is
        /// refused rather than thrown on.
        /// </summary>
        [Theory]
        [InlineData("100", true)]
        [InlineData("101", false)]
        [InlineData("99999999999", false)]
        public void PercentageValue_IsTakenOnlyAsAWholeNumberUpToAHundred(string text, bool taken)
        {
            Type extracted = ExtractedMembers.Compile(ExtractedMembers.Method("ProfileThreshold.xaml.cs.txt", "checkTextBoxPercentageValues").ToFullString());

            Assert.Equal(taken, ExtractedMembers.Call(extracted, "checkTextBoxPercentageValues", text));
        }
    }
}
