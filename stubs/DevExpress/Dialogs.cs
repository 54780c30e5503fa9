// Stands in for DevExpress.XtraEditors (XtraMessageBox, XtraInputBox, XtraDialog) and DevExpress.XtraSplashScreen.SplashScreenManager.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
    }

    public static class XtraDialog
    {
        /// <summary>Shows content in a modal window with the buttons under it.</summary>
        public static DialogResult Show(Control content, string caption, MessageBoxButtons buttons)
        {
            using (var form = new Form { Text = caption, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var results = buttons == MessageBoxButtons.OK ? new[] { DialogResult.OK }
                    : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.No, DialogResult.Yes } : new[] { DialogResult.Cancel, DialogResult.OK };
                foreach (var r in results)
                {
                    var b = new Button { Text = r.ToString(), DialogResult = r };
                    bar.Controls.Add(b);
                    if (r == DialogResult.OK || r == DialogResult.Yes) form.AcceptButton = b; else form.CancelButton = b;
                }
                content.Dock = DockStyle.Fill;
                form.ClientSize = new Size(content.Width, content.Height + bar.Height);
                form.Controls.Add(content);
                form.Controls.Add(bar);
                var result = form.ShowDialog();
                form.Controls.Remove(content);
                return result;
            }
        }
    }

    public static class XtraInputBox
    {
        /// <summary>Returns the typed text, or null on Cancel.</summary>
        public static string Show(string prompt, string title, string defaultResponse)
        {
            var panel = new Panel { Size = new Size(320, 56) };
            var box = new TextBox { Text = defaultResponse, Dock = DockStyle.Bottom };
            panel.Controls.Add(box);
            panel.Controls.Add(new Label { Text = prompt, Dock = DockStyle.Top });
            return XtraDialog.Show(panel, title, MessageBoxButtons.OKCancel) == DialogResult.OK ? box.Text : null;
        }
    }
}

namespace DevExpress.XtraSplashScreen
{
    public interface IOverlaySplashScreenHandle { }

    public static class SplashScreenManager
    {
        class Overlay : Label, IOverlaySplashScreenHandle { }
        static Form waitForm;

        /// <summary>Covers owner with a "please wait" panel until CloseOverlayForm.</summary>
        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner)
        {
            // In this stub the overlay is a plain text label added inside owner; the DevExpress
            // overlay is a separate semi-transparent window showing an animated wait indicator.
            var overlay = new Overlay { Text = "Подождите...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Gainsboro };
            owner.Controls.Add(overlay);
            overlay.BringToFront();
            overlay.Refresh();
            return overlay;
        }

        public static void CloseOverlayForm(IOverlaySplashScreenHandle handle) => ((Control)handle).Dispose();

        /// <summary>Shows a small modeless wait window over parent until CloseDefaultWaitForm.</summary>
        public static void ShowDefaultWaitForm(Form parent, bool useFadeIn, bool useFadeOut, string caption, string description)
        {
            // This stub ignores useFadeIn and useFadeOut and shows the window on the calling
            // thread, so it repaints only when that thread is free. DevExpress runs its wait form
            // on a separate thread, with fading when asked.
            CloseDefaultWaitForm();
            waitForm = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, Text = caption, Size = new Size(260, 90), StartPosition = FormStartPosition.CenterParent, ControlBox = false, ShowInTaskbar = false };
            waitForm.Controls.Add(new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            if (parent != null)
                waitForm.Location = new Point(parent.Left + (parent.Width - waitForm.Width) / 2, parent.Top + (parent.Height - waitForm.Height) / 2);
            waitForm.StartPosition = FormStartPosition.Manual;
            waitForm.Show(parent);
            waitForm.Refresh();
        }

        public static void CloseDefaultWaitForm()
        {
            waitForm?.Close();
            waitForm = null;
        }
    }
}
