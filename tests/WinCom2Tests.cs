/*
 * Drives the WinCom2 Windows Forms UI in-process against throwaway temp folders and files.
 * MakeFolder builds the fixture folder, and WithMainWindow points the main window at a folder
 * through its preferences file and hands over the private local file list. AnswerNext answers a
 * modal dialog from a timer, because the call that opens the dialog blocks until it closes.
 * Private fields and handlers are reached through reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AvCommonDialogs;
using ObroTo;
using ObroTo.Xml;
using WinCom2;
using Xunit;

namespace Tests
{
    public class WinCom2Tests
    {
        /// <summary>
        /// Sizes run a 1, c 3, b 5 bytes and write times run b oldest, then c, then a, so name,
        /// size and date each give a different order.
        /// </summary>
        private static string MakeFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "plans"));
            File.WriteAllText(Path.Combine(folder, "b.sa.xml"), "12345");
            File.WriteAllText(Path.Combine(folder, "a.vid.xml"), "1");
            File.WriteAllText(Path.Combine(folder, "c.csv"), "123");
            File.SetLastWriteTime(Path.Combine(folder, "b.sa.xml"), new DateTime(2001, 1, 1));
            File.SetLastWriteTime(Path.Combine(folder, "a.vid.xml"), new DateTime(2003, 1, 1));
            File.SetLastWriteTime(Path.Combine(folder, "c.csv"), new DateTime(2002, 1, 1));
            return folder;
        }

        [Fact]
        public void FileListComparerOrdersNamesSizesAndDatesBothWaysWithFoldersFirst()
        {
            var view = new ListView();
            var items = new ArrayList();
            // Subitem texts stay blank, so any size or date order must come from the
            // FileSystemInfo in Tag.
            foreach (FileSystemInfo info in new DirectoryInfo(MakeFolder()).GetFileSystemInfos())
                items.Add(new ListViewItem(new[] { info.Name, "", "", "" }) { Tag = info });
            var comparer = new FileListItemComparer(view, true, 0, 1, 2, 3);

            // One comparer is reused: the direction comes from the view's Sorting and the column
            // from SortColumn, both set before each sort.
            Func<int, SortOrder, string> order = (column, sorting) =>
            {
                view.Sorting = sorting;
                comparer.SortColumn = column;
                items.Sort(comparer);
                string names = "";
                foreach (ListViewItem item in items)
                    names += item.Text + " ";
                return names.Trim();
            };
            Assert.Equal("plans a.vid.xml b.sa.xml c.csv", order(0, SortOrder.Ascending));
            Assert.Equal("plans c.csv b.sa.xml a.vid.xml", order(0, SortOrder.Descending));
            // Column 1 sorts by size (1, 3, 5 bytes) and column 3 by date, and the folder stays
            // first in both directions.
            Assert.Equal("plans a.vid.xml c.csv b.sa.xml", order(1, SortOrder.Ascending));
            Assert.Equal("plans b.sa.xml c.csv a.vid.xml", order(1, SortOrder.Descending));
            Assert.Equal("plans b.sa.xml c.csv a.vid.xml", order(3, SortOrder.Ascending));
            Assert.Equal("plans a.vid.xml c.csv b.sa.xml", order(3, SortOrder.Descending));
        }

        // Shows the main window on the folder, named as the last folder in its preferences.
        private static void WithMainWindow(string folder, Action<WinCom2Form, ListView> action)
        {
            string prefs = BrinoTro.RemoveLastPathLeg(Application.LocalUserAppDataPath) + "WinCom2Prefs.xml";
            // Any existing preferences file is kept and then restored, or deleted if there was
            // none, so the user's settings survive the test.
            string saved = File.Exists(prefs) ? File.ReadAllText(prefs) : null;
            File.WriteAllText(prefs, "<?xml version=\"1.0\" standalone=\"yes\"?><PREFERENCES><LASTLOCALFOLDER>"
                + folder + "</LASTLOCALFOLDER></PREFERENCES>");
            try
            {
                using (var form = new WinCom2Form())
                {
                    form.Show();
                    // Lets the shown form process its pending messages before the action reads the
                    // list.
                    Application.DoEvents();
                    action(form, (ListView)typeof(WinCom2Form)
                        .GetField("filesLocal", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.Close();
                }
            }
            finally
            {
                if (saved != null)
                    File.WriteAllText(prefs, saved);
                else
                    File.Delete(prefs);
            }
        }

        // Answers the next modal dialog of type T, from a timer that runs in the dialog's loop.
        internal static void AnswerNext<T>(Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            // Ticks run on the UI thread inside the modal dialog's own message loop, so they can
            // reach the open dialog. Disposing first makes the timer answer only once; until a
            // visible T appears it polls every 50 ms.
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                    if (open is T && open.Visible)
                    {
                        timer.Dispose();
                        answer((T)open);
                        return;
                    }
            };
            timer.Start();
        }

        [Fact]
        public void MainWindowListsTheFilesOfTheFolderSetInItsPreferences()
        {
            WithMainWindow(MakeFolder(), (form, list) =>
            {
                var rows = new ArrayList();
                foreach (ListViewItem item in list.Items)
                    rows.Add(item.Text + ":" + item.SubItems[2].Text);
                // Sorting makes the check independent of list order; the folder has an empty type
                // column.
                rows.Sort();
                Assert.Equal(new[] { "a.vid.xml:Video trace", "b.sa.xml:Spectrum analyzer trace", "c.csv:CSV file", "plans:" },
                    rows.ToArray());
            });
        }

        [Fact]
        public void PropertiesSaveTheEditedCommentAndSiteIdIntoTheTrace()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string trace = Path.Combine(folder, "TP01.VID.xml");
            // Works on a copy of the sample trace from the data folder beside the test assembly,
            // so saving never touches the sample.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(WinCom2Tests).Assembly.Location), "data", "TP01.VID.xml"), trace);
            string shown = null;
            WithMainWindow(folder, (form, list) =>
            {
                list.Items[0].Selected = true;
                // The answer is armed first because the private OnFileProperties call stays in the
                // modal dialog until the timer sets OK.
                AnswerNext<WcPropertiesForm>(dialog =>
                {
                    shown = dialog.SiteId + "/" + dialog.Comment + "/" + dialog.Mode;
                    dialog.SiteId = "TP09";
                    dialog.Comment = "Amp 3 output";
                    dialog.DialogResult = DialogResult.OK;
                });
                typeof(WinCom2Form).GetMethod("OnFileProperties", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            });
            // The dialog first shows the values read from the trace; reloading the trace proves
            // that OK saved the new site id and comment.
            Assert.Equal("TP01/Node 1/VID", shown);
            var saved = new BrariLin.AT2000Trace(trace);
            Assert.Equal("TP09", saved.Identifier);
            Assert.Equal("Amp 3 output", saved.Comment);
        }

        [Fact]
        public void DeviceFormRefusesADeviceWithoutAName()
        {
            // A random temp path holds the configuration, which contains Unit A after Save.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            var devices = new AvDeviceConfigurations();
            devices.Load(file);
            devices.CreateNewHardware("Unit A");
            devices.Save();
            using (var form = new ConnectionConfigForm(devices) { LastSelectionName = "Unit A" })
            {
                form.Show();
                Application.DoEvents();
                Func<string, Control> field = name => (Control)typeof(ConnectionConfigForm)
                    .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                int warnings = 0;
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    // Every other visible form counts as a warning and is closed; OpenForms is
                    // copied first because closing a form changes that collection.
                    foreach (Form open in new ArrayList(Application.OpenForms))
                        if (open != form && open.Visible)
                        {
                            warnings++;
                            open.Close();
                        }
                };
                timer.Start();
                // A blank name must raise exactly one warning, keep the dialog from OK and leave
                // Unit A in the file.
                field("textName").Text = " ";
                ((Button)field("buttonOK")).PerformClick();
                Assert.Equal(1, warnings);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Contains("Unit A", File.ReadAllText(file));

                // A real name passes without a new warning, returns OK and writes Unit B to the
                // file.
                field("textName").Text = "Unit B";
                ((Button)field("buttonOK")).PerformClick();
                timer.Dispose();
                Assert.Equal(1, warnings);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Contains("Unit B", File.ReadAllText(file));
            }
        }
    }
}
