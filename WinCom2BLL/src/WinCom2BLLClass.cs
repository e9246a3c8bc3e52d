/*
 * Extends AvCLL with target-type and folder operations for the remote device, and maps IFile and
 * IFolder objects onto the path-based calls of the base class. Each request starts through
 * CreateAsyncState and a BeginGet or BeginSend on m_AT2500RemoteEnd, then finishes in two steps:
 * EndCurrentOperation collects the raw result, and DispatchEvent parses it into the TargetTypes or
 * Folder stored as the state's OperationInformation before reporting OnCompleted or OnError to
 * m_Event. GetTargetTypes also keeps its result in m_LastTargetTypes, where the TCP/IP
 * configuration methods look up the NETCONFIG target. Operations not handled here are left to the
 * base class.
 */
using System;
using ATRemoteEndObjectModel;
using AvCommunicationLogicLayer;

namespace WinCom2BLL
{
    public class WinCom2BLLClass : AvCommunicationLogicLayer.AvCLL
    {
        /// <summary>
        /// Set as soon as a target-type request starts, before its XML has arrived; the NETCONFIG
        /// lookups iterate the array that the load fills, so that load must have completed first.
        /// </summary>
        internal TargetTypes m_LastTargetTypes = null;
                
        /// <summary>
        /// Stores the sink that DispatchEvent reports completions and errors to.
        /// </summary>
        public WinCom2BLLClass(ICLLEvent Event)
        {
            m_Event = Event;
        }



