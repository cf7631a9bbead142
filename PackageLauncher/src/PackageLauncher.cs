using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal static class PackageLauncher
{
    private static string Hash(Stream input)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return BitConverter.ToString(sha.ComputeHash(input)).Replace("-", "").ToLowerInvariant();
        }
    }

    [STAThread]
    private static int Main(string[] args)
    {
        try
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string manifest;
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream("manifest.txt")))
            {
                manifest = reader.ReadToEnd();
            }
            string packageId;
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(manifest)))
            {
                // The folder and mutex name come from the manifest's hash, so each distinct
                // manifest unpacks into its own folder and is locked separately.
                packageId = Hash(ms).Substring(0, 20);
            }
            string target = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "VALDEVIK", "AuthTool", packageId);
            using (Mutex setupMutex = new Mutex(false, @"VALDEVIK_AUTH_PACKAGE_" + packageId))
            {
                try
                {
                    // An abandoned mutex still passes ownership to this thread, so setup continues
                    // and the finally block releases it.
                    if (!setupMutex.WaitOne(TimeSpan.FromMinutes(2)))
                    {
                        throw new IOException("Another copy is preparing the application. Please try again.");
                    }
                }
                catch (AbandonedMutexException)
                {
                }
                try
                {
                    Directory.CreateDirectory(target);

                    using (Stream payload = assembly.GetManifestResourceStream("payload.zip"))
                    using (ZipArchive archive = new ZipArchive(payload, ZipArchiveMode.Read))
                    {
                        foreach (string line in manifest.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Each manifest line is "lowercase hex SHA-256<TAB>zip entry path". A
                            // line without a tab throws here and ends as exit code 1.
                            string[] parts = line.TrimEnd('\r').Split('\t');
                            string relative = parts[1].Replace('/', Path.DirectorySeparatorChar);
                            string destination = Path.GetFullPath(Path.Combine(target, relative));
                            // Appending the separator keeps a sibling folder that shares the
                            // prefix, such as "…\abc1" next to "…\abc", from passing; entries that
                            // resolve outside the target through ".." or a rooted path are
                            // rejected.
                            if (!destination.StartsWith(target + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new IOException("Invalid package path.");
                            }
                            bool current = false;
                            // Files whose hash already matches are kept, so later runs rewrite
                            // only missing or changed files.
                            if (File.Exists(destination))
                            {
                                using (FileStream existing = File.OpenRead(destination))
                                {
                                    current = Hash(existing) == parts[0];
                                }
                            }
                            if (!current)
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                                ZipArchiveEntry entry = archive.GetEntry(parts[1]);
                                if (entry == null)
                                {
                                    throw new IOException("Missing package file: " + parts[1]);
                                }
                                // The entry is written under a temporary name and hashed before it
                                // replaces the real file, so a file with a bad hash never takes
                                // the final name.
                                string temporary = destination + ".extracting";
                                using (Stream source = entry.Open())
                                using (FileStream output = File.Create(temporary))
                                {
                                    source.CopyTo(output);
                                }
                                using (FileStream extracted = File.OpenRead(temporary))
                                {
                                    if (Hash(extracted) != parts[0])
                                    {
                                        throw new IOException("Package integrity check failed: " + parts[1]);
                                    }
                                }
                                // File.Move does not overwrite an existing file on .NET Framework,
                                // so the old copy is deleted first.
                                if (File.Exists(destination))
                                {
                                    File.Delete(destination);
                                }
                                File.Move(temporary, destination);
                            }
                        }
                    }
                }
                finally
                {
                    setupMutex.ReleaseMutex();
                }
            }

            // Verification mode stops after unpacking and runs nothing.
            if (args.Length > 0 && args[0] == "--verify-package")
            {
                return 0;
            }

            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(target, "VALDEVIK AUTH TOOL.exe"));
            psi.WorkingDirectory = target;
            psi.UseShellExecute = true;
            foreach (string folder in new string[] { "tmp", "data", "log", "Logs", "restore" })
            {
                Directory.CreateDirectory(Path.Combine(target, folder));
            }
            using (Process child = Process.Start(psi))
            {
                child.WaitForExit();
                return child.ExitCode;
            }
        }
        catch (Exception)
        {
            // The dialog appears only for a plain launch, so runs with arguments just return 1.
            if (args.Length == 0)
            {
                MessageBox.Show(
                    "APPLICATION COULD NOT BE STARTED PLEASE RUN AS ADMINISTRATOR AND CHECK THE APPLICATION FILES!",
                    "VALDEVIK AUTH TOOL",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            return 1;
        }
    }
}
