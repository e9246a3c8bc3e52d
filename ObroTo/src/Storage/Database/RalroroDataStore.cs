/*
 * Stores files under a root directory and hands out per-thread OLE DB connections to a Jet
 * database in that root. The constructor builds an AsyncRequestProcessorPool with this object as
 * its user, and the pool calls CreateNewProcessor for each processor. Each resulting
 * RalroroDatabaseConnection is kept in a locked list until OnRemoveProcessor drops it. Each
 * connection is opened by the creator, which is this object unless the two-argument constructor
 * supplies another. GetConnection matches the calling thread against those processors. The file
 * methods join the root and relative parts by plain concatenation, reject paths that IsUnderRoot
 * refuses, and report failure as a false return, except DeleteFile when asked to throw.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

using ObroTo.Storage;
using ObroTo.Asynchronous;

namespace ObroTo.Storage.Database
{
public class RalroroDataStore : MarshalByRefObject, IAsyncRequestProcessorPoolUser, IRalroroDatabaseConnectionCreator, IDisposable
{
    public enum GetFileError
    {
        NotExists,
    }
    // //////////////////////////////////////////////////
    private const string DefaultRootDirectory = "C:\\BrasaTor\\";
    public const string RalroroDataStoreIdentifier = "RalroroDataStore";
    public const string FolderIdentifier = "Folder";
    public const string DatabaseIdentifier = "Database";
    public const string DefaultDatabaseFileName = "Section.db";
    public const string DefaultFileNameFormat = "";
    // //////////////////////////////////////////////////
    private AsyncRequestProcessorPool mDatabaseConnectionPool = null;
    /// <summary>
    /// Read only when a processor is built, so a creator set by the two-argument constructor
    /// applies to every connection the pool later creates.
    /// </summary>
    private IRalroroDatabaseConnectionCreator mDatabaseConnectionCreator = null;
    private string mRootDir = DefaultRootDirectory;
    private string mFileNameFormat = DefaultFileNameFormat;
    /// <summary>
    /// Holds one RalroroDatabaseConnection per live pool processor. Every add, remove and lookup
    /// locks the list itself, because these may come from different threads.
    /// </summary>
    private ArrayList mRalroroDatabaseConnectionsList = new ArrayList();

    private string mDatabaseFileName = DefaultDatabaseFileName;
    /// <summary>
    /// Set once by Close and never cleared, so the pool shutdown runs only on the first call.
    /// </summary>
    private bool mClosed;

    public RalroroDataStore(string rootDir)
    {
        // Appends a backslash unless the root is null, empty or already ends in either separator.
        // For example, C:\Data becomes C:\Data\, while an empty root stays empty and IsUnderRoot
        // later resolves it to the current directory.
        mRootDir = (string.IsNullOrEmpty(rootDir) || rootDir.EndsWith("\\") || rootDir.EndsWith("/")) ? rootDir : rootDir + "\\";
        mDatabaseConnectionCreator = this;

        // The pool receives this object as its user and calls back into CreateNewProcessor and
        // OnRemoveProcessor.
        mDatabaseConnectionPool = new AsyncRequestProcessorPool(this);
    }

    public RalroroDataStore(string rootDir, IRalroroDatabaseConnectionCreator connCreator):this(rootDir)
    {
        mDatabaseConnectionCreator = connCreator;
    }

    public bool Closed
    {
        get { return mClosed; }
    }

    public string RootDirectory
    {
        get { return mRootDir; }
        set
        {
            // Only a backslash is added here, whereas the constructor also accepts a trailing
            // slash. A null value throws on EndsWith.
            if (!value.EndsWith("\\"))
            {
                value = value + "\\";
            }
            if (RootDirectory != value)
            {
                mRootDir = value;
            }
        }
    }

    public string FileNameFormat
    {
        get { return mFileNameFormat; }
        set
        {
            if (FileNameFormat != value)
            {
                mFileNameFormat = value;
            }
        }
    }

    public string DatabaseFileName
    {
        get { return mDatabaseFileName; }
        set
        {
            if (value != DatabaseFileName)
            {
                mDatabaseFileName = value;
            }
        }
    }

    public virtual void Close()
    {
        // Repeated calls, including the one made by Dispose, do nothing after the first.
        if (!Closed)
        {
            mClosed = true;
            mDatabaseConnectionPool.Close();
        }
    }

    public void QueueAsyncronousRequest(STAsyncResult request)
    {
        // The request is served by one of the pool's processors, each of which owns its own
        // database connection.
        mDatabaseConnectionPool.QueueNewRequest(request);
    }

    // this function returns the database connection that has been created for tthe calling thread
    public IDbConnection GetConnection()
    {
        // Stays null when the caller is not a pool processor thread, or when that processor's
        // connection never opened.
        IDbConnection dbConnection = null;
        lock (mRalroroDatabaseConnectionsList)
        {
            foreach (RalroroDatabaseConnection ralroroDbConnection in mRalroroDatabaseConnectionsList)
            {
                if (ralroroDbConnection.ProcessorThread == Thread.CurrentThread)
                {
                    dbConnection = ralroroDbConnection.Connection;
                    break;
                }
            }
        }
        return dbConnection;
    }

    static string GetJET40ConnectionString(string strDatabasePath, string userName, string password)
    {
        string connectionString = null;

        // An empty user name falls back to Admin. Only string.Empty is compared, so a null name
        // leaves User ID empty in the string.
        string user = userName == string.Empty ? "Admin" : userName;

        // The database path is quoted inside the string. The password and user are inserted
        // between fixed Jet 4.0 engine options.
        connectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=0;Jet OLEDB:Database Password=;Data Source=\"" +
            strDatabasePath + "\";Password=" + password +
            ";Jet OLEDB:Engine Type=4;Jet OLEDB:Global Bulk Transactions=1;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:New Database Password=;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=" + user + ";Jet OLEDB:Encrypt Database=False";

        return connectionString;
    }

    private bool IsUnderRoot(string path)
    {
        try
        {
            // With no root, the current directory is used. GetFullPath also collapses .. segments,
            // so root followed by ..\other resolves outside the root and fails the prefix test
            // below.
            string root = Path.GetFullPath(string.IsNullOrEmpty(mRootDir) ? "." + Path.DirectorySeparatorChar : mRootDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root = root + Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // A prefix test against the root with its trailing separator, so sibling folders whose
            // names start with the root's name do not pass.
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            // Any path that makes GetFullPath throw is treated as outside the root.
            return false;
        }
    }

    public bool CreateFile(string relativeDir, string fileName, byte[] fileContent)
    {
        bool retVal = false;
        FileStream outputStream = null;
        try
        {
            // create destination directory if doesn't exists
            string destinationDirectory = mRootDir + relativeDir;
            // Both paths are checked because fileName is appended separately and could itself
            // climb out with .. segments. relativeDir must end in a separator: a\ with b.txt gives
            // root\a\b.txt, but a with b.txt gives root\ab.txt.
            if (!IsUnderRoot(destinationDirectory) || !IsUnderRoot(destinationDirectory + fileName))
            {
                throw new ArgumentException("Path is outside the root directory.");
            }
            if (!Directory.Exists(destinationDirectory))
            {
                // CreateDirectory also builds any missing parent folders.
                Directory.CreateDirectory(destinationDirectory);
            }

            // open file
            outputStream = File.Open(destinationDirectory + fileName, FileMode.Create, FileAccess.Write);
            if (outputStream != null)
            {
                // write file
                outputStream.Position = 0;
                // FileMode.Create truncates an existing file, so the new bytes replace it
                // entirely. A null fileContent throws here and is reported as a failure.
                outputStream.Write(fileContent, 0, fileContent.Length);

                // close file
                outputStream.Close();
                // Cleared after closing so the finally block does not close the stream again. If
                // Write throws, the finally block still closes it.
                outputStream = null;
                retVal = true;
            }
        }
        catch (Exception e)
        {
            // Every error, including the root-check ArgumentException, is logged and becomes a
            // false return.
            LanneTro.WriteLine(e.Message);
        }
        finally
        {
            if (outputStream != null)
            {
                outputStream.Close();
            }
        }
        LanneTro.WriteLine(retVal?string.Format("Suceeded in writing to file  {0} in {1}", fileName, relativeDir) : string.Format("Failed in writing {0} in {1} ", fileName, relativeDir));
        return retVal;
    }

    public bool CopyFile(string relativeSourceDir, string sourceFileName, string relativeDestinationDir, string destinationFileName)
    {
        bool retVal = false;
        string destinationPath = (mRootDir + relativeDestinationDir + destinationFileName);
        string sourcePath = (mRootDir + relativeSourceDir + sourceFileName);
        // Identical source and destination strings count as success without touching the disk,
        // even if the file does not exist. The comparison is ordinal, so paths differing only in
        // case go on to the checks.
        if((retVal = sourcePath == destinationPath) == false)
        {
            // check if source file exists
            if (retVal = IsUnderRoot(sourcePath) && IsUnderRoot(destinationPath) && IsUnderRoot(mRootDir + relativeDestinationDir) && File.Exists(sourcePath))
            {
                // Reached only when both paths and the destination directory lie under the root
                // and the source exists. retVal already holds true here, so only an exception
                // below turns it back to false.
                try
                {
                    // create destination directory if doesn't exists
                    string destinationDirectory = mRootDir + relativeDestinationDir;
                    if (!Directory.Exists(destinationDirectory))
                    {
                        Directory.CreateDirectory(destinationDirectory);
                    }

                    // An existing destination file is overwritten.
                    File.Copy(sourcePath, destinationPath, true);
                }
                catch (Exception e)
                {
                    LanneTro.WriteLine(e.Message);
                    retVal = false;
                }
            }
        }
        LanneTro.WriteLine(retVal?string.Format("Suceeded in copying {0} from {1} in {2}", sourceFileName,relativeSourceDir, relativeDestinationDir): string.Format("Failed in copying {0} from {1} in {2}", sourceFileName, relativeSourceDir, relativeDestinationDir));
        return retVal;
    }

    public bool DeleteFile(string relativeFilePath, bool generateException)
    {
        bool retVal = false;
        try
        {
            // Uses RootDirectory, which keeps a trailing separator whether set through that
            // property or the constructor.
            string filePath = RootDirectory + relativeFilePath;
            if (!IsUnderRoot(filePath))
            {
                throw new ArgumentException("Path is outside the root directory.");
            }
            // File.Delete does not fail for a missing file in an existing folder, so that case
            // still returns true.
            File.Delete(filePath);
            retVal = true;
        }
        catch (Exception e)
        {
            // With generateException false, every failure, the root check included, is reported
            // only as false.
            if (generateException)
            {
                throw e;
            }
        }
        return retVal;
    }

    public override object InitializeLifetimeService()
    {
        // The default lifetime for a new client-activated object is defined as InitialLeaseTime.
        // InitialLeaseTime initializes to five minutes.

        object lease = base.InitializeLifetimeService();
        if (lease != null)
        {
            ((ILease)lease).InitialLeaseTime = TimeSpan.Zero;
        }

        // Returning null tells remoting to keep this object alive indefinitely rather than
        // expiring it by lease.
        return null;
    }

    #region IAsyncRequestProcessorPoolUser Members

    /// <summary>
    /// The pool calls this for each new processor. The connection's constructor has already started
    /// it before the Add below, so GetConnection can find it only after that Add.
    /// </summary>
    public AsyncRequestProcessor CreateNewProcessor(ArrayList requestList)
    {
        // create a new RalroroDatabaseConnection
        RalroroDatabaseConnection conn = new RalroroDatabaseConnection(requestList, mDatabaseConnectionCreator);

        // add this new connection to our list of database connections
        lock (mRalroroDatabaseConnectionsList)
        {
            mRalroroDatabaseConnectionsList.Add(conn);
        }

        return conn;
    }

    /// <summary>
    /// Removes by reference, and ArrayList.Remove ignores a processor that is not in the list.
    /// </summary>
    public void OnRemoveProcessor(AsyncRequestProcessor oldProcessor)
    {
        // remove the ralroro database connection from our list
        lock (mRalroroDatabaseConnectionsList)
        {
            mRalroroDatabaseConnectionsList.Remove(oldProcessor);
        }
    }

    #endregion

    #region IRalroroDatabaseConnectionCreator Members

    /// <summary>
    /// Called once per new processor unless another creator was supplied. The path is RootDirectory
    /// followed by DatabaseFileName, so C:\Data\ and Section.db give C:\Data\Section.db. A missing
    /// file throws ApplicationException. A failed Open rethrows after closing and disposing the
    /// connection, so no unopened connection is ever returned.
    /// </summary>
    IDbConnection IRalroroDatabaseConnectionCreator.CreateDatabaseConnection()
    {
        LanneTro.WriteLine("Creating a new database connection", "info");

        IDbConnection databaseConnection = null;
        Exception exp = null;
        string analyticalDatabasePath = DatabaseFileName;
        analyticalDatabasePath = analyticalDatabasePath.Insert(0, RootDirectory);

        if ((analyticalDatabasePath.Length > 0) && File.Exists(analyticalDatabasePath))
        {
            string connectionString = GetJET40ConnectionString(analyticalDatabasePath, String.Empty, String.Empty);
            databaseConnection = new OleDbConnection(connectionString);

            try
            {
                databaseConnection.Open();
            }
            catch (Exception e)
            {
                exp = e;
                LanneTro.WriteLine(e.Message, "error");
                databaseConnection.Close();
                databaseConnection.Dispose();
                databaseConnection = null;
            }
        }
        else
        {
            LanneTro.WriteLine(string.Format("Database filename[{0}]-[{1}] empty or database doesn't exist ", analyticalDatabasePath, DatabaseFileName), "error");
            exp = new ApplicationException("Database file not found");
        }

        if (exp != null)
        {
            throw exp;
        }

        return databaseConnection;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Dispose simply closes, so Dispose and Close can be mixed and called repeatedly.
    /// </summary>
    public virtual void Dispose()
    {
        Close();
    }

    #endregion
}
}
