/*
 * Lets an enumerable target type be opened as a folder.
 */
using System;

namespace WinCom2BLL
{
    public interface IFolderTargetType : ITargetType
    {
        IFolder Bind(Object UserParam);
    }
}
