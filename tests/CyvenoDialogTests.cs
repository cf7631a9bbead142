using System;
using System.Windows.Forms;
using GarreVex;
using Xunit;

public class CyvenoDialogTests
{
    // Under Xvfb with no window manager Form.ActiveForm stays null, so an idle handler finds the
    // dialog among the open forms, notes its title and presses its OK button.
    private static string TitleOf(Func<DialogResult> show)
    {
        string title = null;
        EventHandler press = (sender, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.AcceptButton != null)
                {
                    title = form.Text;
                    ((Button)form.AcceptButton).PerformClick();
                    break;
                }
            }
        };
        Application.Idle += press;
        try
        {
            Assert.Equal(DialogResult.OK, show());
        }
        finally
        {
            Application.Idle -= press;
        }

        return title;
    }

    [Fact]
    public void WarningInformationAndError_TakeTheOwnerFormsText_OrTheDefaultTitle()
    {
        Func<IWin32Window, string, DialogResult>[] shows = { CyvenoDialog.ShowWarning, CyvenoDialog.ShowInformation, CyvenoDialog.ShowError };
        using (Form owner = new Form { Text = "Owner" })
        using (Form blank = new Form { Text = " " })
        using (Button notAForm = new Button())
        {
            foreach (Func<IWin32Window, string, DialogResult> show in shows)
            {
                Assert.Equal("Owner", TitleOf(() => show(owner, "message")));
                Assert.Equal("CYVENO AUTH TOOL", TitleOf(() => show(null, "message")));
                Assert.Equal("CYVENO AUTH TOOL", TitleOf(() => show(blank, "message")));
                Assert.Equal("CYVENO AUTH TOOL", TitleOf(() => show(notAForm, "message")));
            }
        }
    }

    [Fact]
    public void ShowAndShowCompact_TakeTheGivenTitle_OrTheirOwnDefault()
    {
        Assert.Equal("Given", TitleOf(() => CyvenoDialog.Show(null, "Given", "message")));
        Assert.Equal("CYVENO AUTH TOOL", TitleOf(() => CyvenoDialog.Show(null, " ", "message")));
        Assert.Equal("Given", TitleOf(() => CyvenoDialog.ShowCompact(null, "Given", "message")));
        Assert.Equal("CYVENO TOOL", TitleOf(() => CyvenoDialog.ShowCompact(null, null, "message")));
    }
}
