/*
 * Describes a directory entry by name, date, size, folder and hidden flags, and lets it be bound
 * or encoded as a virtual path.
 */
using System;

namespace WinCom2BLL
{
    public interface IFileDescription
    {
        String Name
        {
            get;
        }

        DateTime Date
        {
            get;
        }

        Boolean IsFolder
        {
            get;
        }

        ulong Size
        {
            get;
        }

        Boolean Hidden
        {
            get;
        }

        IFileDescriptor Bind(Object UserParam);
        String GetVirtualPath();
    }
}
