/*
 * Holds the TCP/IP address, port, local and remote identifiers and retry settings needed to reach
 * a device over Ethernet. The device constructor copies them from the device's channel and throws
 * ApplicationException for any channel that is not Ethernet. The parameterless constructor leaves
 * every field at its default for the caller to fill.
 */
using System;
using ObroTo.Xml;

namespace DeviceInfo.AT2000
{	
	public class AT2000ConnectionSettings
	{

		public AT2000ConnectionSettings()
		{}

        public AT2000ConnectionSettings(AvDevice device)
        {
            if(device.Channel.IsEthernet)
            {
                IPAddress = device.Channel.TCPIP.Address;
                Port      = device.Channel.TCPIP.Port;
                LocalId   = device.Channel.LocalID;
                RemoteId  = device.Channel.RemoteID;
                RetryCount = device.Channel.RetryCount;
                RetryDelay = device.Channel.RetryDelay;
            }
            else
            {
                throw new System.ApplicationException("Unable to create a connection settings for non ethernet devices");
            }
        }

        #region Members
        
        public string   IPAddress;
        public UInt16   Port;
        public byte     LocalId;
        public byte     RemoteId;
        public byte     RetryCount;
        public byte     RetryDelay;
        #endregion
    }
}
