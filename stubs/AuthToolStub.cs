// Stand-in for "VALDEVIK AUTH TOOL.exe", an outside program that this project does not hold.
// PackageLauncher unpacks and starts it; it prints the folder it runs in and exits with 0.
using System;
using System.IO;

internal static class AuthToolStub
{
    private static int Main()
    {
        Console.WriteLine("VALDEVIK AUTH TOOL stand-in running in " + Directory.GetCurrentDirectory());
        return 0;
    }
}
