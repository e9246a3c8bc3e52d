using System;
using System.Collections;
using System.Reflection;
using TaldeTro.AvDrarorenProtocol;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex
{
	public abstract class DrarorenMessageParser : BufferParser
	{
        // Properties
		protected DrarorenPacket	m_Packet;

        protected bool mbIsBeingDecoded = false;

		//
		// Constructors.
		//
		public DrarorenMessageParser(DrarorenPacket Packet) : base(Packet.DataSection)
		{
			m_Packet = Packet;
			bool	lbParserForWrongPacketType = false;

			// Only a packet that already carries data is treated as being decoded. An empty one is
			// being built.
			if ((Packet!= null) && (Packet.DataSection.Length > 0))
			{
                mbIsBeingDecoded = true;
			}
			// An eUnknown packet takes this parser's type, so a packet built for sending can start
			// without a type.
			if (m_Packet.Type == DrarorenPacket.PacketType.eUnknown)
			{
				// packet type wasn't specified while creating the packet.
				m_Packet.Type = GetMessageType();
			}
			else if (m_Packet.Type != GetMessageType())
			{
				lbParserForWrongPacketType = true;

				string	lsMessage = String.Format("Packet can't be decoded: {0} packet in {1} parser",
					m_Packet.Type.ToString(),
					this.GetMessageType().ToString());
				throw new Exception (lsMessage);;
			}

			// A zero data length is let through, so an empty packet can be built and filled before
			// sending. Only a non-empty packet shorter than the minimum is rejected.
			if (!lbParserForWrongPacketType && Packet.DataLength != 0 && Packet.DataLength < this.GetMinimumDataLen())
			{
				string	lsMessage = String.Format("Packet can't be decoded: {0} long when minimaly {1} expected",
					Packet.DataLength.ToString(),
					GetMinimumDataLen().ToString());
				throw new Exception (lsMessage);;
			}
		}

		//
		// Message type creation helpers.
		//
		public DrarorenPacket GetPacket()
		{
			return m_Packet;
		}

		// return the message type that needs to be supported
		// by the instanciated parser.
		public abstract DrarorenPacket.PacketType GetMessageType();

		//
		// Message Parser Abstraction : parser helpers.
		//
		public virtual void PrepareForSending(ushort Source, ushort Destination)
		{
			m_Packet.SourceId = Source;
			m_Packet.DestinationId = Destination;
			// Grows the data section so fixed fields can be written before the packet goes out.
			SetDataSectionMinimumSize(GetMinimumDataLen());
		}

		protected virtual Int32 GetMinimumDataLen()
		{
			return 0;
		}

		//
		// Buffer Encoder/Decoder base class Implementation.
		//
		protected override byte[] DataBuffer
		{
			get {return m_Packet.DataSection;}
			set {m_Packet.DataSection = value;}
		}

		//
		// Parser Properties
		//
        protected bool IsPacketDecoder
        {
            get { return mbIsBeingDecoded; }
        }

		public virtual bool ExpectResponse
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsVariableLen
		{
			get
			{
				return false;
			}
		}

		//
		// General purpose function supporting the dispacth/creation of the Draroren Message.
		//----------------------------------------------------------------------------


		//
		// used for determining the complexit level of a parser.
		// this gives a way to always select the same parser implementation...
		//
		// if the parser class isn't a child class of DrarorenMessageParser, or isn't
		// a children of it, but something very different one, this function will return -1.
		//
		public static int GetParserDerivationLevel(Type parserType)
		{
			int lnLevel = 0;
			Type loAvMsgParserBase = typeof(DrarorenMessageParser);	
			Type loSubType = parserType;

			// Counts base-type steps up to DrarorenMessageParser: itself gives 0, a direct child
			// such as AckParser gives 1, a grandchild gives 2. Reaching the top of the chain
			// without meeting it gives -1.
			while (loSubType != loAvMsgParserBase)
			{
				loSubType = loSubType.BaseType;
				if (loSubType != null)
					++ lnLevel;
				else
				{
					lnLevel = -1;	// not at all a AvMessageParser child.
					break;
				}
			}
			return lnLevel;
		}

		// return true if the parser can decode the packet
		public static bool IsCompatible(DrarorenPacket packet, DrarorenPacket.PacketType packetType, int minimumDataLen, bool fixedLength)
		{
			bool lbRet = false;

			// should have same message type & data len bigger or equal to minimumDataLen
			if ((packet != null) && (packet.Type == packetType) && (packet.DataLength >= minimumDataLen))
			{
				// to be a perfect fit, the dataLength should be equal to min expected value for fixed length.
				if (((fixedLength == true) && (packet.DataLength == minimumDataLen)) || (fixedLength == false))
				{
					// supports it : perfect fit.
					lbRet = true;
				}
			}

			return lbRet;
		}


		// returns a parser for the specified response ack...
		public static DrarorenMessageParser[] GetRightParserImplementation(DrarorenPacket packet)
		{
			DrarorenMessageParser[] loRetArray = null;
			ArrayList	loMatch = new ArrayList();
			Assembly	loAssembly = typeof(DrarorenMessageParser).Assembly;

			// get all types
			Type[]	types = loAssembly.GetTypes();

			// Keep track of the maximum compatibilty found.
			// higher value indicates that ever higher compability...
			int score = 0;

			foreach (Type type in types)
			{
				// check it only for children/declaration of DrarorenMessageParser
				if (type.Equals(typeof(DrarorenMessageParser)) || type.IsSubclassOf(typeof(DrarorenMessageParser)))
				{
					// find out if a better, less generic one fits.
					MethodInfo	methodInfo = type.GetMethod("IsCompatible", new Type[]{typeof(DrarorenPacket)});
					if (methodInfo != null)
					{
						// The static IsCompatible(DrarorenPacket) is found by name on each type and
						// must return an int score; a non-int return makes this cast throw.
						object	result = methodInfo.Invoke(type,new object[]{packet});
						int	lnResult = (int)result;
						// Ties keep every type with the top score, so callers may receive several
						// parsers. Types that report 0 are never kept.
						if (lnResult > score)
						{
							score = lnResult;
							loMatch.Clear();
							loMatch.Add(type);
						}
						else if (lnResult == score && lnResult > 0)
						{
							loMatch.Add(type);
						}
					}
				}
			}

			ArrayList	loMatch2 = new ArrayList();
			foreach (Type type in loMatch)
			{
				// now that we have one best fit, create one instance of that one...
				ConstructorInfo	loConstructInfo = type.GetConstructor(new Type[]{typeof(DrarorenPacket)});
				if (loConstructInfo != null)
				{
					//
					// execute, skip problem...
					//
					try
					{
						// A constructor that throws, for example on a type or length mismatch,
						// drops that candidate silently instead of failing the lookup.
						DrarorenMessageParser	loInstance2 = (DrarorenMessageParser)loConstructInfo.Invoke(new object[]{packet});
						loMatch2.Add(loInstance2);
					}
					catch (Exception)
					{
					}
				}
			}

			// convert the ArrayList to an array...
			if (loMatch2.Count >0)
			{
				loRetArray = new DrarorenMessageParser[loMatch2.Count];
				for (int i = 0; i < loMatch2.Count; ++ i)
				{
					loRetArray[i] = (DrarorenMessageParser) loMatch2[i];
				}
			}
			// Null, not an empty array, when no candidate could be constructed.
			return loRetArray;
		}

		//
		// for pretty print ...
		//
		public override string ToString()
		{
			return GetType().Name;
		}
    }

    public class AckParser : DrarorenMessageParser
    {
        public AckParser(DrarorenPacket Packet) : base(Packet)
        {
            // A fresh ack gets its single-byte data section so AckCode can be set.
            if (Packet.DataLength == 0)
                SetDataSectionMinimumSize(GetMinimumDataLen());
        }

        protected override Int32 GetMinimumDataLen()
        {
            return MinimumDataLength;
        }

        public override DrarorenPacket.PacketType GetMessageType()
        {
            return MessageType;
        }

        public byte AckCode
        {
            // Byte 0 is the only data byte, as guaranteed by the fixed length of 1.
            get { return GetByte(0); }
            set { SetByte(value, 0); }
        }

		// 
		// static members usefull for creation, determination of compatibility.
		// 
		public static Int32 IsCompatible(DrarorenPacket packet)
		{
			Int32	lnLevel = 0;
			if (IsCompatible(packet , MessageType, MinimumDataLength, IsFixedLength))
			{
				// Scores the ack parser by its depth, so a more derived matching parser would
				// outrank it.
				lnLevel = GetParserDerivationLevel(typeof(AckParser));
			}
			return lnLevel;
		}


		//
		// Reflection from derived parser must work for knowing the message type...
		//
		public static DrarorenPacket.PacketType MessageType
		{
			get { return DrarorenPacket.PacketType.eAck;}
		}

		public static bool IsFixedLength
		{
			get { return true; }
		}

		public static Int32 MinimumDataLength
		{
			get { return 1; }
		}
    }
}
