/*
 * Holds one display marker: its type, orientation, identifier, position, amplitude, enable state,
 * and the peak-search or tracking options of vertical markers. The typed constructor fills
 * orientation, identifier and type string from an eMarkerType. FromXmlNode instead reads a Marker
 * element: it either reuses a marker from a given array with the same type and ID or builds one
 * through CreateMarker, then fills it. WriteToXml writes the same element back. The IntPosition
 * and IntAmplitude flags, set while loading, make later writes keep integer formatting. Position,
 * Amplitude, Enabled and IsNoiseMarker are virtual so a subclass can change where they are stored.
 */
using ObroTo;
using ObroTo.Xml;
using MelneVel.SettingsInterfaces;

using System;
using System.Xml;


namespace MelneVel.Settings
{
	/// <summary>
	/// Marker class
	/// </summary>
	public class Marker : IVerticalMarker, IMarker
	{
		#region MarkerTag
		public const string MarkerTag  = "Marker";
		#endregion
		#region TrackingsModesStrings 
		/// <summary>
		/// Lookup table for the tracking Mode element. It is searched by text when loading and
		/// indexed by V2TrackingMode when writing, so its order must match V2TrackingModeType.
		/// </summary>
		static private string[] TrackingsModesStrings  = 
			{
				"MODE_FREE",
				"MODE_DELTA",
				"MODE_TRACK"
			};
		#endregion
		#region DetectionsModeStrings 
		/// <summary>
		/// Lookup table for DetectionMode, in the same order as PeakSearchDetectionModes: Positive
		/// is 0, Negative is 1.
		/// </summary>
		static private string[] DetectionModes =
		{
			"DETECT_MODE_POSITIVE",
			"DETECT_MODE_NEGATIVE",
		};
		#endregion
		#region enum V2TrackingModeType
		public enum V2TrackingModeType 
		{
			mode_free = 0,
			mode_deltra,
			mode_track
		}
		#endregion
		#region eTraceNumber enum
		public enum eTraceNumber
		{
			None = 0,
			Trace1 = 1,
			Trace2 = 2,
			Trace3 = 3,
			Trace4 = 4,
		}
		#endregion
		#region PeakSearchDetectionModes enum
		public enum PeakSearchDetectionModes
		{
			Positive = 0,
			Negative = 1,
		}
		#endregion
    #region V2TrackingMode property V2TrackingMode
		public V2TrackingModeType V2TrackingMode;
		#endregion
    #region V2TrackingDelta property V2TrackingDelta
		public int V2TrackingDelta;
	  #endregion
		#region IntPosition property IntPosition
		/// <summary>
		/// True when the loaded Position text was a plain integer. WriteToXml then writes the
		/// position truncated to int.
		/// </summary>
		public bool IntPosition;
		#endregion
		#region IntAmplitude property IntAmplitude
		public bool IntAmplitude;
		#endregion
		#region m_MarkerType member and MarkerType property
		private eMarkerType mMarkerType = eMarkerType.H1;
		#endregion

    #region AssociatedTraceNumber member
    public eTraceNumber AssociatedTraceNumber = eTraceNumber.Trace1;
		#endregion

		#region m_bIsNoiseMarker member and IsNoiseMarker logic
		private bool	mIsNoiseMarker = false;
		#endregion

		#region IsPeakSearch member
		public bool IsPeakSearch = false;
		#endregion

		#region PeakSearchDetectionMode member
		public PeakSearchDetectionModes PeakSearchDetectionMode = PeakSearchDetectionModes.Positive;
		#endregion
		
		#region PeakSearchNumber member
		public short PeakSearchNumber = 0;
		#endregion
		#region m_dPosition member and Position logic
		private double mdPosition = 0;
		#endregion

		#region m_bEnabled member and Enabled logic
		private bool mbEnabled = false;
		#endregion

		#region m_dAmplitude member and Amplitude logic
		private double mdAmplitude = 0;
		#endregion

