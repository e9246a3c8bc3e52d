using System;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using ObroTo.Xml;

namespace WinCom2
{
   /// <summary>
   /// Typed accessors over key/value preferences kept by the base class; every getter returns its
   /// default when the key is missing.
   /// </summary>
   public class WCom2Options : PgmOptionsPersist
   {

      // PREFERENCES FOR CONNECT VIEW

      private const String sWCom2Prefs = "WinCom2Prefs.xml";  //Main Prefs file for WinCom2

      // Global preferences
      private const String sWCom2CULTURE = "PREFCULTURE";  //Preference: User's preferred culture
      /// <summary>
      /// A null default means no culture is stored, so the system UI culture stays in effect.
      /// </summary>
      private const String sWCom2CULTURE_DFT = null;  //Default: preferred culture

      // Connection Preferences
      private const String sWCom2LastConn = "LASTCONNECTION";  //Preference: last connection
      private const String sWCom2LastConn_DFT = null;  //Default: last Connection

      // File area preferences
      private const String sWCom2LOCFOLDERPATH = "LASTLOCALFOLDER";  //Preference: last local folder path
      private const String sWCom2LOCFOLDERPATH_DFT = null;  //Default: last local folder path
      private const String sWCom2LOCTSDPATH = "LASTLOCALTSDPATH";  //Preference: last local tsd folder path
      private const String sWCom2LOCTSDPATH_DFT = null;  //Default: last local tsd path
      private const String sWCom2LOCCSVPATH = "LASTLOCALCSVPATH";  //Preference: last local csv folder path
      private const String sWCom2LOCCSVPATH_DFT = null;  //Default: last local csv path
      private const String sWCom2LOCPOPPATH = "LASTLOCALPOPPATH";  //Preference: last local pop folder path
      private const String sWCom2LOCPOPPATH_DFT = null;  //Default: last local pop path


      // Channel plan manager preferences
      private const String sWCom2POPCHANNELPLANFILE = "LASTPOPCHANNELPLANFILE";
      private const String sWCom2POPCHANNELPLANFILE_DFT = null;
      private const String sWCom2POPCHANNELPLAN = "LASTPOPCHANNELPLAN";
      private const String sWCom2POPCHANNELPLAN_DFT = null;

      // Main window dimensions (includes cell views within control)
      private const String sWCom2WSIZEX = "LASTWINX";  //Preference: last window size (X)
      private const String sWCom2WSIZEY = "LASTWINY";  //Preference: last window size (y)
      private const String sWCom2WSIZEW = "LASTWINW";  //Preference: last window size (W)
      private const String sWCom2WSIZEH = "LASTWINH";  //Preference: last window size (H)
      /// <summary>
      /// Zero for all four geometry values means nothing has been saved yet, so a caller can tell a
      /// first run from a real position.
      /// </summary>
      private const long lWCom2WSIZE_DFT = 0;  //Default: windows size 0 (n/a)
      private const String sWCom2_SPLIT = "LASTSPLIT";  //Preference: Last cell splitter position (offset in pixels)
      /// <summary>
      /// Splitter offset used until the user has moved it, in pixels from the splitter's fixed
      /// edge.
      /// </summary>
      private const long lWCom2_SPLIT_DFT = 200; //Default: Last cell splitter position

      // Window state view
      private const String sWCom2_WINSTATE = "LASTWINSTATE";  //Preference: Last window state


      // Listview column width preferences
      private const int iWCom2VIEWCOL_DFT = -1;  //Default: column width -1 (same as autoresized width)
      /// <summary>
      /// LV keys hold the local list's column widths and RV keys the remote list's; the eight keys
      /// must stay distinct or two columns would share one width.
      /// </summary>
      private const String sWCom2LOCVIEWCOL_NAME = "LVNAME";  //Preference: Width of query view column NAME
      private const String sWCom2LOCVIEWCOL_SIZE = "LVSIZE";  //Preference: Width of query view column SIZE_BYTES
      private const String sWCom2LOCVIEWCOL_TYPE = "LVTYPE";  //Preference: Width of query view column ATTR
      private const String sWCom2LOCVIEWCOL_MODDT = "LVMODDT";  //Preference: Width of query view column MOD_DATETIME
      private const String sWCom2REMVIEWCOL_NAME = "RVNAME";  //Preference: Width of query view column NAME
      private const String sWCom2REMVIEWCOL_SIZE = "RVSIZE";  //Preference: Width of query view column SIZE_BYTES
      private const String sWCom2REMVIEWCOL_TYPE = "RVTYPE";  //Preference: Width of query view column ATTR
      private const String sWCom2REMVIEWCOL_MODDT = "RVMODDT";  //Preference: Width of query view column MOD_DATETIME




      //
      // WCom2Options public methods
      //

      public WCom2Options()
      {
      }


      //
      // WCom2Options public properties
      //

      public String LastConnection
      {
         get { return GetPropertyString(sWCom2LastConn, sWCom2LastConn_DFT); }
         set { SetPropertyString(sWCom2LastConn, value); }
      }

      public String Culture
      {
         get { return GetPropertyString(sWCom2CULTURE, sWCom2CULTURE_DFT); }
         set { SetPropertyString(sWCom2CULTURE, value); }
      }

