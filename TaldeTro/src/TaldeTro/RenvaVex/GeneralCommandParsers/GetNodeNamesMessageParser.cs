/*
 * Reply parser for node names. It inherits the request fields and adds a 16-bit count at offset 7,
 * followed by node records from offset 9. NodeNames walks those records in the layout chosen by
 * NewTransferMethod, stops when the data runs out, and returns only the items it read completely.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetNodeNamesMessageParser.
	/// </summary>
	public class GetNodeNamesMessageParser : GetNodeNamesCommandParser
	{
		/// <summary>
		/// The count occupies offsets 7 and 8, and the records start at 9.
		/// </summary>
		private const int MinDataLen = 9;
		public GetNodeNamesMessageParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return GetNodeNamesMessageParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetNodeNamesCommandParser.SubMessageType;
		}
		#endregion

		#region Properties
		public ushort ReturnedNodeNameCount
		{
			get
			{
				return GetUInt16(7);
			}
			set
			{
				SetUInt16(value, 7);
			}
		}

		public NodeNameItem[] NodeNames
		{
			get
			{
				// Stays null, not an empty array, when the count is 0.
				NodeNameItem[] Return = null;
				ushort nCount = ReturnedNodeNameCount;
				
				if (nCount > 0)
				{
					byte[] byData = m_Packet.DataSection;
					int nDataLen = (byData == null) ? 0 : byData.Length;
					int nItemsRead = 0;
					Return = new NodeNameItem[nCount];
					int ix = MinDataLen;
					for (ushort i = 0; i < nCount; i++)
					{
						// Needs at least the 2-byte node number; with fewer bytes left the walk
						// stops.
						if (ix + 2 > nDataLen)
						{
							break;
						}
						if ( NewTransferMethod == false )
						{
							// Fixed layout: a 2-byte number plus a 12-byte name, 14 bytes per
							// record. A record that would pass the end is dropped.
							if (ix + 14 > nDataLen)
							{
								break;
							}
							Return[i].NodeNumber = GetUInt16(ix);
							Return[i].NodeName = GetString(ix + 2, 12);
							ix += 14;
						}
							// Original ended string with null character 
							// but that used alot of space for a few characters 
						else
						{	Return[i].NodeNumber = GetUInt16(ix);
							// Variable layout: the name is read from at most 255 bytes or whatever
							// remains. The step skips the number, the name and one terminator, so
							// a name "AB" at offset 9 moves the cursor to 14.
							Return[i].NodeName = GetString(ix+2, Math.Min(255, nDataLen - (ix + 2)));
							ix +=  2 + Return[i].NodeName.Length + 1;
						}
						nItemsRead++;
					}
					// When the data ends early, the array shrinks to the items read, so no default
					// entries remain.
					if (nItemsRead < nCount)
					{
						Array.Resize(ref Return, nItemsRead);
					}
				}
				
				return Return;
			}
		}
		#endregion

		#region static methods
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, GetNodeNamesCommandParser.SubMessageType, GetNodeNamesMessageParser.MinDataLen, GetNodeNamesMessageParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetNodeNamesMessageParser));
			}

			return iDerivationLevel;
		}
		#endregion

		#region Helper Functions

		public static bool IsFixedLength
		{
			get
			{
				return false;
			}
		}
		#endregion
	}

	#region  Helper structures
	public struct NodeNameItem
	{
		public ushort NodeNumber;
		public string NodeName;

		public override string ToString()
		{
			return "Number = " + NodeNumber.ToString() + " - Name = " + NodeName;
		}
	}
	#endregion
}
