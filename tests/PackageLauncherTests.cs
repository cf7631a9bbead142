using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mono.Cecil;
using Xunit;

public class PackageLauncherTests : IDisposable
{
    private static readonly string Launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PackageLauncher.exe");

    // Each test unpacks under its own XDG_DATA_HOME, which Mono takes as LocalApplicationData.
    private readonly string data = Path.Combine(Path.GetTempPath(), "launcher-test-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(data, true);
    }

    private static string Sha256(byte[] bytes)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }
    }

    private static string Manifest()
    {
        using (StreamReader reader = new StreamReader(System.Reflection.Assembly.LoadFrom(Launcher).GetManifestResourceStream("manifest.txt")))
        {
            return reader.ReadToEnd();
        }
    }

    private string Target(string manifest)
    {
        return Path.Combine(data, "VALDEVIK", "AuthTool", Sha256(Encoding.UTF8.GetBytes(manifest)).Substring(0, 20));
    }

    private int Run(string launcher, string argument, out string output)
    {
        ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + launcher + "\" " + argument);
        psi.UseShellExecute = false;
        psi.RedirectStandardOutput = true;
        psi.EnvironmentVariables["XDG_DATA_HOME"] = data;
        using (Process process = Process.Start(psi))
        {
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }
    }

    [Fact]
    public void VerifyPackage_UnpacksEveryFileIntoTheManifestsFolder_AndLaterRewritesOnlyChangedOrMissingFiles()
    {
        string manifest = Manifest();
        string target = Target(manifest);
        string[][] files = manifest.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split('\t')).ToArray();
        void AssertUnpacked()
        {
            foreach (string[] file in files)
            {
                Assert.Equal(file[0], Sha256(File.ReadAllBytes(Path.Combine(target, file[1]))));
            }
        }

        Assert.Equal(0, Run(Launcher, "--verify-package", out string output));
        Assert.Equal("", output);
        Assert.False(Directory.Exists(Path.Combine(target, "tmp")));
        AssertUnpacked();

        DateTime old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(Path.Combine(target, files[0][1]), old);
        File.WriteAllText(Path.Combine(target, files[1][1]), "changed");
        File.Delete(Path.Combine(target, files[2][1]));
        Assert.Equal(0, Run(Launcher, "--verify-package", out output));
        Assert.Equal(old, File.GetLastWriteTimeUtc(Path.Combine(target, files[0][1])));
        AssertUnpacked();
    }

    [Fact]
    public void PlainLaunch_CreatesTheWorkFolders_AndRunsTheToolInThePackageFolder()
    {
        string target = Target(Manifest());
        Assert.Equal(0, Run(Launcher, "", out string output));
        Assert.Contains("running in " + target, output);
        foreach (string folder in new[] { "tmp", "data", "log", "Logs", "restore" })
        {
            Assert.True(Directory.Exists(Path.Combine(target, folder)), folder);
        }
    }

    // The copy's package holds the entries "x" and "../x", each the one byte "x".
    [Theory]
    [InlineData("x")]
    [InlineData("0\tx")]
    [InlineData("HASH\t../x")]
    [InlineData("HASH\tmissing")]
    public void BadPackage_EndsInExitCode1_AndNoFileTakesItsName(string line)
    {
        MemoryStream payload = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(payload, ZipArchiveMode.Create))
        {
            foreach (string name in new[] { "x", "../x" })
            {
                using (Stream entry = archive.CreateEntry(name).Open())
                {
                    entry.WriteByte((byte)'x');
                }
            }
        }

        Directory.CreateDirectory(data);
        string copy = Path.Combine(data, "launcher.exe");
        using (AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(Launcher))
        {
            assembly.MainModule.Resources.Clear();
            assembly.MainModule.Resources.Add(new EmbeddedResource("manifest.txt", ManifestResourceAttributes.Public, Encoding.UTF8.GetBytes(line.Replace("HASH", Sha256(new[] { (byte)'x' })))));
            assembly.MainModule.Resources.Add(new EmbeddedResource("payload.zip", ManifestResourceAttributes.Public, payload.ToArray()));
            assembly.Write(copy);
        }

        Assert.Equal(1, Run(copy, "--verify-package", out string output));
        Assert.Empty(Directory.GetFiles(data, "x", SearchOption.AllDirectories));
    }
}
