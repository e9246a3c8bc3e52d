/*
 * Wraps one device XML node, reading and writing its settings through the base parser's attribute
 * and child-node helpers, and exposes the same data through several connection-info interfaces.
 * Enum-typed properties store the member name as text and parse it back, giving Unknown when the
 * text is absent or empty. The interface members take their values from the AvCommunicationChannel
 * built on the same node, choosing serial or TCP/IP data from Channel.IsSerial. Rename detection
 * compares Name with the name captured at construction, and MarkAsSaved resets that baseline.
 */
using System;
using Microsoft.Win32;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace ObroTo.Xml
{
    //
    // A single device rack object wrapper.
    //
    public class AvDevice : DalraNixParser,
                            IAtSerialConnectionInfo,
                            ISerialConnectionInfo,
                            IConnectionInfo,
                            IAtTcpIpConnectionInfo,
                            ITcpIpConnectionInfo,
                            IAtConnectionInfo
    {
        #region Enums

        //
        // Devices brands.
        //
        public enum DeviceBrands
        {
            /// <summary>
            /// Brands are stored as the member name, so renaming a member makes stored text for the
            /// old name no longer parse.
            /// </summary>
            GalvaRia,
            Electroline,
            Cheetah,
            Unknown
        };

        //
        // Devices models.
        //
        public enum DeviceModels
        {
            /// <summary>
            /// Models are stored in the DeviceModel child node as the member name, for example
            /// AT2500HM.
            /// </summary>
            AT2000R,
            AT2000HM,
            AT2500R,
            AT2500HM,
            AT1601,
            AT1602,
            TPS,
            RPS,
            AT4500,
            AV900,
            AT2500LX,
            AT2500,
            WinCom2000,
            Unknown
        };

        //
        // Possibles device types.
        //
        public enum DeviceTypes
        {
            /// <summary>
            /// Types are written to the Type attribute with ToString, so a stored value is the
            /// exact member name.
            /// </summary>
            ANALYSER,
            MUX,
            WINK,
            Unknown
        };

        //
        // Recognized XML nodes
        //
        enum Tags
        {
            /// <summary>
            /// Each member's ToString is used as the XML attribute or node name, so renaming a
            /// member changes which element is read and written.
            /// </summary>
            Name,
            Type,
            Comment,
            LatestState,
            DeviceGUID,
            ParentGUID,
            Brand,
            DeviceModel,
            Password,
            Identifier
        }

        #endregion

        public const string TagDevice = "Device";

        AvCommunicationChannel mChannel = null;
        /// <summary>
        /// Baseline name for rename detection, reset by MarkAsSaved.
        /// </summary>
        string mstrNameAtLoad = "";

        public AvDevice(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
            : base(node)
        {
            // The name is captured before any edits, so renames can be detected until MarkAsSaved.
            mstrNameAtLoad = Name;

            // The channel wraps the device node itself and not a child element, so its settings
            // share that node.
            mChannel = new AvCommunicationChannel(node);
        }

        /// <summary>
        /// Compare with Name to tell whether the device was renamed since it was loaded or last
        /// saved.
        /// </summary>
        public string NameAtLoadingTime
        {
            get { return mstrNameAtLoad; }
        }

        public AvCommunicationChannel Channel
        {
            get { return mChannel; }
        }

        public string Name
        {
            get
            {
                string strValue = "";
                // The getter passes false and turns a null result into an empty name.
                XmlAttribute oAttr = GetAttribute(Tags.Name.ToString(), false);
                if (oAttr != null)
                {
                    strValue = oAttr.Value;
                }
                return strValue;
            }
            set
            {
                // The setter passes true and skips the write if the attribute is still null.
                XmlAttribute oAttr = GetAttribute(Tags.Name.ToString(), true);
                if (oAttr != null)
                {
                    oAttr.Value = value;
                }
            }
        } // property

        public string Comment
        {
            get
            {
                string strValue = "";
                // A missing Comment child node reads as an empty string.
                XmlNode oAttr = GetNode(Tags.Comment.ToString(), false);
                if (oAttr != null)
                {
                    strValue = oAttr.InnerText;
                }
                return strValue;
            }
            set
            {
                SetNodeText(GetNode(Tags.Comment.ToString(), true), value);
            }
        } // property

        public DeviceTypes Type
        {
            get
            {
                object oValue;
                DeviceTypes eType = DeviceTypes.Unknown;
                XmlAttribute oAttr = GetAttribute(Tags.Type.ToString(), false);
                // Name and Type are attributes, while Comment, Model, Brand, Password and
                // Identifier are child nodes.
                if ((oAttr != null) && (oAttr.Value != ""))
                {
                    // EnumUtil.Parse throws on an unknown name and never returns null, so a bad
                    // Type value throws rather than giving Unknown.
                    oValue = EnumUtil.Parse(typeof(DeviceTypes), oAttr.Value);
                    if (oValue != null)
                    {
                        eType = (DeviceTypes)oValue;
                    }
                }
                return eType;
            }
            set
            {
                // Setting Unknown writes "Unknown", which reads back as Unknown.
                SetAttributeText(GetAttribute(Tags.Type.ToString(), true), value.ToString());
            }
        } // property

        public DeviceModels Model
        {
            get
            {
                object oValue;
                DeviceModels eModel = DeviceModels.Unknown;
                // The node name is DeviceModel, not Model, so files must use that element name.
                XmlNode oAttr = GetNode(Tags.DeviceModel.ToString(), false);
                if ((oAttr != null) && (oAttr.InnerText != ""))
                {
                    oValue = EnumUtil.Parse(typeof(DeviceModels), oAttr.InnerText);
                    if (oValue != null)
                    {
                        eModel = (DeviceModels)oValue;
                    }
                }
                return eModel;
            }
            set
            {
                SetNodeText(GetNode(Tags.DeviceModel.ToString(), true), value.ToString());
            }
        } // property

        public DeviceBrands Brand
        {
            get
            {
                object oValue;
                DeviceBrands eBrand = DeviceBrands.Unknown;
                // Missing or empty Brand text gives Unknown. Example: "Cheetah" parses to
                // DeviceBrands.Cheetah.
                XmlNode oAttr = GetNode(Tags.Brand.ToString(), false);
                if ((oAttr != null) && (oAttr.InnerText != ""))
                {
                    oValue = EnumUtil.Parse(typeof(DeviceBrands), oAttr.InnerText);
                    if (oValue != null)
                    {
                        eBrand = (DeviceBrands)oValue;
                    }
                }
                return eBrand;
            }
            set
            {
                SetNodeText(GetNode(Tags.Brand.ToString(), true), value.ToString());
            }
        } // property

        public string Password
        {
            get
            {
                String strValue = "";
                // The Password node's text is returned unchanged, and a missing node gives an
                // empty string.
                XmlNode oAttr = GetNode(Tags.Password.ToString(), false);
                if (oAttr != null)
                {
                    strValue = oAttr.InnerText;
                }
                return strValue;
            }
            set
            {
                SetNodeText(GetNode(Tags.Password.ToString(), true), value);
            }
        } // property

        /// <summary>
        /// Stored as decimal text. Example: 42 is written as "42" and read back as 42. Text above
        /// uint.MaxValue overflows and throws.
        /// </summary>
        public uint Identifier
        {
            get
            {
                uint iValue = uint.MaxValue;
                XmlNode oAttr = GetNode(Tags.Identifier.ToString(), false);
                if (oAttr != null)
                {
                    // A missing node gives uint.MaxValue, the same value as
                    // DbUtils.UndefinedIndexValue. Non-numeric text throws.
                    iValue = Convert.ToUInt32(oAttr.InnerText, 10);
                }
                return iValue;
            }
            set
            {
                SetNodeText(GetNode(Tags.Identifier.ToString(), true), value.ToString());
            }
        } // property

        public void MarkAsSaved()
        {
            // Modified is cleared here, together with the baseline name used for rename detection.
            Modified = false;
            mstrNameAtLoad = Name;
        }

        #region Private methods

        /// <summary>
        /// Matches names exactly and case-sensitively, and gives Unknown instead of throwing.
        /// Example: "MUX" gives MUX, while "mux" gives Unknown.
        /// </summary>
        DeviceTypes GetDeviceTypeFromString(string strType)
        {
            DeviceTypes eResult = DeviceTypes.Unknown;

            Type EnumDevice = typeof(DeviceTypes);
            string[] values = Enum.GetNames(EnumDevice);
            foreach (string str in values)
            {
                if (str == strType)
                {
                    eResult = (DeviceTypes)Enum.Parse(EnumDevice, str);
                    break;
                }
            }
            return eResult;
        }

        #endregion

        #region IConnectionInfo Members

        /// <summary>
        /// Returns the same Name attribute as the public property.
        /// </summary>
        string IConnectionInfo.Name
        {
            get
            {
                return Name;
            }
        }

        ConnectionTypes IConnectionInfo.Type
        {
            get
            {
                ConnectionTypes eType = ConnectionTypes.Unknown;
                // Anything that is not serial is reported as TCP/IP, so Unknown is never returned.
                if (Channel.IsSerial)
                {
                    eType = ConnectionTypes.Serial;
                }
                else
                {
                    eType = ConnectionTypes.TcpIp;
                }
                return eType;
            }
        }

        /// <summary>
        /// A new Hashtable is built on every read, so edits to it do not reach the XML. Type is
        /// added as the boxed DeviceTypes value, not as a string.
        /// </summary>
        Hashtable IConnectionInfo.Settings
        {
            get
            {
                Hashtable hTable = new Hashtable();

                hTable.Add("Name", Name);
                hTable.Add("Comment", Comment);
                hTable.Add("Type", Type);

                // Only the AT2000 and AT2500 models add the local and remote identifiers to the
                // settings.
                switch (Model)
                {
                    case DeviceModels.AT2000R:
                    case DeviceModels.AT2000HM:
                    case DeviceModels.AT2500R:
                    case DeviceModels.AT2500HM:
                        hTable.Add("AT2.LocalID", Channel.LocalID);
                        hTable.Add("AT2.DeviceID", Channel.RemoteID);
                        break;
                }

                // Only one transport's keys are present, so a consumer must check which set exists
                // before reading values.
                if ( Channel.IsSerial )
                {
                    hTable.Add("Serial.PortName", Channel.Serial.ComPort);
                    hTable.Add("Serial.PortNumber", Channel.Serial.ComPortNumber);
                    hTable.Add("Serial.BaudRate", Channel.Serial.BaudRate);
                }
                else
                {
                    hTable.Add("TCPIP.Host", Channel.TCPIP.Address);
                    hTable.Add("TCPIP.Port", Channel.TCPIP.Port);
                }
                return hTable;
            }
        }
        #endregion

        #region IAtConnectionInfo Members

        /// <summary>
        /// Returns the same channel value that Settings reports as AT2.LocalID.
        /// </summary>
        byte IAtConnectionInfo.LocalIdentifier
        {
            get { return Channel.LocalID; }
        }

        /// <summary>
        /// Returns the same channel value that Settings reports as AT2.DeviceID.
        /// </summary>
        byte IAtConnectionInfo.DistantIdentifier
        {
            get { return Channel.RemoteID; }
        }

        /// <summary>
        /// Passed straight through from the channel without conversion.
        /// </summary>
        byte IAtConnectionInfo.RetryCount
        {
            get { return Channel.RetryCount; }
        }

        uint IAtConnectionInfo.RetryDelay
        {
            // The channel stores this delay in seconds, and it is exposed in milliseconds.
            // Example: 3 becomes 3000.
            get { return (uint)(Channel.RetryDelay * 1000); }
        }

        #endregion

        #region ITcpIpConnectionInfo Members

        /// <summary>
        /// A serial device gives an empty host name rather than reading the channel's TCP/IP
        /// settings.
        /// </summary>
        string ITcpIpConnectionInfo.HostName
        {
            get
            {
                string strValue = "";
                if (!Channel.IsSerial)
                {
                    strValue = Channel.TCPIP.Address;
                }
                return strValue;
            }
        }

        /// <summary>
        /// A serial device gives port 0, which is not a usable TCP port.
        /// </summary>
        ushort ITcpIpConnectionInfo.Port
        {
            get
            {
                ushort oValue = 0;
                if (!Channel.IsSerial)
                {
                    oValue = Channel.TCPIP.Port;
                }
                return oValue;
            }
        }

        #endregion

        #region ISerialConnectionInfo Members

        /// <summary>
        /// A TCP/IP device gives an empty port name.
        /// </summary>
        string ISerialConnectionInfo.ComPort
        {
            get
            {
                string oValue = "";
                if (Channel.IsSerial)
                {
                    oValue = Channel.Serial.ComPort;
                }
                return oValue;
            }
        }

        /// <summary>
        /// A TCP/IP device gives a baud rate of 0.
        /// </summary>
        uint ISerialConnectionInfo.BaudRate
        {
            get
            {
                uint oValue = 0;
                if (Channel.IsSerial)
                {
                    oValue = Channel.Serial.BaudRate;
                }
                return oValue;
            }
        }

        #endregion
    } // class
} // namespace
