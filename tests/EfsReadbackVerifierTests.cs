using System.IO;
using System.Linq;
using Xunit;

public class EfsReadbackVerifierTests
{
    [Fact]
    public void CheckRange_Accepts512Through64MiB()
    {
        Assert.Equal(512, EfsReadbackVerifier.CheckRange(512));
        Assert.Equal(64L * 1024 * 1024, EfsReadbackVerifier.CheckRange(64L * 1024 * 1024));
        Assert.Throws<InvalidDataException>(() => EfsReadbackVerifier.CheckRange(511));
        Assert.Throws<InvalidDataException>(() => EfsReadbackVerifier.CheckRange(64L * 1024 * 1024 + 1));
    }

    [Fact]
    public void Verify_PassesOnlyAnAllZeroOrAllFFReadBackOfTheExpectedSize()
    {
        EfsReadbackVerifier.Verify("zero", 512, new byte[512]);
        EfsReadbackVerifier.Verify("ff", 512, Enumerable.Repeat((byte)0xFF, 512).ToArray());
        byte[] mixed = new byte[512];
        mixed[511] = 0xFF;
        Assert.Throws<IOException>(() => EfsReadbackVerifier.Verify("mixed", 512, mixed));
        Assert.Throws<IOException>(() => EfsReadbackVerifier.Verify("short", 512, new byte[511]));
        Assert.Throws<IOException>(() => EfsReadbackVerifier.Verify("null", 512, null));
        Assert.Throws<InvalidDataException>(() => EfsReadbackVerifier.Verify("range", 100, new byte[100]));
    }
}