		#region m_Orientation member and Orientation logic
	  private MarkerOrientation mOrientation = MarkerOrientation.Unknown;
		#endregion

		#region m_strIdentifier member and Type logic
	  private string mstrIdentifier = "";
		#endregion

		#region strMarkerType member and Identifier logic
	  private string mstrType = "";
		#endregion

		#region mReadOnly m_bReadOnly member and Orientation logic
		private bool mReadOnly = false;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public Marker()
		{
		}

		/// <summary>
		/// Constructor with marker type.
		/// </summary>
		/// <param name="MarkerType">Type of marker.</param>
		public Marker (eMarkerType MarkerType)
		{ 
			mMarkerType = MarkerType;	
			// A marker type not listed here leaves orientation Unknown and both identifier and
			// type string empty.
			switch (mMarkerType)
			{
			case eMarkerType.H1:
				mOrientation = MarkerOrientation.Horizontal;
				mstrIdentifier = "1";
				mstrType = "horizontal_pos";
				break;
			case eMarkerType.H2:
				mOrientation = MarkerOrientation.Horizontal;
				mstrIdentifier = "2";
				mstrType = "horizontal_pos";
				break;
			case eMarkerType.V1:
				mOrientation = MarkerOrientation.Vertical;
				mstrIdentifier = "1";
				mstrType = "vertical_pos";
				break;
			case eMarkerType.V2:
				mOrientation = MarkerOrientation.Vertical;
				mstrIdentifier = "2";
				mstrType = "vertical_pos";
				break;
			case eMarkerType.Tilt:
				mOrientation = MarkerOrientation.LeftRight45;
				mstrIdentifier = "1";
				mstrType = "tilt";
				break;
			case eMarkerType.FM:
				mOrientation = MarkerOrientation.Horizontal;
				mstrIdentifier = "1";
				mstrType = "fm_horizontal";
				break;
			case eMarkerType.CoherentDistortion:
				mOrientation = MarkerOrientation.Vertical;
				mstrIdentifier = "1";
				mstrType = "coherent_distortion";
				break;
			}
		}

		/// <summary>
		/// Orientation property.
		/// </summary>
		public MarkerOrientation Orientation 
		{
			get
			{
				return mOrientation;
			}
			set
			{
				mOrientation = value;
			}
		}

		/// <summary>
		/// Position property.
		/// </summary>
		public virtual double Position
		{
    
			get
			{
				return mdPosition;
			}
			set
			{
				mdPosition = value;
			}
		}

