/*
 * Represents a bound remote folder: its listing is read through Loaded, FileCount and the indexer,
 * files are sent to it or deleted, and Parent leads one level up.
 */
using System;

namespace WinCom2BLL
{
    public interface IFolder : IFileDescriptor
    {
        bool DeleteFiles(string[] FileNamesToDelete, Object UserParam);
        bool SendFile(string DestFileName, string LocalFileName, Object UserParam);
        bool SendFile(string DestFileName, byte[] Content, Object UserParam);

        bool Loaded
        {
            get;
        }

        int FileCount
        {
            get;
        }

        IFileDescription this[int Files]
        {
            get;
        }

        IFolder Parent
        {
            get;
        }
    }
}
