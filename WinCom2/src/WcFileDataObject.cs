using System;
using System.Windows.Forms;
using WinCom2BLL;

namespace WinCom2
{
	/// <summary>
	/// Utility class to manage data In/Out through clipboards or drag/drop operations.
	/// </summary>
	public class WcFileDataObject : DataObject
	{
		#region Enum Definition
		public enum FILE_FORMAT_TYPE
		{
			Unknown = 0,					//Format not known or format is not files.
			Physical = 1,					//Format is windows files paths.
			Remote = 2						//Format is winCom2 file descriptors.
		}
		#endregion

		#region private Class that is Serializable to implement the fileDescriptors list
		[Serializable()] private class RemoteFilesList
		{
			#region Private Members
			private string[] mFileVirtualPathList;
			#endregion

			#region Public Properties
			public string[] FileVirtualPathList
			{
				get {return mFileVirtualPathList;}
			}
			#endregion

			#region Public Constructors
			public RemoteFilesList(IFileDescriptor[] fileDescList) {
				mFileVirtualPathList = new string[fileDescList.Length];
				for (int i = 0; i < fileDescList.Length; i++) {
					mFileVirtualPathList[i] = fileDescList[i].FileDescription.GetVirtualPath();
				}
			}
			#endregion
		}
		#endregion

		#region Read/Write Members for setting/getting the sourcePath from a DataObject 
		private static string mSourcePathFormatName = null;
		private static string sourcePathFormatName = "WinCom2SourcePath";
		private static string SourcePathFormatName
		{
			get
			{
				if (mSourcePathFormatName == null) {
					DataFormats.Format format = DataFormats.GetFormat(sourcePathFormatName);
					mSourcePathFormatName = format.Name;
				}
				return mSourcePathFormatName;
			}
		}

		[Serializable()]
		private class WinCom2SourcePath
		{
			private string mSourcePath = null;
			public string SourcePath
			{
				get {return mSourcePath;}
			}
			public WinCom2SourcePath(string sourcePath) {
				mSourcePath = sourcePath;
			}
		}
		#endregion

		#region Private Members
		private bool mPhysicalFile;
		#endregion

		#region Public Members
		private string mSourcePath = null;
		public string SourcePath
		{
			get {return mSourcePath;}
		}
		#endregion

		#region Public Constructors
		public WcFileDataObject(bool physicalFiles) {
			mPhysicalFile = physicalFiles;
		}
		#endregion

		#region Methods to Put data to read from a DataObject in Paths or Descriptors format.
		/// <summary>
		/// Adds physical files list to the dataObject with "FileDrop" and "WinCom2SourcePath" formats.
		/// </summary>
		public void AddFilePaths(string[] filePaths, string sourcePath) {
			mSourcePath = sourcePath;
			if (mPhysicalFile) {
				SetData(DataFormats.FileDrop, filePaths);
				SetData(SourcePathFormatName, new WinCom2SourcePath(sourcePath));
			}
		}

		/// <summary>
		/// Adds winCom2 files list to the dataObject with the "Serializable" format.
		/// </summary>
		public void AddFileDescs(IFileDescriptor[] fileDescs, IFolder remoteSource) {
			mSourcePath = remoteSource != null ? remoteSource.FileDescription.GetVirtualPath() : null;
			if (!mPhysicalFile) {
				mRemoteList = new RemoteFilesList(fileDescs);
				SetData(DataFormats.Serializable, mRemoteList);
				// No null source path entry: nothing reads one for remote files, and under Mono it
				// keeps the whole object off the clipboard.
			}
		}
		#endregion
		
		#region Methods to check and get data contained in a DataObject as Paths or Descriptors format.
		private RemoteFilesList mRemoteList = null;

		/// <summary>
		/// Returns the source path of a dataObject if any.
		/// </summary>
		public static string GetSourcePath(IDataObject clipboardOb) {
			string sourcePath = null;
			if (clipboardOb.GetDataPresent(SourcePathFormatName)) {
				object x = clipboardOb.GetData(SourcePathFormatName);
				if (x != null) {
					sourcePath = ((WinCom2SourcePath)x).SourcePath;
				}
			}
			return sourcePath;
		}

		/// <summary>
		/// Tests the clipboard format and returns a condition enum. 
		/// </summary>
		public static FILE_FORMAT_TYPE TestClipboardFormat(IDataObject clipboardOb) {
			FILE_FORMAT_TYPE fileType;

			if (clipboardOb.GetDataPresent(DataFormats.FileDrop)) {
				fileType = FILE_FORMAT_TYPE.Physical;
			}
			else if (clipboardOb.GetDataPresent(DataFormats.Serializable)) {
				fileType = FILE_FORMAT_TYPE.Remote;
			}
			else {
				fileType = FILE_FORMAT_TYPE.Unknown;
			}
			return fileType;
		}

		/// <summary>
		/// Same as before but for default clipboard (which Mono gives as null while it is empty).
		/// </summary>
		public static FILE_FORMAT_TYPE TestClipboardFormat() {
			return TestClipboardFormat(Clipboard.GetDataObject() ?? new DataObject());
		}

		/// <summary>
		/// Creates a new instance created from the CurrentClipboard or from the passed one.
		/// </summary>
		public static WcFileDataObject CreateFromClipboard(IDataObject clipboardOb) {
	
			WcFileDataObject dataOb = null;

			if (clipboardOb == null) {
				clipboardOb = Clipboard.GetDataObject();
			}
				
			if (clipboardOb.GetDataPresent(DataFormats.FileDrop)) {
				dataOb = new WcFileDataObject(true);		//Physical Files Case
				dataOb.AddFilePaths((string[])clipboardOb.GetData(DataFormats.FileDrop), null);
			}
			else if (clipboardOb.GetDataPresent(DataFormats.Serializable)) {
				dataOb = new WcFileDataObject(false);		//Remote Files Case
				dataOb.mRemoteList = (RemoteFilesList)clipboardOb.GetData(DataFormats.Serializable);
				dataOb.SetData(DataFormats.Serializable, dataOb.mRemoteList);
				dataOb.SetData(SourcePathFormatName, null);
			}
			return dataOb;
		}

		/// <summary>
		/// Reads the current Clipboard and creates a new dataObject.
		/// </summary>
		public static WcFileDataObject CreateFromClipboard() {
			return CreateFromClipboard(null);
		}

		/// <summary>
		/// Reads from a passed Clipboard the arrays of the files path and returns true if 
		/// no error occurred and the stored arrays are physical windows files.
		/// </summary>
		public bool GetFilePaths(out string[] filePaths) {
			bool itWorks = false;
			if (mPhysicalFile && this.GetDataPresent(DataFormats.FileDrop)) {
				filePaths = (string[])this.GetData(DataFormats.FileDrop);
				itWorks = true;
			}
			else {
				filePaths = null;
			}
			return itWorks;
		}
		
		/// <summary>
		/// Reads from a passed Clipboard the arrays of the files descriptors and returns true if 
		/// no error occurred and the stored descriptors are winCom2 files.
		/// </summary>
		public bool GetFileDescriptions(WinCom2BLLClass rlBLL, out IFileDescriptor[] fileDescs) {
			bool itWorks = false;
			if (!mPhysicalFile) {
				fileDescs = new IFileDescriptor[mRemoteList.FileVirtualPathList.Length];
				for (int i = 0; i < mRemoteList.FileVirtualPathList.Length; i++) {
					fileDescs[i] = rlBLL.Bind(mRemoteList.FileVirtualPathList[i]);
				}
				itWorks = true;
			}
			else {
				fileDescs = null;
			}
			return itWorks;
		}
		#endregion
	}
}
