/*
 * Parses the variable-length eNewTraceMessage packet and serves its contents through
 * ITraceProvider. The top-level header is read from fixed offsets, and TraceView reads a view's
 * fields from the same parser at an offset added to each position. GetTrace returns the points of
 * the first view, limiting the count to what the packet's data length can hold.
 */
using System;

using DeviceInfo.AT2000;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NewTraceMessageParser.
	/// </summary>
	public class NewTraceMessageParser : DrarorenMessageParser, DeviceInfo.AT2000.ITraceProvider
	{
		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}

		/// <summary>
		/// Only a packet with no data is sized to 626 bytes; packets that were received keep their
		/// length.
		/// </summary>
		public NewTraceMessageParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (m_Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
			}
		}

		#region Virtual override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		#region attributes
		const int MinDataLen = 626;
		#endregion attributes

		#region Static public method assessor
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NewTraceMessageParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eNewTraceMessage;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return false;
			}
		}
		#endregion Static public method assessors

		//
		// Implementation of the ITraceProvider
		//

		public ushort HeaderSize
		{
			get
			{
				return GetUInt16 (0);
			}
		}

		public byte ViewCount
		{
			get
			{
				return GetByte (2);
			}
		}

		/// <summary>
		/// Four bytes read from offset 3, just after the one-byte view count.
		/// </summary>
		public UInt32 SettingsVersion
		{
			get
			{
				return GetUInt32 (3);
			}
		}

		/// <summary>
		/// The array is sized by ViewCount, but only entry 0 is built, starting at offset 11; any
		/// further entries stay null.
		/// </summary>
		public TraceView[] ChildViews
		{
			get
			{
				TraceView[] childViews = new TraceView[ViewCount];
				if (childViews.Length > 0)
				{
					childViews[0] = new TraceView (this, 11);
				}
				return childViews;
			}
		}

		//
		// Nested classes
		//

		/// <summary>
		/// Helper class to isolate the common acquisition view buffer nested parser handling.
		/// </summary>
		public class TraceView
		{
			private ObroTo.BufferParser.BufferParser mSourceBuffer = null;
			private int mSourceOffset = 0;

			/// <summary>
			/// Holds no bytes of its own; every field is read through the parser at mSourceOffset
			/// plus a fixed offset.
			/// </summary>
			public TraceView (BufferParser parser, int offset)
			{
				mSourceBuffer = parser;
				mSourceOffset = offset;
			}

			public ushort HeaderSize
			{
				get
				{
					return mSourceBuffer.GetUInt16 (mSourceOffset + 0);
				}
			}

			public byte ViewIndex
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 2);
				}
			}

			public bool LogAmplified
			{
				get
				{
					return mSourceBuffer.GetBool (mSourceOffset + 3);
				}
			}

			public byte Uncal
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 4);
				}
			}

			public bool Saturated
			{
				get
				{
					return mSourceBuffer.GetBool (mSourceOffset + 5);
				}
			}

			public byte Detector
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 6);
				}
			}

			public byte AverageType
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 7);
				}
			}

			public byte AverageLength
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 8);
				}
			}

			public byte PointSize
			{
				get
				{
					return mSourceBuffer.GetByte (mSourceOffset + 9);
				}
			}

			public ushort PointCount
			{
				get
				{
					return mSourceBuffer.GetUInt16 (mSourceOffset + 10);
				}
			}

			/// <summary>
			/// PointSize divided by 8 gives the stride between points, which start 16 bytes into
			/// the view. With PointCount 500, PointSize 16, the view at 11 and 626 data bytes, the
			/// stride is 2, start is 27 and the count is min(500, (626 - 27 - 2) / 2 + 1) = 299. A
			/// stride of 0 leaves the count unlimited, and if the parser is not a
			/// NewTraceMessageParser no limit applies.
			/// </summary>
			public short[] Points
			{
				get
				{
					int pointCount = PointCount;
					int pointSize = PointSize / 8;

					int available = int.MaxValue;
					NewTraceMessageParser owner = mSourceBuffer as NewTraceMessageParser;
					if (owner != null)
					{
						available = (int) owner.m_Packet.DataLength;
					}

					int start = mSourceOffset + 16;
					if (available < start + 2)
					{
						pointCount = 0;
					}
					else if (pointSize > 0)
					{
						pointCount = Math.Min (pointCount, ((available - start - 2) / pointSize) + 1);
					}

					short[] rawPoints = new short[pointCount];

					for (int index = 0; index < pointCount; index++)
					{
						rawPoints[index] = mSourceBuffer.GetShort (mSourceOffset + 16 + (pointSize * index));
					}

					return rawPoints;
				}
			}
		}

		/// <summary>
		/// Returns an empty array when there are no views or the first one is missing.
		/// </summary>
		public short[] GetTrace ()
		{
			TraceView[] views = ChildViews;
			if (views.Length == 0 || views[0] == null)
			{
				return new short[0];
			}
			return views[0].Points;
		}
	}
}
