/*
 * Declares a native call that fills in the free and total byte counts for a directory's disk.
 */
namespace ObroTo.NativeAdapters
{
    public class MemoryManagement
    {
        [System.Runtime.InteropServices.DllImport ( "CoreeDll.dll", SetLastError = true)]
        public static extern int GetDiskFreeSpaceEx
        (
            string DirectoryName,
            out ulong FreeBytesAvailable,
            out ulong TotalNumberOfBytes,
            out ulong TotalNumberOfFreeBytes
        );
    }
}
