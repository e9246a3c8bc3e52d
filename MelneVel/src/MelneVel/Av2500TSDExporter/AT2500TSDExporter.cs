using System;
using System.Windows.Forms;

using MelneVel.Av2500XMLFiles;
using BrariLin;
using MelneVel.AvTSDExport;

namespace MelneVel.Av2500TSDExporter
{
    public class AT2500TSDExporter
    {
        /// <summary>
        /// Only mode numbers 7, 8, 9, 10 and 17 are exportable; every other mode is skipped
        /// silently.
        /// </summary>
        internal bool FileNameCanExportToTSD(string FileName)
        {
            string SubSystemName = AT2000Trace.GetModeNameFromXMLFileName(FileName);
            byte ModeType = AT2000Trace.GetModeNumberFromModeName(SubSystemName);

            switch (ModeType)
            {
                case 7:
                case 8:
                case 9:
                case 10:
                case 17:
                    return true;
            }
            return false;
        }
        public AT2500TSDExporter()
        {
        }

        public bool ExportToTSD(string[] FileNames, string ExportDirectory)
        {
            //count the number of files that can beexported
            int exportableCount = 0;
            foreach (string FileName in FileNames)
            {
                // The first pass only counts, so the writer array can be sized exactly before any
                // file is parsed.
                if (FileNameCanExportToTSD(FileName))
                    exportableCount++;
            }
            if (exportableCount > 0)
            {
                ITSDWriter[] TSDSettings = new ITSDWriter[exportableCount];
                int Index = 0;
                foreach (string FileName in FileNames)
                {
                    //create the TSD data files from the settings
                    //create the interface specific settings and pass it to the TSD writer
                    //populate the settings

                    if (FileNameCanExportToTSD(FileName) == true)
                    {
                        try
                        {
                            AT2000Trace Settings = new AT2000Trace(FileName);
                            // One file failing the site check aborts the whole export and nothing
                            // is written.
                            if (Settings.ValidateSiteIdForPoP(true) == false)
                                return false;


                            // Index advances only on success; the array is cut to the files read
                            // before it goes to the writer.
                            TSDSettings[Index++] = (ITSDWriter)Settings.settings;
                        }
                        catch (Exception except)
                        {
                            // A parse failure is shown to the user and the export carries on with
                            // the remaining files.
                            MessageBox.Show(except.ToString());
                        }
                    }


                }
                Array.Resize(ref TSDSettings, Index);
                TSDWriterClass TSDWriter = new TSDWriterClass(TSDSettings);
                TSDWriter.WriteToFiles(ExportDirectory);
                return true;
            }
            return false;
        }
    }
}
