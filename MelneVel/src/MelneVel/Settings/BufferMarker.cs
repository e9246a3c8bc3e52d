/*
 * Lets a marker keep some of its values inside a shared byte buffer instead of in the base Marker
 * fields. Each of Amplitude, Position, Enabled and IsNoiseMarker has a position and a length
 * field: when the position is above zero, reads and writes go to the buffer at that offset with
 * that width, otherwise they fall through to the base class. The position and length fields are
 * public and start at zero, so they must be set after construction for any mapping to take effect.
 */
using System;
using ObroTo.BufferParser;
using MelneVel.SettingsInterfaces;

namespace MelneVel.Settings
{
	/// <summary>
	/// BufferMarker class
	/// </summary>
	public class BufferMarker : Marker
	{
		#region m_Buffer member
		/// <summary>
		/// Buffer handed in by the constructor; every mapped property reads and writes through it.
		/// </summary>
		private BufferParser mBuffer = null;
		#endregion

		#region AmplitudePosition member
		/// <summary>
		/// Byte offset of Amplitude in mBuffer. Zero means unmapped, so offset 0 can never be used
		/// for a mapped value.
		/// </summary>
		public short AmplitudePosition  = 0;
		#endregion

		#region PositionPosition member
		public short PositionPosition  = 0;
		#endregion

		#region EnabledPosition member
		public short EnabledPosition  = 0;
		#endregion

		#region IsNoiseMarkerPosition member
		public short IsNoiseMarkerPosition  = 0;
		#endregion

		#region AmplitudeLength member
		/// <summary>
		/// Width in bytes of the Amplitude value. GetValue and SetValue accept 1, 2 or 4 for
		/// integers, plus 8 for floating point.
		/// </summary>
		public byte AmplitudeLength  = 0;
		#endregion

		#region PositionLength member
		public byte PositionLength  = 0;
		#endregion

		#region EnabledLength member
		public byte EnabledLength  = 0;
		#endregion

		#region IsNoiseMarkerLength member
		public byte IsNoiseMarkerLength  = 0;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Type">Type marker</param>
		/// <param name="Buffer">Buffer from which the marker is built</param>
		public BufferMarker (eMarkerType Type, BufferParser Buffer) : base (Type)
		{ 
			mBuffer = Buffer;
		}


		/// <summary>
		/// A length of 2 reads a 16-bit flag. Any other length, including an unset 0, reads the
		/// single-byte form.
		/// </summary>
		private bool GetBool(short Position, byte Length)
		{
			if (Length == 2)
				return mBuffer.GetBool16(Position);
			else
				return mBuffer.GetBool(Position);
		}

		private void SetBool(short Position, byte Length, bool Value)
		{
			if (Length == 2)
				mBuffer.SetBool16(Value, Position);
			else
				mBuffer.SetBool(Value, Position);
		}

		/// <summary>
		/// Picks the buffer accessor from the width and the integer flag. For example, Length 4
		/// reads an Int32 when IntValue is true and a float otherwise. Widths 1 and 2 read the same
		/// way in both branches. Any width not listed throws.
		/// </summary>
		private double GetValue(short Position, byte Length, bool IntValue)
		{
			if (IntValue)
			{
				switch (Length)
				{
					case 1:
						return mBuffer.GetByte(Position);
					case 2:
						return mBuffer.GetShort(Position);
					case 4:
						return mBuffer.GetInt32(Position);
				}
				throw new Exception ("In BufferMarker : Invalid integer number length");
			}
			else
			{
				switch (Length)
				{
					case 1:
						return mBuffer.GetByte(Position);
					case 2:
						return mBuffer.GetShort(Position);
					case 4:
						return mBuffer.GetFloat(Position);
					case 8:
						return mBuffer.GetDouble(Position);
				}
				throw new Exception ("In BufferMarker : Invalid Floating point number length");
			}
		}

		/// <summary>
		/// Mirror of GetValue. The double is cast to the target width, so an integer field stores
		/// 3.7 as 3. An unsupported width throws before anything is written.
		/// </summary>
		private void SetValue(short Position, byte Length, bool IntValue, double Value)
		{
			if (IntValue)
			{
				switch (Length)
				{
					case 1:
						mBuffer.SetByte((byte) Value, Position);
						break;
					case 2:
						mBuffer.SetShort((short)Value, Position);
						break;
					case 4:
						mBuffer.SetInt32((int)Value, Position);
						break;
					default:
						throw new Exception("In BufferMarker : Invalid integer number length");
				}
			}
			else
			{
				switch (Length)
				{
					case 1:
						mBuffer.SetByte((byte) Value, Position);
						break;
					case 2:
						mBuffer.SetShort((short)Value, Position);
						break;
					case 4:
						mBuffer.SetFloat((float)Value, Position);
						break;
					case 8:
						mBuffer.SetDouble(Value, Position);
						break;
					default:
						throw new Exception ("In BufferMarker : Invalid Floating point number length");
				}
			}
		}

		/// <summary>
		/// Overridden Amplitude property
		/// </summary>
		public override double Amplitude
		{
			get
			{
				// The Int* flag inherited from Marker selects whether the mapped bytes are read as
				// integer or floating point.
				if (AmplitudePosition > 0)
					return GetValue (AmplitudePosition, AmplitudeLength, IntAmplitude);
				else
					return base.Amplitude;
			}
			set
			{
				if (AmplitudePosition > 0)
					SetValue (AmplitudePosition, AmplitudeLength, IntAmplitude, value);
				else
					base.Amplitude = value;
			}
		}

		/// <summary>
		/// Overridden Position property
		/// </summary>
		public override double Position
		{
			get
			{
				if (PositionPosition > 0)
					return GetValue (PositionPosition, PositionLength, IntPosition);
				else
					return base.Position;
			}
			set
			{
				if (PositionPosition > 0)
					SetValue (PositionPosition, PositionLength, IntPosition, value);
				else
					base.Position = value;
			}
		}

		/// <summary>
		/// Overridden IsNoiseMarker property
		/// </summary>
		public override bool IsNoiseMarker
		{
			get
			{
				if (IsNoiseMarkerPosition > 0)
					return GetBool (IsNoiseMarkerPosition, IsNoiseMarkerLength);
				else
					return base.IsNoiseMarker;
			}
			set
			{
				if (IsNoiseMarkerPosition > 0)
					SetBool (IsNoiseMarkerPosition, IsNoiseMarkerLength, value);
				else
					base.IsNoiseMarker = value;
			}
		}

		/// <summary>
		/// Overridden Enabled property
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (EnabledPosition > 0)
					return GetBool (EnabledPosition, EnabledLength);
				else
					return base.Enabled;
			}
			set
			{
				if (EnabledPosition > 0)
					SetBool (EnabledPosition, EnabledLength, value);
				else
					base.Enabled = value;
			}
		}
	}
}
