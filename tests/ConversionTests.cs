/*
 * Fixed cases pin Conversion's number rules. Labels group digits with commas and add a unit
 * suffix. Add, subtract, multiply and divide work on decimal digit strings longer than a float can
 * hold exactly.
 */
using Xunit;

// The number rules every price and health label rests on.
public class ConversionTests
{
    /// <summary>
    /// A label keeps at most six digits. 12345678 moves its last three into K and reads 12,345K.
    /// 1e31 has no suffix left, so its label is empty.
    /// </summary>
    [Theory]
    [InlineData(999f, "999")]
    [InlineData(1000f, "1,000")]
    [InlineData(123456f, "123,456")]
    [InlineData(12345678f, "12,345K")]
    [InlineData(1234567890f, "1,234M")]
    [InlineData(1e31f, "")]
    public void StringUnitKeepsFourToSixDigitsWithCommaAndSuffix(float value, string label) =>
        Assert.Equal(label, Conversion.StringUnit(value));

    /// <summary>
    /// The brick form keeps only the whole leading group: 1500 gives 1K and 2500000 gives 2M. 1e29
    /// reaches a two-letter suffix.
    /// </summary>
    [Theory]
    [InlineData(999f, "999")]
    [InlineData(1500f, "1K")]
    [InlineData(2500000f, "2M")]
    [InlineData(1e29f, "100aa")]
    public void StringUnitBrickDropsWholeGroups(float value, string label) =>
        Assert.Equal(label, Conversion.StringUnitBrick(value));

    [Fact]
    public void StringArithmeticWorksBeyondFloat()
    {
        // Trailing zeros after the dot are dropped from a product, so 1.5 x 2.0 prints as 3.
        Assert.Equal("3", Conversion.StringMultWithDot("1.5", "2.0"));
        Assert.Equal(("0", "36", "10"), (Conversion.StringMultWithDot("0", "5"), Conversion.StringMultWithDot("12", "3"), Conversion.StringMultWithDot("2.5", "4")));
        Assert.Equal("-1", Conversion.StringSub("99999999999999999999", "100000000000000000000"));
        Assert.Equal("1", Conversion.StringMultNoDot("", "5"));
        Assert.Equal("3", Conversion.StringDivide("7", "2"));
        Assert.Equal("100000000000000000000", Conversion.StringAdd("99999999999999999999", "1"));
    }

    [Theory]
    [InlineData("10", "9", true)]
    [InlineData("5", "5", true)]
    [InlineData("4", "5", false)]
    [InlineData("", "5", false)]
    public void StringCompareIsNumericAndEqualCountsAsTrue(string a, string b, bool expected) =>
        Assert.Equal(expected, Conversion.StringCompare(a, b));
}
