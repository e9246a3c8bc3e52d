/*
 * Exposes the basic metadata of a bound file or folder and leads back to its description through
 * FileDescription.
 */
using System;

namespace WinCom2BLL
{
    public interface IFileDescriptor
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

        IFileDescription FileDescription
        {
            get;
        }
    }
}
