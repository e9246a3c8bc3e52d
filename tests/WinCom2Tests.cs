using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ObroTo;
using WinCom2;
using Xunit;

namespace Tests
{
    public class WinCom2Tests
    {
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
            foreach (FileSystemInfo info in new DirectoryInfo(MakeFolder()).GetFileSystemInfos())
                items.Add(new ListViewItem(new[] { info.Name, "", "", "" }) { Tag = info });
            var comparer = new FileListItemComparer(view, true, 0, 1, 2, 3);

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
            Assert.Equal("plans a.vid.xml c.csv b.sa.xml", order(1, SortOrder.Ascending));
            Assert.Equal("plans b.sa.xml c.csv a.vid.xml", order(1, SortOrder.Descending));
            Assert.Equal("plans b.sa.xml c.csv a.vid.xml", order(3, SortOrder.Ascending));
            Assert.Equal("plans a.vid.xml c.csv b.sa.xml", order(3, SortOrder.Descending));
        }

        [Fact]
        public void MainWindowListsTheFilesOfTheFolderSetInItsPreferences()
        {
            string folder = MakeFolder();
            string prefs = BrinoTro.RemoveLastPathLeg(Application.LocalUserAppDataPath) + "WinCom2Prefs.xml";
            string saved = File.Exists(prefs) ? File.ReadAllText(prefs) : null;
            File.WriteAllText(prefs, "<?xml version=\"1.0\" standalone=\"yes\"?><PREFERENCES><LASTLOCALFOLDER>"
                + folder + "</LASTLOCALFOLDER></PREFERENCES>");
            try
            {
                using (var form = new WinCom2Form())
                {
                    form.Show();
                    Application.DoEvents();
                    var list = (ListView)typeof(WinCom2Form)
                        .GetField("filesLocal", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    var rows = new ArrayList();
                    foreach (ListViewItem item in list.Items)
                        rows.Add(item.Text + ":" + item.SubItems[2].Text);
                    rows.Sort();
                    Assert.Equal(new[] { "a.vid.xml:Video trace", "b.sa.xml:Spectrum analyzer trace", "c.csv:CSV file", "plans:" },
                        rows.ToArray());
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
    }
}
