/*
 * Extends a target type with operations for a target that is a single file: its name and
 * description, downloading it to disk or a buffer, and replacing it.
 */
using System;

namespace WinCom2BLL
{
    public interface IFileTargetType : ITargetType
    {
        String FileName
        {
            get;
        }


        IFileDescription FileDescription
        {
            get;
        }


        bool Retrieve(string LocalFileName, Object UserParam);
        bool RetrieveToBuffer(Object UserParam);
        bool Replace(string LocalFileName, Object UserParam);
        bool Replace(byte[] Content, object UserParam);
        
    }
}
