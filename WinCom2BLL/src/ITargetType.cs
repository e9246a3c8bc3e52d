/*
 * Describes one storage target the device advertises: its type key, display name, description,
 * file set, and whether it is a folder or private.
 */
using System;

namespace WinCom2BLL
{
    public interface ITargetType
    {
        bool IsFolder
        {
            get;
        }

        Boolean Private
        {
            get;
        }


        String Type
        {
            get;
        }

        String DisplayName
        {
            get;
        }

        String Description
        {
            get;
        }

        string FileSet
        {
            get;
        }
    }
}