      public String LastLocalFolderPath
      {
         get { return GetPropertyString(sWCom2LOCFOLDERPATH, sWCom2LOCFOLDERPATH_DFT); }
         set { SetPropertyString(sWCom2LOCFOLDERPATH, value); }
      }
      public String LastLocalTSDPath
      {
         get { return GetPropertyString(sWCom2LOCTSDPATH, sWCom2LOCTSDPATH_DFT); }
         set { SetPropertyString(sWCom2LOCTSDPATH, value); }
      }
      public String LastLocalCSVPath
      {
         get { return GetPropertyString(sWCom2LOCCSVPATH, sWCom2LOCCSVPATH_DFT); }
         set { SetPropertyString(sWCom2LOCCSVPATH, value); }
      }
      public String LastLocalPOPPath
      {
         get { return GetPropertyString(sWCom2LOCPOPPATH, sWCom2LOCPOPPATH_DFT); }
         set { SetPropertyString(sWCom2LOCPOPPATH, value); }
      }

      public String LastPOPChannelPlan
      {
         get { return GetPropertyString(sWCom2POPCHANNELPLAN, sWCom2POPCHANNELPLAN_DFT); }
         set { SetPropertyString(sWCom2POPCHANNELPLAN, value); }
      }
      public String LastPOPChannelPlanFile
      {
         get { return GetPropertyString(sWCom2POPCHANNELPLANFILE, sWCom2POPCHANNELPLANFILE_DFT); }
         set { SetPropertyString(sWCom2POPCHANNELPLANFILE, value); }
      }





      // Window geometry
      public long LastWinX
      {
         get { return GetPropertyLong(sWCom2WSIZEX, lWCom2WSIZE_DFT); }
         set { SetPropertyLong(sWCom2WSIZEX, value); }
      }

      public long LastWinY
      {
         get { return GetPropertyLong(sWCom2WSIZEY, lWCom2WSIZE_DFT); }
         set { SetPropertyLong(sWCom2WSIZEY, value); }
      }

      public long LastWinW
      {
         get { return GetPropertyLong(sWCom2WSIZEW, lWCom2WSIZE_DFT); }
         set { SetPropertyLong(sWCom2WSIZEW, value); }
      }

      public long LastWinH
      {
         get { return GetPropertyLong(sWCom2WSIZEH, lWCom2WSIZE_DFT); }
         set { SetPropertyLong(sWCom2WSIZEH, value); }
      }


      public long LastSplit
      {
         get { return GetPropertyLong(sWCom2_SPLIT, lWCom2_SPLIT_DFT); }
         set { SetPropertyLong(sWCom2_SPLIT, value); }
      }

      // window state: normal, minimized or maximized
      public FormWindowState LastWindowState
      {
         get
         {
            FormWindowState eFormWindowState = FormWindowState.Normal;
            // Stored as the enum's name text, for example "Maximized", and read back as the
            // "Normal" text when no entry exists.
            String sTmpProp = GetPropertyString(sWCom2_WINSTATE, FormWindowState.Normal.ToString());

            object oTmpFormWindowState;
            // Falls back to Normal when the stored text is not a FormWindowState name and the
            // parse returns null.
            if ((oTmpFormWindowState = DalraNixParser.GetEnumValueFromString(typeof(FormWindowState), sTmpProp)) != null)
            {
               eFormWindowState = (FormWindowState)oTmpFormWindowState;
            }

            return (eFormWindowState);
         }
         set { SetPropertyString(sWCom2_WINSTATE, value.ToString()); }
      }

      // ListView column widths
      public int LastLVColName
      {
         get { return GetPropertyInt(sWCom2LOCVIEWCOL_NAME, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2LOCVIEWCOL_NAME, value); }
      }

      public int LastLVColSize
      {
         get { return GetPropertyInt(sWCom2LOCVIEWCOL_SIZE, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2LOCVIEWCOL_SIZE, value); }
      }

      public int LastLVColType
      {
         get { return GetPropertyInt(sWCom2LOCVIEWCOL_TYPE, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2LOCVIEWCOL_TYPE, value); }
      }

      public int LastLVColModDt
      {
         get { return GetPropertyInt(sWCom2LOCVIEWCOL_MODDT, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2LOCVIEWCOL_MODDT, value); }
      }

      // ListView column widths
      public int LastRVColName
      {
         get { return GetPropertyInt(sWCom2REMVIEWCOL_NAME, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2REMVIEWCOL_NAME, value); }
      }

      public int LastRVColSize
      {
         get { return GetPropertyInt(sWCom2REMVIEWCOL_SIZE, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2REMVIEWCOL_SIZE, value); }
      }

      public int LastRVColType
      {
         get { return GetPropertyInt(sWCom2REMVIEWCOL_TYPE, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2REMVIEWCOL_TYPE, value); }
      }

      public int LastRVColModDt
      {
         get { return GetPropertyInt(sWCom2REMVIEWCOL_MODDT, iWCom2VIEWCOL_DFT); }
         set { SetPropertyInt(sWCom2REMVIEWCOL_MODDT, value); }
      }




      public void LoadPreferences()
      {
         // The file name must be set before Load, which reads from FileName; it is a bare name, so
         // it is resolved against the process working directory.
         FileName = sWCom2Prefs;
         this.Load();

         String sTmpCultureName = GetPropertyString(sWCom2CULTURE, sWCom2CULTURE_DFT);
         // The name is already known to be non-null here, so the compare against the null default
         // adds nothing more. Only a saved name changes the UI culture; with no entry the thread
         // keeps the culture Windows gave it.
         if ((sTmpCultureName != null) && (sTmpCultureName != sWCom2CULTURE_DFT))
         {
            // This sets only the current thread's UI culture, so it must run on the UI thread
            // before any form is built for resources to load in the saved language. An unknown
            // culture name throws here and is not caught.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(sTmpCultureName);
         }
      }

      public void SavePreferences()
      {
         try
         {
            // Any failure to write the file is swallowed, so losing preferences never stops the
            // program from closing.
            this.Save();
         }
         catch (Exception e)
         {
            ;
         }
      }




   }  //WCom2Options class





} //WinCom2 namespace
