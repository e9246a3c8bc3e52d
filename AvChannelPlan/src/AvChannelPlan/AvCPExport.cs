/*
 * Declares the dual COM interface for a channel plan file service and the numeric export format
 * codes passed to Export; no implementation is here.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Security.Permissions;

using ObroTo;

namespace AvChannelPlan
{
    public enum ENUM_EXPORT_FORMAT
    {
        CPEF_AT2000 = 0,
        /// <summary>
        /// Implicitly 1, following CPEF_AT2000 = 0; the numbers are what crosses the COM boundary,
        /// so reordering members changes the codes callers send.
        /// </summary>
        CPEF_BASIC_CSV
    };

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAvChannelPlanFile
    {
        void OpenChannelPlanFile(string ChannelPlanFile);

        void GetPlanList([Out] out string[] CPlanNames);

        void Export(string[] CPlanNames, string ExportedFileName,
                    ENUM_EXPORT_FORMAT ExportFormat);

        void Edit(IntPtr hwndParent, string CPlanFile, string CPlanName,
                    bool waitForExit, bool editOnly);

        void GetCompletionStatus([Out] out bool CPEditorCompleted);

        void CloseChannelPlanFile();
    }
}
