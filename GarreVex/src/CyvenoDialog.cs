/*
 * Shows modal message dialogs built by Skin, titled by the caller, by the owner form's caption, or
 * by a fixed fallback. The warning, information and error helpers all call Show with a title from
 * ResolveTitle, so they take the same path. ShowCompact uses the compact form instead.
 */
using System.Windows.Forms;

namespace GarreVex
{
    public static class CyvenoDialog
    {
        public static DialogResult ShowWarning(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        public static DialogResult ShowInformation(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        public static DialogResult ShowError(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        /// <summary>
        /// A blank or whitespace title falls back to the fixed caption, and the using block
        /// disposes the form once the modal call returns.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string title, string message)
        {
            using (Form dialog = Skin.CreateMessageForm(string.IsNullOrWhiteSpace(title) ? "CYVENO AUTH TOOL" : title, message, true))
            {
                // A null owner shows the dialog without a parent window.
                return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
        }

        public static DialogResult ShowCompact(IWin32Window owner, string title, string message)
        {
            using (Form dialog = Skin.CreateCompactMessageForm(string.IsNullOrWhiteSpace(title) ? "CYVENO TOOL" : title, message))
            {
                return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Only a Form owner with non-blank Text lends its caption; a null owner or any other
        /// IWin32Window gets the fixed caption.
        /// </summary>
        private static string ResolveTitle(IWin32Window owner)
        {
            Form ownerForm = owner as Form;
            if (ownerForm != null && !string.IsNullOrWhiteSpace(ownerForm.Text))
            {
                return ownerForm.Text;
            }

            return "CYVENO AUTH TOOL";
        }
    }
}
