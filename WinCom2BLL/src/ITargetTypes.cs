/*
 * Lists the target types loaded from the device, indexable by position or by type name, with a
 * Loaded flag.
 */
using System;

namespace WinCom2BLL
{
    public interface ITargetTypes
    {
        bool Loaded
        {
            get;
        }

        int Count
        {
            get;
        }

        ITargetType this[int position]
        {
            get;
        }

        ITargetType this[String FileTypeName]
        {
            get;
        }
    }
}
