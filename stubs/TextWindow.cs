// Shared by the stand-ins traceview.exe and wincom.exe: prints what the stand-in was handed and
// shows it in a read-only window until that window is closed.
using System;
using System.Windows.Forms;

namespace StandIns
{
    public static class TextWindow
    {
        public static void Run(string title, string text, int width)
        {
            Console.WriteLine(text);
            Form form = new Form();
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(width, 260);
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.Dock = DockStyle.Fill;
            box.Text = text.Replace("\n", Environment.NewLine);
            form.Controls.Add(box);
            form.Shown += delegate { box.Select(0, 0); };
            Application.Run(form);
        }
    }
}
