/*
 * Declares the operations on a single remote file, each taking a UserParam that comes back with
 * the completion event.
 */
namespace WinCom2BLL
{
    public interface IFile : IFileDescriptor
    {
        bool Retrieve(string LocalFileName, object UserParam);
        bool RetrieveToBuffer(object UserParam);
        bool Replace(string LocalFileName, object UserParam);
        bool Replace(byte[] Content, object UserParam);
        bool Delete(object UserParam);
        bool Rename(string NewName, object UserParam);
    }
}
