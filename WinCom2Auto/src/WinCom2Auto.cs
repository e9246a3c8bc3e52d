/*
 * Drives Excel through COM automation by starting a new, visible Excel instance, opening the macro
 * workbook read-only and running its ImportPoPSubdir macro with the CSV path and channel plan
 * file. Calls made through ISrtPopReport reach ExportToSrtPoP1 rather than the public
 * ExportToSrtPoP.
 */
using System.Reflection;
using Excel;

namespace WinCom2Auto
{
    public class SrtPoPReport : ISrtPopReport
    {
        public SrtPoPReport()
        {
        }

        public void ExportToSrtPoP(string MacroPath, string csvPath, string channelPlanFile)
        {
            Excel.Workbooks workbooks;
            Excel.ApplicationClass excelApp = new Excel.ApplicationClass();
            excelApp.Visible = true;
            workbooks = excelApp.Workbooks;

            // Missing.Value leaves the UpdateLinks argument at its default, and true opens the
            // workbook read-only.
            workbooks.Open(MacroPath, Missing.Value, true);
            excelApp.Run("ImportPoPSubdir", csvPath, channelPlanFile);
        }

        public void ExportToSrtPoP1(string MacroPath, string csvPath, string channelPlanFile)
        {
        }

        void ISrtPopReport.ExportToSrtPoP(string MacroPath, string csvPath, string channelPlanFile)
        {
            this.ExportToSrtPoP1(MacroPath, csvPath, channelPlanFile);
        }
    }

    public interface ISrtPopReport
    {
        void ExportToSrtPoP(string MacroPath, string csvPath, string channelPlanFile);
    }
}