        /// <summary>
        /// Prevents construction without an event sink.
        /// </summary>
        private WinCom2BLLClass() { }


        
        #region Operation End Handlers
        /// <summary>
        /// Bind and GetTargetTypes each ended a single BeginGet on FileManagement, so EndGet
        /// returns the raw downloaded file; every other operation is ended by the base class.
        /// </summary>
        protected override object EndCurrentOperation(IAvAsyncRequest ar)
        {
            AvCLLAsyncState state = (AvCLLAsyncState)ar.AsyncState;

            Object Result = null;
            switch (state.CurrentOperation)
            {
                case (AvCLLAsyncState.Operations.Bind):
                    Result = m_AT2500RemoteEnd.FileManagement.EndGet(ar);
                    state.m_nCurrentSubOperationNumber++;
                    break;

                case (AvCLLAsyncState.Operations.GetTargetTypes):
                    Result = m_AT2500RemoteEnd.FileManagement.EndGet(ar);
                    state.m_nCurrentSubOperationNumber++;
                    break;

                default:
                    Result = base.EndCurrentOperation(ar);
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Converts the downloaded bytes to text and loads them into the object that started the
        /// request, so the same Folder or TargetTypes the caller already holds becomes filled; a
        /// parse failure is reported through OnError instead of OnCompleted.
        /// </summary>
        protected override void DispatchEvent(AvCLLAsyncState state, object Result)
        {
            switch(state.CurrentOperation)
            {
                case(AvCLLAsyncState.Operations.Bind):
                    {
                        Folder folder = (Folder)state.OperationInformation;
                        Byte[] data = (byte[])Result;

                        if (folder.LoadDirectoryFromXML(ByteArrayToString(data)))
                            m_Event.OnCompleted(folder, state.UserParam);
                        else
                            m_Event.OnError(new Exception("Unable to parse directory information from XML"), state.UserParam);
                    } break;

                case (AvCLLAsyncState.Operations.GetTargetTypes):
                    {
                        TargetTypes targetTypes = (TargetTypes)state.OperationInformation;
                        Byte[] data = (byte[])Result;

                        if (targetTypes.LoadFromXML(ByteArrayToString(data)))
                            m_Event.OnCompleted(targetTypes, state.UserParam);
                        else
                            m_Event.OnError(new Exception("Unable to parse file types information from XML"), state.UserParam);
                    } break;
                
                default:
                    base.DispatchEvent(state, Result);
                    break;
            }
        }
        #endregion


        // Main supported operations

        #region Configuration
        /// <summary>
        /// This function triggers the configuration fetch of the networking configuration.
        /// </summary>
        /// <param name="LocalFileName">The path of the file on your computer where the returned configuration is saved.</param>
        /// <param name="UserParam">A user-defined parameter that is returned to you with the event notification about 
        /// this operation's result. This parameter is often useful when linking asynchronous operations.</param>
        /// <returns>If the function returns false, the operation was not completed. This happens if the device cannot provide
        /// access to networking configuration, or there is already another operation on progress.</returns>
        public bool RetrieveTCPIPConfig(string LocalFileName, object UserParam)
        {
            // Returns false instead of throwing when no target types were requested or the device
            // has no NETCONFIG target, unlike SendTCPIPConfig.
            ITargetType type = null;
            if (m_LastTargetTypes != null)
            {
                type = m_LastTargetTypes["NETCONFIG"];
                if (type != null)
                    return RetrieveFile(((TargetType)type).m_strPath, LocalFileName, UserParam);
            }

            return false;
        }



        /// <summary>
        /// This function triggers the configuration modification of the device.
        /// </summary>
        /// <param name="LocalFileName">The path of the file on your computer that contains the new configuration.</param>
        /// <param name="UserParam">A user-defined parameter that is returned to you with the event notification about 
        /// this operation's result. This parameter is often useful when linking asynchronous operations.</param>
        /// <returns>If the function returns false, the operation was not started. This happens if there is already
        /// another operation on progress.</returns>
        public bool SendTCPIPConfig(String LocalFileName, Object UserParam)
        {
            ITargetType type = null;
            if (m_LastTargetTypes != null)
            {
                type = m_LastTargetTypes["NETCONFIG"];
                if (type != null)
                {
                    try
                    {
                        // The parser is built from the local file before anything is sent and
                        // becomes the ConfigureRemoteIP state's operation information; any
                        // exception it raises propagates and no transfer starts.
                        MelneVel.Av2500XMLFiles.AT2500RemoteIPConfigXMLParser config = new MelneVel.Av2500XMLFiles.AT2500RemoteIPConfigXMLParser(LocalFileName, true);
                        if (CreateAsyncState(AvCLLAsyncState.Operations.ConfigureRemoteIP, config, UserParam))
                        {
                            this.OnStatusChanged("About to send the new TCP/IP config");
                            m_AsyncState.ar = m_AT2500RemoteEnd.FileManagement.BeginSend(((TargetType)type).m_strPath, LocalFileName, m_AsyncState);
                            // A null async result means the send never started; clearing
                            // m_AsyncState undoes the CreateAsyncState call above, and
                            // GetTargetTypes, GetAllTargetTypes and BindToFolder follow the same
                            // pattern.
                            if (m_AsyncState != null && m_AsyncState.ar == null)
                            {
                                m_AsyncState = null;
                                return false;
                            }
                            return true;
                        }
                        return false;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                    throw new Exception("This device doesn't support the remote network configuration");
            }
            else
                throw new Exception("Target types are not currently available");
               
        }
        #endregion


        #region Common Operations
        public bool DeleteFile(IFile FileDescriptor, object UserParam)
        {
            // The interface is cast to the internal FileDescriptor to reach FullPath, so only
            // descriptors created by this library can be passed here or to the retrieve and send
            // methods below.
            return base.DeleteFile(((FileDescriptor)FileDescriptor).FullPath, UserParam);
        }

        public bool DeleteFiles(IFile[] FileDescriptors, object UserParam)
        {
            // Keeps the order of the descriptors; an empty array is passed on as an empty path
            // list.
            String[] fileset = new String[FileDescriptors.GetLength(0)];
            for (int i = 0; i < FileDescriptors.GetLength(0); i++)
                fileset[i] = ((FileDescriptor)FileDescriptors[i]).FullPath;

            // Returns what base.DeleteFiles reports; completion is known only from the
            // event.
            return base.DeleteFiles(fileset, UserParam);
        }

        public bool RenameFile(IFile FileDescriptor, string NewFileName, object UserParam)
        {
            return base.RenameFile(((FileDescriptor)FileDescriptor).FullPath, NewFileName, UserParam);
        }

        /// <summary>
        /// Rebuilds a descriptor from a string made by GetVirtualPath without contacting the
        /// device: the "#1#" prefix gives a Folder, "#0#" a File, and any other string null. A
        /// rebuilt Folder has no listing and no parent until it is bound.
        /// </summary>
        public IFileDescriptor Bind(string VirtualPath)
        {
            if (FileDescription.IsAVirtualPath(VirtualPath))
            {
                if (FileDescription.IsVirtualPathAFolder(VirtualPath))
                {
                    Folder result = new Folder();
                    result.m_bll = this;
                    result.LoadFromVirtualPath(VirtualPath);
                    return result;
                }
                else
                {
                    File result = new File();
                    result.m_bll = this;
                    result.LoadFromVirtualPath(VirtualPath);
                    return result;
                }
            }
            return null;
        }

        #endregion


        #region File Retrievement
        /// <summary>
        /// Like DeleteFile, these resolve the descriptor to its FullPath and leave the transfer to
        /// the base class.
        /// </summary>
        public bool RetrieveFile(IFile Descriptor, string Localfilename, Object UserParam)
        {
            return base.RetrieveFile(((FileDescriptor)Descriptor).FullPath, Localfilename, UserParam);            
        }


        public bool RetrieveFileToBuffer(IFile Descriptor, object UserParam)
        {
            return base.RetrieveFileToBuffer(((FileDescriptor)Descriptor).FullPath, UserParam);
        }
        #endregion


        #region File Upload
        public bool SendFile(IFile Descriptor, string Localfilename, object UserParam)
        {
            return base.SendFile(((FileDescriptor)Descriptor).FullPath, Localfilename, UserParam);
        }

        public bool SendFile(IFile Descriptor, byte[] buffer, object UserParam)
        {
            return base.SendFile(((FileDescriptor)Descriptor).FullPath, buffer, UserParam);
        }
        #endregion
       
        #region Target Definition
        public ITargetTypes GetTargetTypes(object UserParam)
        {
            TargetTypes Result = new TargetTypes();
            Result.m_bll = this;

            if (CreateAsyncState(AvCLLAsyncState.Operations.GetTargetTypes, Result, UserParam))
            {
                // The TargetTypes is returned before its XML arrives and is filled when
                // DispatchEvent handles the GetTargetTypes result; m_LastTargetTypes is replaced
                // only once the request has actually started.
                m_AsyncState.ar = m_AT2500RemoteEnd.FileManagement.BeginGet("file.type.xml", m_AsyncState);
                if (m_AsyncState != null && m_AsyncState.ar == null)
                {
                    m_AsyncState = null;
                    return null;
                }
                m_LastTargetTypes = Result;
                return Result;
            }

            return null;
        }

        public ITargetTypes GetAllTargetTypes(object UserParam)
        {
            TargetTypes Result = new TargetTypes();
            Result.m_bll = this;

            if (CreateAsyncState(AvCLLAsyncState.Operations.GetTargetTypes, Result, UserParam))
            {
                // Same flow as GetTargetTypes but requests a different file from the device; its
                // result also replaces m_LastTargetTypes.
                m_AsyncState.ar = m_AT2500RemoteEnd.FileManagement.BeginGet("fPiPlPe.tPyPpPe.xml", m_AsyncState);
                if (m_AsyncState != null && m_AsyncState.ar == null)
                {
                    m_AsyncState = null;
                    return null;
                }
                m_LastTargetTypes = Result;
                return Result;
            }

            return null;
        }
        #endregion

        #region Folder Retrievement
        /// <summary>
        /// The IFolder must be a Folder from this library; the download targets its enumerator
        /// file, and DispatchEvent loads the listing into this same object.
        /// </summary>
        public bool BindToFolder(IFolder FileDescriptor, object UserParam)
        {
            Folder SpecificDescriptor = (Folder)FileDescriptor;
            
            if (CreateAsyncState(AvCLLAsyncState.Operations.Bind, SpecificDescriptor, UserParam))
            {
                m_AsyncState.ar = m_AT2500RemoteEnd.FileManagement.BeginGet(SpecificDescriptor.GetEnumeratorFullPath(), m_AsyncState);
                if (m_AsyncState != null && m_AsyncState.ar == null)
                {
                    m_AsyncState = null;
                    return false;
                }
            }
            else
                return false;

            return true;
        }
        #endregion

     
        /// <summary>
        /// Folders are filled by starting an asynchronous listing; a file needs no download, so
        /// OnCompleted fires synchronously, before this method returns to FileDescription.Bind.
        /// </summary>
        public bool FillFileDescriptor(IFileDescriptor Descriptor, object UserParam)
        {
            if (Descriptor.IsFolder)
            {
                return BindToFolder((Folder)Descriptor, UserParam);
            }

            m_Event.OnCompleted(Descriptor, UserParam);
            return true;
        }


    }
}
