/*
 * Describe a file to transfer: its name, its directory, and an accessor object for its content.
 */
namespace ObroTo.FileTransfer
{
    public interface IFileTransferInformation
    {
        string FileName { get; }

        object ContentAccessor { get; }

        string Directory { get; }
    }

    public interface IDirectContentAccessor
    {
        byte[] FileContent { get; }
    }
}
