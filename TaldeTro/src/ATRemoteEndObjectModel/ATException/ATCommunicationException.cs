/*
 * Exception types for remote-end communication failures. Connection, request and file-transfer
 * errors all derive from ATCommunicationException, which derives from ApplicationException, so one
 * catch of that type covers every case.
 */
using System;

namespace ATRemoteEndObjectModel.ATException
{
	/// <summary>
	/// Summary description for ATCommunicationException.
	/// </summary>
	public class ATCommunicationException : System.ApplicationException 
	{       
		public ATCommunicationException(string strMessage):base(strMessage)
		{
        }
	}

    public class ATConnectionException : ATCommunicationException 
    {
        public ATConnectionException(string strMessage) : base(strMessage)
		{
        }
    }

    public class ATRequestException : ATCommunicationException 
    {
        public ATRequestException(string strMessage) : base(strMessage)
		{
        }
    }

    public class ATFileTransferException : ATCommunicationException 
    {
        public ATFileTransferException(string strMessage) : base(strMessage)
		{
        }
    }

	/// <summary>
	/// Carries a fixed message and derives from ATConnectionException, so a handler that catches
	/// connection errors also receives this one unless it catches this type first.
	/// </summary>
	public class AvDuplicateCompletionWhileDisconnectingException:ATConnectionException
	{
		public AvDuplicateCompletionWhileDisconnectingException():base("Duplicate Completion While Disconnecting : ignore")
		{
			
		}
	}
}
