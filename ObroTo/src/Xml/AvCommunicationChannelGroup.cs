using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace ObroTo.Xml
{
    //
    // This class provides management for the communication channels of a device rack object.
    //
    public class AvCommunicationChannelGroup : IEnumerable
    {
        //
        // The inner enumerator class.
        //
        public class MyEnumerator : IEnumerator
        {
            private int nIndex;
            private AvCommunicationChannelGroup collection;

            public MyEnumerator(AvCommunicationChannelGroup coll)
            {
                collection = coll;
                nIndex = -1;
            }

            public void Reset()
            {
                this.nIndex = -1;
            }

            public bool MoveNext()
            {
                this.nIndex++;
                // Count is read on every step, so removing items during enumeration changes what
                // gets visited.
                return (this.nIndex < this.collection.Count);
            }

            public AvCommunicationChannel Current
            {
                get { return this.collection[this.nIndex]; }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }

        System.Xml.XmlNode mChannelRoot = null;
        System.Xml.XmlDocument mDoc = null;
        ArrayList mList = new ArrayList();
        /// <summary>
        /// Creates a channel group attached to the given document and root node.
        /// </summary>
        /// <param name="doc">A reference for the document the group will be attached.</param>
        /// <param name="root">A valid node, usually an Configurations one.</param>
        public AvCommunicationChannelGroup(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
        {
            mDoc = doc;
            mChannelRoot = root;
        }

        /// <summary>
        /// Provide an indexed rack element.
        /// </summary>
        public AvCommunicationChannel this[AvCommunicationChannel.ChannelTypes eType]
        {
            get
            {
                AvCommunicationChannel oResult = null;

                // Looking up a type that is missing creates it, so this indexer can change the XML
                // document and can return null.
                foreach (AvCommunicationChannel channel in this)
                {
                    if (channel.ChannelType == eType)
                    {
                        oResult = channel;
                        break;
                    }
                }

                if (oResult == null)
                {
                    oResult = CreateNewChannel(eType);
                }
                return oResult;
            }
        } // property

        /// <summary>
        /// Provide an indexed communication channel.
        /// </summary>
        public AvCommunicationChannel this[int iIndex]
        {
            get
            {
                AvCommunicationChannel oChannel = null;

                // A negative index passes this check, and ArrayList throws its own exception for
                // it.
                if (iIndex < Count)
                {
                    oChannel = (AvCommunicationChannel)mList[iIndex];
                }
                else
                {
                    throw new Exception("Out of array bounds");
                }
                return oChannel;
            }
        } // property

        #region IEnumerable Members

        /// <summary>
        /// Mandatory for declaring a foreach enumerable class.
        /// </summary>
        /// <returns></returns>
        private MyEnumerator GetEnumerator()
        {
            return new MyEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Removes a channel from the inner array and from the XML document.
        /// </summary>
        /// <param name="param"></param>
        public void Remove(AvCommunicationChannel param)
        {
            System.Xml.XmlNode oNode = param.AssociatedNode;

            // The node must be a direct child of the channel root, otherwise RemoveChild throws.
            mChannelRoot.RemoveChild(oNode);

            mList.Remove(param);
        }

        /// <summary>
        /// Creates a new channel; returns null if a channel of the same type already exists.
        /// </summary>
        /// <param name="type"></param>
        public AvCommunicationChannel CreateNewChannel(AvCommunicationChannel.ChannelTypes type)
        {
            AvCommunicationChannel oResult = null;
            System.Xml.XmlNode oNode = null;

            // Only TCPIP and serial types are handled by the switch. For any other type oNode stays null,
            // AppendChild throws, and nothing is added to the list.
            if ((mDoc != null) && (mChannelRoot != null) && (!IsChannelAlreadyExists(type)))
            {
                switch (type)
                {
                    case AvCommunicationChannel.ChannelTypes.TCPIP:
                        oNode = mDoc.CreateElement("CommunicationChannel");
                        oResult = new AvTCPIPChannel(oNode);
                        break;
                    case AvCommunicationChannel.ChannelTypes.COM1:
                    case AvCommunicationChannel.ChannelTypes.COM2:
                    case AvCommunicationChannel.ChannelTypes.COM3:
                    case AvCommunicationChannel.ChannelTypes.COM4:
                        oNode = mDoc.CreateElement("CommunicationChannel");
                        oResult = new MelleRix(oNode, type);
                        break;
                }

                mChannelRoot.AppendChild(oNode);
                mList.Add(oResult);
            }
            return oResult;
        }

        /// <summary>
        /// number of element in the array
        /// </summary>
        public int Count
        {
            get { return mList.Count; }
        } // property

        /// <summary>
        /// Is the specified channel type exist ?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsChannelAlreadyExists(AvCommunicationChannel.ChannelTypes type)
        {
            bool oResult = false;

            foreach (AvCommunicationChannel channel in this)
            {
                if (channel.ChannelType == type)
                {
                    oResult = true;
                    break;
                }
            }

            return oResult;
        }

        /// <summary>
        /// Reads its datas from XML tree and fill its inner array.
        /// </summary>
        /// <returns></returns>
        public int Load()
        {
            // The list is rebuilt from the XML, so channel objects held from before no longer
            // belong to it.
            mList.Clear();

            if (mChannelRoot != null)
            {
                IEnumerable oNodes = DalraNixUtil.SelectNodes(mChannelRoot, "CommunicationChannel");

                AvCommunicationChannel oChannel;
                AvTCPIPChannel oTcpipChannel;
                MelleRix oSerialChannel;

                foreach (System.Xml.XmlNode oNode in oNodes)
                {
                    // A base channel is read first only to find its type, and is then replaced by
                    // the specialised wrapper built on the same node.
                    oChannel = new AvCommunicationChannel(oNode);

                    switch (oChannel.ChannelType)
                    {
                        case AvCommunicationChannel.ChannelTypes.TCPIP:
                            oTcpipChannel = new AvTCPIPChannel(oNode);
                            mList.Add(oTcpipChannel);
                            break;
                        case AvCommunicationChannel.ChannelTypes.COM1:
                        case AvCommunicationChannel.ChannelTypes.COM2:
                        case AvCommunicationChannel.ChannelTypes.COM3:
                        case AvCommunicationChannel.ChannelTypes.COM4:
                            oSerialChannel = new MelleRix(oNode, oChannel.ChannelType);
                            mList.Add(oSerialChannel);
                            break;
                        default:
                            mList.Add(oChannel);
                            break;
                    }
                }
            }
            return mList.Count;
        } // method
    } // class
} // namespace
