/*
 * Checks cable validation and the OS version helpers.
 */
using System;
using DiagnoseFramework;
using Xunit;

public class StaticValidationTests
{
    [Fact]
    public void EveryCableIsRefusedWithTheStandIn()
    {
        // Every type letter A to Z is refused for each listed product id, and an empty cable name
        // throws ArgumentOutOfRangeException instead of returning false.
        foreach (int productId in new[] { 1, 2, 3, 10, 4 })
        {
            for (char type = 'A'; type <= 'Z'; type++)
            {
                Assert.False(StaticValidation.CheckCableToSoftware(type + "-cable", productId));
            }
        }
        Assert.Throws<ArgumentOutOfRangeException>(() => StaticValidation.CheckCableToSoftware(string.Empty, 1));
    }

    [Fact]
    public void OSVersionPartsComeFromTheEnvironment()
    {
        Assert.Equal(Environment.OSVersion.Version.Major, StaticValidation.GetOSVersion());
        Assert.Equal(Environment.OSVersion.Version.Minor, StaticValidation.GetOSVersionMinor());
    }
}
