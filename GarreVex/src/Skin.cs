using System.Drawing;
using System.Windows.Forms;

namespace GarreVex
{
    internal static class Skin
    {
        public static Form CreateMessageForm(string title, string message, bool showOk)
        {
            Form form = new Form();
            form.Text = title;
            form.ClientSize = new Size(420, 160);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            Label label = new Label();
            label.Text = message;
            label.Dock = DockStyle.Fill;
            label.Padding = new Padding(12);
            form.Controls.Add(label);
            if (showOk)
            {
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.Dock = DockStyle.Bottom;
                form.Controls.Add(ok);
                form.AcceptButton = ok;
            }

            return form;
        }

        public static Form CreateCompactMessageForm(string title, string message)
        {
            // The same form as CreateMessageForm, smaller.
            Form form = CreateMessageForm(title, message, true);
            form.ClientSize = new Size(300, 110);
            return form;
        }
    }
}
