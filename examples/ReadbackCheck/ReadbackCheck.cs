using System;
using System.IO;
using GarreVex;

// Checks the erase read-back dump named by the first argument against the expected size in the
// second, and reports the result in a dialog.
internal static class ReadbackCheck
{
    [STAThread]
    private static void Main(string[] args)
    {
        byte[] data = File.ReadAllBytes(args[0]);
        try
        {
            EfsReadbackVerifier.Verify(args[0], long.Parse(args[1]), data);
        }
        catch (Exception ex)
        {
            CyvenoDialog.ShowError(null, ex.Message);
            return;
        }

        CyvenoDialog.ShowInformation(null, "EFS erase verified: " + args[0]);
    }
}