		/// <summary>
		/// Enabled property.
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				return mbEnabled;
			}
			set
			{
				mbEnabled = value;
			}
		}

		/// <summary>
		/// Amplitude property.
		/// </summary>
		public virtual double Amplitude
		{
			get
			{
				return mdAmplitude;
			}
			set
			{
				mdAmplitude = value;
			}
		}

		/// <summary>
		/// Identifier property.
		/// </summary>
		public string Identifier 
		{
			get
			{
				return mstrIdentifier;
			}
			set
			{
				mstrIdentifier = value;
			}
		}

		/// <summary>
		/// IsNoiseMarker property.
		/// </summary>
		public virtual bool IsNoiseMarker
		{
			get
			{
				return mIsNoiseMarker;
			}
			set
			{
				mIsNoiseMarker = value;
			}
		}

		/// <summary>
		/// Creates a Marker from a xml node. This function is called by FromXmlNode.
		/// </summary>
		/// <param name="Type">Type of the marker in the node</param>
		/// <param name="Id">Identifier of the marker in the node</param>
		/// <returns></returns>
		private static Marker CreateMarker (string Type, string Id)
		{
        // Builds a fresh marker for a type string that FindMarker did not match. The fm_horizontal
        // branch uses the parameterless constructor, so its orientation stays Unknown. Any
        // unrecognised type, including an empty one, becomes a horizontal marker.
        Marker marker = null;

        switch (Type)
        {
            case "fm_horizontal":
                marker = new Marker();
                marker.IntPosition = true;
                marker.mbEnabled = true;
                marker.mMarkerType = eMarkerType.FM;
                break;
            case "tilt":
                TiltMarker tiltMarker = new TiltMarker();
                marker = tiltMarker;
                marker.mMarkerType = eMarkerType.Tilt;
                break;
            case "vertical_pos":
                marker = new Marker();
                marker.mOrientation = MarkerOrientation.Vertical;
                // Only the exact text "1" gives V1. Every other ID, even an empty one, gives V2.
                // The horizontal branch below follows the same rule with H1 and H2.
                if (Id == "1")
                {
                    marker.mMarkerType = eMarkerType.V1;
                }
                else
                {
                    marker.mMarkerType = eMarkerType.V2;
                }
                break;
            case "coherent_distortion":
                marker = new Marker();
                marker.mOrientation = MarkerOrientation.Vertical;
                marker.mMarkerType = eMarkerType.CoherentDistortion;
                break;
            default:
                marker = new Marker();
                marker.mOrientation = MarkerOrientation.Horizontal;
                if (Id == "1")
                {
                    marker.mMarkerType = eMarkerType.H1;
                }
                else
                {
                    marker.mMarkerType = eMarkerType.H2;
                }
                break;
        }

        // The raw type and ID are stored as read, so FindMarker can match this marker again and
        // WriteToXml echoes the same attributes.
        marker.mstrIdentifier = Id;
        marker.mstrType = Type;

        return marker;
    }


		/// <summary>
		/// Find marker if already exists.
		/// </summary>
		/// <param name="ExistingMarkers">Existing markers in AnalogParameters.</param>
		/// <param name="Type">Type of the marker in the node</param>
		/// <param name="Id">Identifier of the marker in the node</param>
		/// <returns></returns>
		static public Marker FindMarker(Marker[] ExistingMarkers, string Type, string Id)
		{
			if (ExistingMarkers != null)
			{
				// Returns the first marker whose type string and identifier are both equal to the
				// given ones, using ordinal, case-sensitive comparison. A null array or no match
				// gives null.
				foreach (Marker marker in ExistingMarkers) 
				{
					if ((marker.mstrType == Type) && (marker.mstrIdentifier == Id)) 
					{
						return marker;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Build a marker from an XML node.
		/// </summary>
		/// <param name="node">Node from which to create the marker.</param>
		/// <param name="ExistingMarkers">Existing markers in AnalogParameters.</param>
		/// <returns>The loaded marker.</returns>
		static public Marker FromXmlNode(XmlNode node, Marker[] ExistingMarkers)
		{
			// Any exception, including one from a null node, is caught and logged. In that case
			// the result is null, or the marker as far as it had been filled before the failure.
			Marker marker = null;
			try
			{
				if (node.Name == Marker.MarkerTag)
				{
					string type = DalraNixUtil.GetNodeAttributeString(node, "Type", "");
					string id = DalraNixUtil.GetNodeAttributeString(node, "ID", "");
					// Reusing an existing marker means its fields are updated in place rather than
					// replaced by a new object.
					marker = FindMarker(ExistingMarkers, type, id);
					if (marker == null)
						marker = CreateMarker(type, id);
					if (marker != null)
					{
						// A missing AssociatedTraceNumber gives 0, which is eTraceNumber.None.
						marker.AssociatedTraceNumber = (eTraceNumber)DalraNixUtil.GetNodePropertyInt(node, "AssociatedTraceNumber", 0);

						marker.Enabled = DalraNixUtil.GetNodePropertyBool(node, "Present", false);
						double amplitude = DalraNixUtil.GetNodePropertyDouble(node, "Amplitude", 0);
						double position = DalraNixUtil.GetNodePropertyDouble(node, "Position", 0);

						// Integer detection compares the raw text with the truncated value. For
						// example, "12" parses to 12.0 and 12.ToString() is "12", so IntPosition
						// becomes true. "12.5" gives "12", which does not match. A flag is only
						// ever set to true here, so a reused marker keeps an earlier true.
						int positionTemp = (int)position;
						if (DalraNixUtil.GetNodePropertyString(node, "Position", "") == positionTemp.ToString())
						{
							marker.IntPosition = true;
						}

						int amplitudeTemp = (int)amplitude;
						if (DalraNixUtil.GetNodePropertyString(node, "Amplitude", "") == amplitudeTemp.ToString())
						{
							marker.IntAmplitude = true;
						}


						// These go through the virtual setters, so a subclass such as BufferMarker
						// stores them where it maps them.
						marker.Amplitude = amplitude;
						marker.Position = position;


						switch (type)
						{
							case "tilt": {
								// For a tilt marker the Present value read above is overridden: it
								// is enabled only when a trace is associated. The field is set
								// directly, bypassing any Enabled override.
								marker.mbEnabled = (marker.AssociatedTraceNumber != eTraceNumber.None);
								TiltMarker tiltMarker = marker as TiltMarker;
								if (tiltMarker != null)
								{
									tiltMarker.LowFreq       = (uint)DalraNixUtil.GetNodePropertyInt(node, "LowFrequency" , 0);
									tiltMarker.HighFreq      = (uint)DalraNixUtil.GetNodePropertyInt(node, "HighFrequency", 0);
									tiltMarker.LowFreqLevel  = (short) DalraNixUtil.GetNodePropertyInt(node, "LowFrequencyLevel", 0);
									tiltMarker.Tilt          = (short) DalraNixUtil.GetNodePropertyInt(node, "Tilt", 0);
								}
								break;
							}
							case "vertical_pos": {
								// V1 carries the peak-search options. Every other vertical ID
								// reads the noise-marker and tracking options, which WriteToXml
								// writes for V2.
								if (id == "1")
								{
									marker.IsPeakSearch = DalraNixUtil.GetNodePropertyBool(node, "IsPeakSearch", false);
									marker.PeakSearchDetectionMode = (PeakSearchDetectionModes)DalraNixUtil.GetNodePropertyStringLookup(node, "DetectionMode", DetectionModes, (long)PeakSearchDetectionModes.Positive);
									marker.PeakSearchNumber = (short)DalraNixUtil.GetNodePropertyInt(node, "PeakSearchNumber", 0);
								}
								else
								{
									marker.IsNoiseMarker = DalraNixUtil.GetNodePropertyBool(node, "IsNoiseMarker", false);
									marker.V2TrackingMode = (V2TrackingModeType)DalraNixUtil.GetNodePropertyStringLookup(node, "Mode", TrackingsModesStrings, (long)V2TrackingModeType.mode_free);
									marker.V2TrackingDelta = DalraNixUtil.GetNodePropertyInt(node, "TrackingDelta", 0);
								}
								break;
							}
                            case "coherent_distortion":
								// Coherent-distortion markers keep their position in Offset,
								// replacing the Position read above, and it is always handled as
								// an integer.
								marker.Position = DalraNixUtil.GetNodePropertyDouble(node, "Offset", 0);
								marker.IntPosition = true;
								break;
						}
					}
				}
			}
			catch (Exception e)
			{
				LanneTro.WriteLine(e.Message);
			}

			return marker;
		}

		/// <summary>
		/// Build a marker from an XML node.
		/// </summary>
		/// <param name="node">Node from which to create the marker.</param>
		/// <returns>The loaded marker.</returns>
		static public Marker FromXmlNode(XmlNode node)
		{
			return FromXmlNode(node,null);
		}

		/// <summary>
		/// Write coherent distortion marker.
		/// </summary>
		private void WriteCoherentDistortionMarker(DalraNixWriter writer)
		{
			// Writes only the ID and Type attributes, the trace number and Offset. Offset is the
			// position truncated to int, which is what FromXmlNode reads back.
			if (mMarkerType == eMarkerType.CoherentDistortion)
			{
				writer.OpenTag(MarkerTag, true,
					new DalraNixAttribute("ID", mstrIdentifier),
					new DalraNixAttribute("Type", mstrType));

				writer.WriteNode("AssociatedTraceNumber", (byte)AssociatedTraceNumber);

				writer.WriteNode("Offset", (int)Position);

				writer.CloseTag();
			}
		}

		/// <summary>
		/// Write the marker to the xml document.
		/// </summary>
		public virtual void WriteToXml(DalraNixWriter writer)
		{
			// Coherent-distortion markers use their own compact element and skip the general
			// layout below.
			if (mMarkerType == eMarkerType.CoherentDistortion)
			{
				WriteCoherentDistortionMarker(writer);
				return;
			}
			// A comment is written only for vertical and horizontal markers. Tilt and Unknown
			// orientations get none.
			switch (mOrientation)
			{
				case MarkerOrientation.Vertical:
					writer.WriteComment(string.Format("Vertical marker {0}", mstrIdentifier));
					break;
				case MarkerOrientation.Horizontal:
					writer.WriteComment(string.Format("Horizontal marker {0}", mstrIdentifier));
					break;
			}

			writer.OpenTag(MarkerTag, true,
				new DalraNixAttribute("ID", mstrIdentifier),
				new DalraNixAttribute("Type", mstrType));

			writer.WriteNode("Present", Enabled);
			if (IntPosition)
				writer.WriteNode("Position", (int)Position); 
			else
				writer.WriteNode("Position", Position); 

			// Amplitude and the extra options are written only for vertical markers, so a
			// horizontal marker's amplitude is not saved.
			if (mOrientation == MarkerOrientation.Vertical)
			{
				if (IntAmplitude)
					writer.WriteNode("Amplitude", (int) Amplitude);
				else
					writer.WriteNode("Amplitude", Amplitude);
                
				if (MarkerType == eMarkerType.V2)
				{
					writer.WriteNode("IsNoiseMarker", mIsNoiseMarker);
				    writer.WriteNode("AssociatedTraceNumber", (byte)AssociatedTraceNumber);
					// V2TrackingMode indexes TrackingsModesStrings directly, so a value outside 0
					// to 2 throws here.
					writer.WriteNode("Mode", TrackingsModesStrings[(int)V2TrackingMode]);
					writer.WriteNode("TrackingDelta", V2TrackingDelta);
				}
				else
				{
					writer.WriteNode("AssociatedTraceNumber", (byte)AssociatedTraceNumber);
					writer.WriteNode("IsPeakSearch", IsPeakSearch);
					// These literals equal the DetectionModes entries, so the lookup in
					// FromXmlNode maps them back to the same enum value.
					writer.WriteNode("DetectionMode", (PeakSearchDetectionMode == PeakSearchDetectionModes.Positive ? "DETECT_MODE_POSITIVE" : "DETECT_MODE_NEGATIVE"));
					writer.WriteNode("PeakSearchNumber", PeakSearchNumber);
				}
			}

			writer.CloseTag();
		}

		/// <summary>
		/// Value property.
		/// </summary>
		public double Value
		{
			get
			{
				// Alias of Position that goes through the virtual property, so an overriding
				// subclass is honoured.
				return Position;
			}
			set
			{
				Position = value;
			}
		}

		/// <summary>
		/// ReadOnly property.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return mReadOnly;
			}
			set
			{
				mReadOnly = value;
			}
		}

		/// <summary>
		/// MarkerType property.
		/// </summary>
		public eMarkerType MarkerType
		{
			get
			{
				return mMarkerType;
			}
			set
			{
				// Only the type changes. Orientation, identifier and type string keep their
				// earlier values, so WriteToXml still uses the old ones.
				mMarkerType= value;
			}
		}
	}
}
