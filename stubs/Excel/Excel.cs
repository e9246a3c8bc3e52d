// Stand-in for Excel automation (the Excel COM interop types), for machines without Excel.
// It holds only the members WinCom2Auto calls. Opening a workbook checks that the file exists;
// running a macro reports the workbook, the macro and its arguments on standard output and,
// while the application is visible, in a message box. No macro is executed.
using System;
using System.IO;
using System.Windows.Forms;

namespace Excel
{
    public class ApplicationClass
    {
        private readonly Workbooks workbooks = new Workbooks();

        public bool Visible { get; set; }

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        public object Run(object Macro, object Arg1, object Arg2)
        {
            if (workbooks.OpenedPath == null)
                throw new InvalidOperationException("Cannot run the macro '" + Macro + "': no workbook is open.");
            string report = String.Format("Excel stand-in: workbook \"{0}\" (read-only: {1}), macro {2}(\"{3}\", \"{4}\")",
                workbooks.OpenedPath, workbooks.ReadOnly, Macro, Arg1, Arg2);
            Console.WriteLine(report);
            if (Visible)
                MessageBox.Show(report, "Excel");
            return null;
        }
    }

    public class Workbooks
    {
        internal string OpenedPath;
        internal object ReadOnly;

        public void Open(string Filename, object UpdateLinks, object ReadOnly)
        {
            if (!File.Exists(Filename))
                throw new FileNotFoundException("'" + Filename + "' could not be found.", Filename);
            OpenedPath = Path.GetFullPath(Filename);
            this.ReadOnly = ReadOnly;
        }
    }
}
