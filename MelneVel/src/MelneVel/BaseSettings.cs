/*
 * Abstract base for instrument measurement settings. It owns a raw data buffer sized by the
 * subclass and a block of global status values: attenuator, frequency, span, reference level,
 * filters, trigger and baseband settings. It reads and writes that block as a "GlobalStatus" XML
 * node and converts between trace sample indexes, raw samples and display units. Reference level
 * is either derived from Attenuator plus IFOffset (auto-coupled) or stored on its own, and the
 * coupling setter moves the value between the two forms. Static helpers find peaks in a sample
 * buffer using a fixed hysteresis window. Subclasses supply the buffer length, raw measurement
 * type and Mode.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Drawing;
using ObroTo;
using ObroTo.BufferParser;
using ObroTo.Xml;
using BrariLin;
using MelneVel.SettingsInterfaces;


namespace MelneVel
{
    /// <summary>
    /// Implements the settings, binary export, scale and trace-value interfaces. Most members are
    /// virtual defaults that a derived measurement type overrides.
    /// </summary>
    public abstract class BaseSettings : IBaseSettings, IBinExportBase, IScaleSettings, ITraceValues
    {
        /// <summary>
        /// Raw measurement bytes, created in the constructor with MinimalDataBufferLength bytes.
        /// DataBuffer can replace it afterwards with a buffer of any length.
        /// </summary>
        private   BufferParser mBuffer;
        /// <summary>
        /// When true, ReferenceLevel is computed from Attenuator and IFOffset instead of being
        /// stored.
        /// </summary>
        private   bool mAttenuatorAutoCoupled = true;
        /// <summary>
        /// Holds the reference level while auto-coupling is off. AttenuatorAutoCoupled writes it
        /// back through the coupled setter when coupling is turned on again.
        /// </summary>
        private   short mNonCouplingReferenceLevel = 0;
        private   double mCenterFrequency;
        public    AT2500FiltersConfig Filters  = new AT2500FiltersConfig ();
        private   int InternalSyncDelay = 0;
        private   int ExternalSyncDelay = 0;



        private   eExternalSyncSource ExternalSyncSource = eExternalSyncSource.TRIG_SRC_CARRIER;
        /// <summary>
        /// Position in this array equals the enum value. LoadFromXML casts the looked-up index
        /// straight to the enum, so the order must match eExternalSyncSource exactly.
        /// </summary>
        private   string []ExternalSyncSourceValues = new string []{
        		                                             							"TRIG_SRC_CARRIER",
        		                                             							"TRIG_SRC_SWEEP",
        		                                             							"TRIG_SRC_VIDEO",
        		                                             							"TRIG_SRC_COMPOSITE",
        		                                             							"TRIG_SRC_EXTERNAL"
                                                                                        };
        public   eFrontEndOutput FrontEndOutput= eFrontEndOutput.OUTPUT_VIDEO;
        /// <summary>
        /// Same index-equals-enum-value rule as the other lookup arrays, here for eFrontEndOutput.
        /// </summary>
        public   string []FrontEndOutputValues= new string []{ "OUTPUT_VIDEO",
                                                             "OUTPUT_QAM_A",
                                                             "OUTPUT_QAM_B",
                                                             "OUTPUT_QAM_C",
                                                             "OUTPUT_QAM_C_UPSTREAM",
                                                             "OUTPUT_LOGAMP"
                                                    };
        

        public   eBasebandMode BasebandMode= eBasebandMode.BB_MODE_LOG;
        /// <summary>
        /// Index order must match the numeric values of eBasebandMode, from 0 to 6.
        /// </summary>
        private  string[] BasebandModeValues= new string[]{  "BB_MODE_LOG",
		   	                                                "BB_MODE_AM",
		                                                    "BB_MODE_FM",
		                                                    "BB_MODE_EXP",
		                                                    "BB_MODE_INT",
		                                                    "BB_MODE_BAS",
		                                                    "BB_MODE_LINEAR"
                                                            };
        private int NumberOfSample = 0;
        private int CounterLength = 0;
        private int CounterDivision = 0;

        private   eTriggerSequence TriggerSequence = eTriggerSequence.TRIG_SEQ_DIRECT;
        /// <summary>
        /// Index order must match eTriggerSequence, from 0 to 4.
        /// </summary>
        private   string[] TriggerSequenceValues= new string[]{"TRIG_SEQ_DIRECT",
		   	                 						 "TRIG_SEQ_EXTERNAL",
														 "TRIG_SEQ_INTERNAL",
														 "TRIG_SEQ_EXT_INT",
														 "TRIG_SEQ_BAS"};


        /// <summary>
        /// Starts at 1, but LoadFromXML sets it to 0 when the XML has no CurrentSelectedTraceNumber
        /// node.
        /// </summary>
        private   byte CurrentSelectedTraceNumber = 1;
        private   bool CarrierDetectionEnable = false;
        private   bool SequencerOneShotEnable = false;
	    private   short  ReferenceOffset  = 0;
        
        private ITraceInfo m_TraceInfo = null;
        
        #region BaseSettings abstract members

        /// <summary>
        /// Read by the base constructor. The override runs after the derived class's field
        /// initializers but before its constructor body, so it must not rely on state that body
        /// sets.
        /// </summary>
        protected abstract int MinimalDataBufferLength { get; }

        public abstract AT2500RawMeasurementsType GetRawMeasurementsType ();

        public abstract short Mode { get; }

        #endregion

        /// <summary>
        /// Allocates a zero-filled buffer so DataBuffer is never null right after construction.
        /// </summary>
        public BaseSettings ()
        {
            mBuffer = new BufferParser (new byte[MinimalDataBufferLength]);
        }


        #region IMeasurementSettings Members

        /// <summary>
        /// The setter replaces the buffer without checking its length against
        /// MinimalDataBufferLength.
        /// </summary>
        public BufferParser DataBuffer
        {
            get
            {
                return mBuffer;
            }
            set
            {
                mBuffer = value;
            }
        }

        /// <summary>
        /// All values come from the "GlobalStatus" child, and each missing property falls back to
        /// the default given in its call. Attenuator and IFOffset must be loaded before
        /// ReferenceLevel. In coupled mode, assigning ReferenceLevel recomputes both of them from
        /// the loaded level.
        /// </summary>
        public virtual void LoadFromXML(XmlNode SettingsNode)
        {
            XmlNode GlobalNode = DalraNixUtil.GetNodeRef(SettingsNode,"GlobalStatus");

            this.Attenuator  = (short)DalraNixUtil.GetNodePropertyLong(GlobalNode,"Attenuator",30);
            this.CenterFrequency  = DalraNixUtil.GetNodePropertyDouble(GlobalNode,"CentralFrequency", 0);
            this.Span = DalraNixUtil.GetNodePropertyDouble(GlobalNode, "Span", 0);
            this.IFOffset = (short)DalraNixUtil.GetNodePropertyLong(GlobalNode,"IFOffset",30);
	        
			this.ReferenceOffset = (short)DalraNixUtil.GetNodePropertyLong(GlobalNode,"ReferenceOffset",0);
			// -999 is a sentinel for "no ReferenceLevel node". When it is absent, Attenuator and
			// IFOffset keep their loaded values, so a coupled level stays their sum. A stored
			// value of exactly -999 is treated the same way.
			short ReferenceLevel = (short)DalraNixUtil.GetNodePropertyLong(GlobalNode,"ReferenceLevel",-999);

			if (ReferenceLevel != -999)
			{
                this.ReferenceLevel = (short)DalraNixUtil.GetNodePropertyLong(GlobalNode,"ReferenceLevel",0);
			}

			// Filters reads its own properties from the same GlobalStatus node, not from a child
			// of it.
			Filters.LoadFromXML(GlobalNode);

			this.CalibratorState = DalraNixUtil.GetNodePropertyBool(GlobalNode,"CalibratorState",true);

			this.InternalSyncDelay = DalraNixUtil.GetNodePropertyInt32(GlobalNode,"InternalSyncDelay",50);
			this.ExternalSyncDelay = DalraNixUtil.GetNodePropertyInt32(GlobalNode,"ExternalSyncDelay",50);
	        
			// The lookup yields an array index, with 0 as the default, and the index is cast to
			// the enum. This relies on the value arrays and enums sharing the same order.
			this.ExternalSyncSource = (eExternalSyncSource)DalraNixUtil.GetNodePropertyStringLookup(GlobalNode,"ExternalSyncSource",ExternalSyncSourceValues,0);
			this.FrontEndOutput = (eFrontEndOutput)DalraNixUtil.GetNodePropertyStringLookup(GlobalNode,"FrontEndOutput",FrontEndOutputValues,0);
			this.BasebandMode = (eBasebandMode)DalraNixUtil.GetNodePropertyStringLookup(GlobalNode,"BasebandMode",BasebandModeValues,0);
			this.NumberOfSample = DalraNixUtil.GetNodePropertyInt32(GlobalNode,"NumberOfSample",0);
			this.CounterLength = DalraNixUtil.GetNodePropertyInt32(GlobalNode,"CounterLength",0);
			this.CounterDivision = DalraNixUtil.GetNodePropertyInt32(GlobalNode,"CounterDivision",0);
			this.TriggerSequence = (eTriggerSequence)DalraNixUtil.GetNodePropertyStringLookup(GlobalNode,"TriggerSequence",TriggerSequenceValues,0);
			this.SweepTime  =  DalraNixUtil.GetNodePropertyInt16(GlobalNode, "SweepTime" ,30);
			this.HorizontalTime = DalraNixUtil.GetNodePropertyDouble(GlobalNode,"HorizontalTime",0);
	        
			// Truncated to byte, so a stored value outside 0–255 wraps.
			this.CurrentSelectedTraceNumber = (byte)DalraNixUtil.GetNodePropertyInt16(GlobalNode,"CurrentSelectedTraceNumber",0);

			this.CarrierDetectionEnable = DalraNixUtil.GetNodePropertyBool(GlobalNode,"CarrierDetectionEnable",true);
			this.SequencerOneShotEnable = DalraNixUtil.GetNodePropertyBool(GlobalNode,"SequencerOneShotEnable",true);
        
        }

        /// <summary>
        /// Writes the same GlobalStatus node that LoadFromXML reads. Lookup-typed values are
        /// written as their names from the value arrays.
        /// </summary>
        public virtual void WriteToXml (DalraNixWriter writer)
        {
            writer.OpenTag ("GlobalStatus");
            writer.WriteNode ("Attenuator", (int)Attenuator);
            // StartFrequency and StopFrequency are derived and truncated to int, for example
            // center 100.5 and span 20 give 90 and 110. LoadFromXML does not read them back; it
            // uses CentralFrequency and Span.
            writer.WriteNode ("StartFrequency", (int)(CenterFrequency - Span / 2));
            writer.WriteNode ("StopFrequency", (int)(CenterFrequency + Span / 2));
            writer.WriteNode ("CentralFrequency", CenterFrequency);
            writer.WriteNode ("Span", Span);
            writer.WriteNode ("IFOffset", (int)IFOffset);
            writer.WriteNode ("ReferenceOffset", (int)ReferenceOffset);
            // Written through the getter, so in coupled mode this is Attenuator + IFOffset, not a
            // stored field.
            writer.WriteNode ("ReferenceLevel", (int)ReferenceLevel);
            Filters.WriteToXML (writer);
	        
            writer.WriteNode ("CalibratorState", this.CalibratorState);
	        
            writer.WriteNode ("InternalSyncDelay", this.InternalSyncDelay);
            writer.WriteNode ("ExternalSyncDelay", this.ExternalSyncDelay);

            // The enum is written as its text from ExternalSyncSourceValues, wrapped in an
            // explicitly opened and closed tag.
            writer.OpenTag ("ExternalSyncSource", false);
            writer.WriteLookUpValue (this.ExternalSyncSource, ExternalSyncSourceValues); 
            writer.CloseTag (false);

            writer.OpenTag ("FrontEndOutput", false);
            writer.WriteLookUpValue (this.FrontEndOutput, FrontEndOutputValues); 
            writer.CloseTag (false);
	        
            writer.OpenTag ("BasebandMode", false);
            writer.WriteLookUpValue (this.BasebandMode, BasebandModeValues);
            writer.CloseTag (false);
            	        
            writer.WriteNode ("NumberOfSample", this.NumberOfSample);
            writer.WriteNode ("CounterLength", this.CounterLength);
            writer.WriteNode ("CounterDivision", this.CounterDivision);	        

            writer.OpenTag ("TriggerSequence", false);
            writer.WriteLookUpValue (this.TriggerSequence, TriggerSequenceValues);
            writer.CloseTag (false);

            writer.WriteNode ("SweepTime", (int)this.SweepTime);
            writer.WriteNode ("HorizontalTime", this.HorizontalTime);
            writer.WriteNode ("CurrentSelectedTraceNumber", (int)this.CurrentSelectedTraceNumber);
	        
            writer.WriteNode ("CarrierDetectionEnable", this.CarrierDetectionEnable);
            writer.WriteNode ("SequencerOneShotEnable", this.SequencerOneShotEnable);
            
            writer.CloseTag ();
        }                

        /// <summary>
        /// Default for modes without trace limits: an empty rectangle.
        /// </summary>
        public virtual AvRectangleF GetTraceLimitsRectangle ()
        {
            return new AvRectangleF ();
        }

        /// <summary>
        /// Default returns null, so callers must handle a mode that produces no plot points.
        /// </summary>
        public virtual PointF [] GetPointsArray (ushort[] Buffer)
        {
            return null;
        }
        
        public virtual object GetRawMeasurements ()
        {
            return null;
        }
        
        /// <summary>
        /// Default export capabilities are binary only, with no CSV and no QAM binary.
        /// </summary>
        public virtual bool CanExportToCSVFile ()
        {
            return false;
        }

        public virtual bool CanExportToBinFile ()
        {
            return true;
        }

        public virtual bool CanExportToQAMBinFile()
        {
            return false;
        }

        public virtual void WriteQAMMeasures(FileStream fs)
        {
        }

        /// <summary>
        /// The default binary export writes four zero bytes and nothing else.
        /// </summary>
        public virtual void ExporttoXBinFile(FileStream fs)
        {
            byte [] Buffer = new byte [4];
            fs.Write (Buffer,0,Buffer.Length);

            return;
        }
        #endregion
        #region BaseSettings public Methods

        /// <summary>
        /// Read-only alias that returns the Attenuator property.
        /// </summary>
        public short Attenuation
        {
            get
            {
                return this.Attenuator;
            }
        }

        
        /// <summary>
        /// Insertion sort by ascending Y into a new list. A point whose Y equals an existing one is
        /// inserted before it, so ties end up in reverse input order. For example, Y values 5, 3, 5
        /// become [3, second 5, first 5].
        /// </summary>
        private static ArrayList GetSortedPointsArray (ArrayList list)
        {
            ArrayList ResultArrayList = new ArrayList (list.Count);
            bool inserted;

            // parse the origninal arraylist
            foreach (object P in list)
            {
                inserted = false;

                // parse the sorted arraylist
                foreach (object SP in ResultArrayList)
                {
                    if (GetPointY (P) <= GetPointY (SP))
                    {
                        // The break right after Insert is required, because modifying
                        // ResultArrayList invalidates the foreach enumerator.
                        ResultArrayList.Insert (ResultArrayList.IndexOf (SP), P);
                        inserted = true;
                        break;
                    }
                }

                if (inserted == false) // not inserted yet => that's the higher value => insert it at the end 
                {
                    ResultArrayList.Add (P);
                }
            }

            return ResultArrayList;
        }

        private static float GetPointY (object point)
        {
            // Any element that is not a PointF is unboxed as Point, so other element types throw
            // InvalidCastException.
            return point is PointF ? ((PointF)point).Y : ((Point)point).Y;
        }
       
        public enum EPeakSearchMethod 
        {
            PEAK_SEARCH_HIGHEST	= 0,
            PEAK_SEARCH_NEXT_RIGHT = 1, 
            PEAK_SEARCH_NEXT_LEFT = 2,
        }

        /// <summary>
        /// Returns the buffer index of the chosen peak, or -1 when the range is invalid or fewer
        /// than sPeakNumber + 1 peaks are found. sPeakNumber is zero-based. Candidates run from
        /// StartIndex+6 to StopIndex-7, and psBuffer must hold at least StopIndex elements. A
        /// candidate i is a peak when no sample in i-6..i+5 is strictly higher (or strictly lower
        /// when PositiveSearch is false). It is also accepted only if it differs by more than 6
        /// from the sample 6 to its left or 6 to its right.
        /// </summary>
        public static short GetPeakPosition (
            short				StartIndex,
            short				StopIndex,
            ushort				sPeakNumber,	
            bool				PositiveSearch,
            EPeakSearchMethod   eSearchMethod,
            short []			psBuffer)
        {
            ushort us_hysteresis = 6;
            ushort us_dev_threshold = 6;
            short rs_sample;
	       
	        short i, el_iter;
	        ArrayList coordinatesArray = new ArrayList();
	        ushort peaknum = 0;

	        rs_sample = -1;
	        // StartIndex must be non-negative and below StopIndex, otherwise no scan happens and
	        // -1 is returned.
	        if (StartIndex < StopIndex && StartIndex >= 0)
	        {
		        for (i = (short)(StartIndex + us_hysteresis); i < StopIndex - us_hysteresis; i++)
		        {
			        bool GoodPeak = true;
			        // The window runs from i-6 to i+5, so it is one sample short on the right.
			        // Equal neighbours do not disqualify a candidate, so the first sample of a
			        // flat top can qualify.
			        for (el_iter = (short)(i - us_hysteresis); el_iter <  i + us_hysteresis  && GoodPeak != false; el_iter++)
			        {
				        if (el_iter != i) // skip testing the actual peak index
				        {
					        if (PositiveSearch)
					        {
						        if (psBuffer[el_iter] > psBuffer[i])
							        GoodPeak = false;
					        }
					        else
					        {
						        if (psBuffer[el_iter] < psBuffer[i])
							        GoodPeak = false;
					        }
				        }
			        }
			
			        if (GoodPeak)
			        {
				        // The operands are promoted to int before subtraction, so a short
				        // difference cannot overflow here.
				        if( Math.Abs(psBuffer[i] - psBuffer[i+us_hysteresis]) > us_dev_threshold ||
					        Math.Abs(psBuffer[i] - psBuffer[i-us_hysteresis]) > us_dev_threshold )
				        {
					        coordinatesArray.Add(new Point(i,psBuffer[i]));
					        peaknum ++;
				        }

				        // After any window peak, accepted or not, the next candidate is i+7. This
				        // keeps peaks in the list at least 7 samples apart.
				        i += (short)us_hysteresis;
			        }
		        }
	        }

            // peaknum always equals coordinatesArray.Count here. Example with peaks at 20, 50, 80
            // with Y 40, 90, 60: HIGHEST positive with sPeakNumber 0 takes sorted index 2 (Y 90)
            // and returns 50. sPeakNumber 1 returns 80. NEXT_RIGHT with 1 returns 50, and
            // NEXT_LEFT with 0 returns 80.
            if (coordinatesArray.Count > sPeakNumber)
            {
                Point p = new Point (-1, -1);
                ArrayList SortedArray;

                switch (eSearchMethod)
                {
                    case EPeakSearchMethod.PEAK_SEARCH_HIGHEST:
                        SortedArray = GetSortedPointsArray (coordinatesArray);
                        if (PositiveSearch)
                        {
                            // The list is sorted ascending by Y, so counting back from the end
                            // gives the sPeakNumber-th highest maxima. For minima, counting from
                            // the start gives the lowest.
                            p = (Point)SortedArray [peaknum - sPeakNumber - 1];
                        }
                        else
                        {
                            p = (Point)SortedArray [sPeakNumber];
                        }
                        break;
                    case EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT:
                        // Scan order runs left to right, so this is the sPeakNumber-th peak from
                        // StartIndex. NEXT_LEFT counts back from the last peak found.
                        p = (Point)coordinatesArray [sPeakNumber];
                        break;
                    case EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT:
                        p = (Point)coordinatesArray [peaknum - sPeakNumber - 1];
                        break;
                }

                rs_sample = (short)p.X;
            }

	        return rs_sample; 
        }

        /// <summary>
        /// Same algorithm and constants as the short[] overload, applied to each point's Y. The
        /// returned value is the array index, not the point's own X, and the threshold of 6 is in Y
        /// units.
        /// </summary>
        public static short GetPeakPosition(
            short            StartIndex,
            short            StopIndex,
            ushort            sPeakNumber,
            bool            PositiveSearch,
			EPeakSearchMethod   eSearchMethod,
            PointF[]            pBuffer)
        {
            ushort us_hysteresis = 6;
            ushort us_dev_threshold = 6;
            short rs_sample;
	       
	        short i, el_iter;
	        ArrayList coordinatesArray = new ArrayList();
	        ushort peaknum = 0;

	        rs_sample = -1;
	        if (StartIndex < StopIndex && StartIndex >= 0)
	        {
		        for (i = (short)(StartIndex + us_hysteresis); i < StopIndex - us_hysteresis; i++)
		        {
			        bool GoodPeak = true;
			        for (el_iter = (short)(i - us_hysteresis); el_iter <  i + us_hysteresis  && GoodPeak != false; el_iter++)
			        {
				        if (el_iter != i) // skip testing the actual peak index
				        {
                            if (PositiveSearch)
					        {
						        if (pBuffer[el_iter].Y > pBuffer[i].Y)
							        GoodPeak = false;
					        }
					        else
					        {
						        if (pBuffer[el_iter].Y < pBuffer[i].Y)
							        GoodPeak = false;
					        }
				        }
			        }
			
			        if (GoodPeak)
			        {
                        if (Math.Abs(pBuffer[i].Y - pBuffer[i + us_hysteresis].Y) > us_dev_threshold ||
                            Math.Abs(pBuffer[i].Y - pBuffer[i - us_hysteresis].Y) > us_dev_threshold)
				        {
                            // X holds the array index i, which becomes the return value after
                            // sorting.
                            coordinatesArray.Add(new PointF(i, pBuffer[i].Y));
					        peaknum ++;
				        }

				        i += (short)us_hysteresis;
			        }
		        }
	        }

            if (coordinatesArray.Count > sPeakNumber)
            {
                PointF p = new PointF (-1, -1);
                ArrayList SortedArray;

				switch (eSearchMethod)
				{
					case EPeakSearchMethod.PEAK_SEARCH_HIGHEST:
						SortedArray = GetSortedPointsArray (coordinatesArray);
						if (PositiveSearch)
						{
							p = (PointF)SortedArray [peaknum - sPeakNumber - 1];
						}
						else
						{
							p = (PointF)SortedArray [sPeakNumber];
						}
						break;
					case EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT:
						p = (PointF)coordinatesArray [sPeakNumber];
						break;
					case EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT:
						p = (PointF)coordinatesArray [peaknum - sPeakNumber - 1];
						break;
				}
				 
                rs_sample = (short)p.X;
            }

	        return rs_sample; 
        }

        /// <summary>
        /// No-op by default, for modes that have no video channel.
        /// </summary>
        public virtual void SetVideoChannelNumber (byte VideoChannelNumber)
        {}

        public ITraceInfo TraceInfo
        {
            get
            {
                return m_TraceInfo;
            }
            set
            {
                m_TraceInfo = value;
            }
        }

        #endregion
        
        #region IScaleSettings members

        /// <summary>
        /// Defaults to false, but LoadFromXML defaults a missing CalibratorState to true.
        /// </summary>
        private bool CalibratorState = false;
        protected   short mSweepTime = 0;
        protected   double mHorizontalTime = 0;
        private short mAttenuator = 0;
        private short mIFOffset = 0;
        /// <summary>
        /// Upper cap for Attenuator when the coupled ReferenceLevel setter splits a level.
        /// </summary>
        private short MaxAttenuation = 65;
        private double mSpan = 0;

        public virtual short SweepTime
        {
            get
            {
                return mSweepTime;
            }
            set
            {
                mSweepTime = value;
            }
        }

        public virtual double HorizontalTime
        {
            get
            {
                return this.mHorizontalTime;
            }
            set
            {
                this.mHorizontalTime = value;
            }
        }

        public virtual short Attenuator
        {
            get
            {
                return mAttenuator;
            }
            set
            {
                mAttenuator = value;
            }
        }

        public virtual short IFOffset
        {
            get
            {
                return mIFOffset;
            }
            set
            {
                mIFOffset = value;
            }
        }

        /// <summary>
        /// Only a real state change has any effect. Turning coupling on sets the flag first, so the
        /// ReferenceLevel assignment below goes through the coupled branch. That branch turns the
        /// saved level into Attenuator and IFOffset. Turning it off copies the derived level before
        /// clearing the flag, so the reported level does not jump.
        /// </summary>
        public virtual bool AttenuatorAutoCoupled
        {
            get
            {
                return mAttenuatorAutoCoupled;
            }
            set
            {	
                if (AttenuatorAutoCoupled != value) // if there is a state modification
                {
                    if (value)
                    {
                        this.mAttenuatorAutoCoupled = value;
                        ReferenceLevel = mNonCouplingReferenceLevel;
                    }
                    else
                    {
                        mNonCouplingReferenceLevel = ReferenceLevel;
                        this.mAttenuatorAutoCoupled = value;
                    }
                }
            }
        }

        /// <summary>
        /// In coupled mode the level is always Attenuator + IFOffset. In uncoupled mode it is the
        /// stored value, and Attenuator is left untouched.
        /// </summary>
        public virtual short ReferenceLevel
        {
            get
            {
                if (AttenuatorAutoCoupled)
                {
                    return (short)(this.Attenuator + 
                                    this.IFOffset);
                }
                else
                {
                    return mNonCouplingReferenceLevel;
                }
            }
            set
            {
                if (AttenuatorAutoCoupled)
                {
		            if (value < 0)
		            {
		                // Correct value to prevent setting negative attenuator
		                this.Attenuator = 0;
		            }
		            else
		            {
		                // Attenuator gets the largest multiple of 5 not above the value, capped at
		                // 65, and IFOffset gets the remainder. For example, 37 gives 35 and 2, and
		                // 80 gives 65 and 15. A negative value such as -7 gives 0 and -7, so the
		                // getter returns the value unchanged.
		                short rest = (short)(value % 5);
		                Attenuator = (short)Math.Min (MaxAttenuation, (value - rest));
		            }
		            IFOffset = (short)(value - this.Attenuator);
                }
                else
                {
                    mNonCouplingReferenceLevel = value;
                }
            }
        }

        /// <summary>
        /// Fixed at 10 in this base class, and assigning it throws. Only an override can make the
        /// scale variable.
        /// </summary>
        public virtual short VerticalScale
        {
            get
            {
                return 10;
            }
            set
            {
                throw new Exception ("This mode doesn't support a variable vertical scale");
            }
        }

        public virtual double CenterFrequency
        {
            get
            {
                return mCenterFrequency;
            }
            set
            {
                this.mCenterFrequency = value;
            }
        }
        public virtual double Span
        {
            get
            {
                return mSpan;
            }
            set
            {
                mSpan = value;
            }
        }

        public virtual void WriteAT2000StatusUnion (System.IO.FileStream fs)
        {
        }
        public virtual void CorrectDataBuffer (ushort [] Buffer)
        {
        }
	    
        /// <summary>
        /// Numeric values match positions in BasebandModeValues.
        /// </summary>
        public enum eBasebandMode
        {
            BB_MODE_LOG	   = 0,
		    BB_MODE_AM		= 1,
		    BB_MODE_FM		= 2,
		    BB_MODE_EXP		= 3,
		    BB_MODE_INT		= 4,
		    BB_MODE_BAS		= 5,
		    BB_MODE_LINEAR	= 6
        }

        /// <summary>
        /// Numeric values match positions in ExternalSyncSourceValues.
        /// </summary>
        private enum eExternalSyncSource
        {
            TRIG_SRC_CARRIER	= 0,
		    TRIG_SRC_SWEEP		= 1,
		    TRIG_SRC_VIDEO		= 2,
		    TRIG_SRC_COMPOSITE	= 3,
		    TRIG_SRC_EXTERNAL	= 4
        }

        /// <summary>
        /// Numeric values match positions in TriggerSequenceValues.
        /// </summary>
        private enum eTriggerSequence
        {
            TRIG_SEQ_DIRECT = 0,
		    TRIG_SEQ_EXTERNAL=1,
		    TRIG_SEQ_INTERNAL=2,
		    TRIG_SEQ_EXT_INT=3,
		    TRIG_SEQ_BAS=4
        }

        /// <summary>
        /// Implicit numbering gives 0 to 5, matching the order of FrontEndOutputValues.
        /// </summary>
        public enum eFrontEndOutput
        {
            OUTPUT_VIDEO = 0,
		    OUTPUT_QAM_A,
            OUTPUT_QAM_B,
            OUTPUT_QAM_C,
            OUTPUT_QAM_C_UPSTREAM,
            OUTPUT_LOGAMP
         }
	 
        /// <summary>
        /// The unit is chosen from the subclass's raw measurement type. Any type not listed throws.
        /// </summary>
        public virtual string VerticalUnits
        {
            get
            {
                switch (GetRawMeasurementsType())
                {
                    case AT2500RawMeasurementsType.SpectralTracedBmV:
                    case AT2500RawMeasurementsType.SpectralTraceTDMA:
                    case AT2500RawMeasurementsType.FixedBarDisplay:
			        case AT2500RawMeasurementsType.AutoTest:
                        return "dBmV";
                    case AT2500RawMeasurementsType.SpectralTraceAM:
                    case AT2500RawMeasurementsType.SpectralTraceModulationPercent:
                        return "%";
                    case AT2500RawMeasurementsType.SpectralTraceFM:
                        return "kHz";
			        case AT2500RawMeasurementsType.SpectralTraceModulationRatio:
				        return "dB";
                    default:
                        throw new Exception ("RawMeasurement type not supported for automatic Vertical Units");
                }
            }
        }

        public virtual string HorizontalUnits
        {
            get
            {
                return "MHz";
            }
        }


        /// <summary>
        /// A result of 0 is indistinguishable from a parsed "0".
        /// </summary>
        protected static byte ChannelNumberOf (string Number)
        {
            // A channel number that is not a plain byte value, e.g. "S21" or "300", gives 0.
            byte number;
            return byte.TryParse(Number, out number) ? number : (byte)0;
        }

        /// <summary>
        /// Maps a raw sample from 0–1023 onto Bottom..Bottom+VSpan, truncating toward zero. For
        /// example, 512 with VSpan 7000 and Bottom -3000 gives 3584000/1023 = 3503, plus -3000,
        /// giving 503.
        /// </summary>
        protected static long VerticalAmplitudeToUnitConversion (long Amplitude,
                                                long VSpan,
                                                long Bottom)
        {
            return (Amplitude * VSpan)/1023 + Bottom; 
        }

        /// <summary>
        /// Result is in hundredths of a dB. The top of the 70 dB screen is ReferenceLevel and the
        /// bottom is 70 dB lower. With ReferenceLevel 40, raw 0 gives -3000 and raw 1023 gives
        /// 4000.
        /// </summary>
        public virtual long AmplitudeTomBmV (long Amplitude)
        {
            long RefLevelmBm = ReferenceLevel*100;
            long FullScale = 70 * 100;
            long TopBottom = RefLevelmBm - FullScale;

            return VerticalAmplitudeToUnitConversion (Amplitude, FullScale, TopBottom);
        }

        /// <summary>
        /// dBmV and TDMA samples are returned raw. AM maps to -15000..15000, FM to -10000..10000
        /// and modulation ratio to -500..500. A non-short[] or null buffer gives 0, and valueIndex
        /// is not range-checked.
        /// </summary>
        public virtual long GetVerticalValue (int valueIndex)
        {
            switch (GetRawMeasurementsType())
            {
                case AT2500RawMeasurementsType.SpectralTracedBmV:
                case AT2500RawMeasurementsType.SpectralTraceTDMA:
                    short[] buffer = this.GetRawMeasurements() as short [];
                    if (buffer != null)
                        return buffer [valueIndex];
                    else
                        return 0;
                case AT2500RawMeasurementsType.SpectralTraceAM:
                    short[] AmBuffer = GetRawMeasurements () as short [];
                    if (AmBuffer != null)
                        return VerticalAmplitudeToUnitConversion (AmBuffer[valueIndex], 30000, -15000);
                    else
                        return 0;
                case AT2500RawMeasurementsType.SpectralTraceFM:
                    short[] FmBuffer = GetRawMeasurements () as short [];
                    if (FmBuffer != null)
                        return VerticalAmplitudeToUnitConversion (FmBuffer[valueIndex], 20000, -10000);
                    else
                        return 0;
                case AT2500RawMeasurementsType.SpectralTraceModulationPercent:
                    throw new Exception ("Depth of modulation conversions not yet implemented");
                case AT2500RawMeasurementsType.SpectralTraceModulationRatio:
			        short[] ModRatioBuffer= GetRawMeasurements () as short [];
			        if (ModRatioBuffer != null)
				        return VerticalAmplitudeToUnitConversion (ModRatioBuffer [valueIndex], 1000, -500);
                    else
				        return 0;
                default:
                    throw new Exception ("Unsupported mode for Vertical Value conversion");
            }
        }

        /// <summary>
        /// A trace has 501 horizontal positions, 0 to 500. The width is Span when positive,
        /// otherwise HorizontalTime, truncated to long. For example, center 100000 and span 20000
        /// give a start of 90000, and index 250 gives 100000, divided by 1000 gives 100.
        /// </summary>
        public virtual long GetHorizontalValue (int valueIndex)
        {
            if (valueIndex < 0 || valueIndex > 500)
            {
                throw new Exception ("Horizontal index out of bound in BaseSettings");
            }

	        long TimeDiv  = Span > 0 ? (long) Span : (long) HorizontalTime;
	        long CenterInMHz = (long) CenterFrequency;
	        long StartInMHz = CenterInMHz - TimeDiv/2;
	        // The multiplication is done in long, so a large span times 500 does not overflow int.
	        long TargetInMHz = StartInMHz + valueIndex*TimeDiv/500;
	        return TargetInMHz/HorizontalDivider;
        }

        /// <summary>
        /// 100 matches the hundredths-of-a-unit values that GetVerticalValue returns.
        /// </summary>
        public virtual long VerticalDivider
        {
            get
            {
                return 100;
            }
        }
        public virtual long HorizontalDivider
        {
            get
            {
                return 1000;
            }
        }

 
        /// <summary>
        /// Span, center and start are each divided by HorizontalDivider and truncated before use.
        /// For example, span 20000 and center 100000 give a range of 90 to 110, and value 95 gives
        /// 5*500/20 = 125. When both Span and HorizontalTime are below 1000, TimeDiv is 0, and the
        /// division below throws DivideByZeroException.
        /// </summary>
        public virtual int GetHorizontalIndex (long value)
        {
            long TimeDiv  = Span > 0 ? (long) Span/HorizontalDivider : (long) HorizontalTime/HorizontalDivider;
            long CenterInMHz = (long) CenterFrequency/HorizontalDivider;
            long StartInMHz = CenterInMHz - TimeDiv/2;
            long StopInMHz = CenterInMHz + TimeDiv/2;
            
            if (value < StartInMHz || value > StopInMHz)
            {
                throw new Exception(
	                String.Format("Horizontal value ({0}) out of bound({1}-{2}) in BaseSettings",
	                value,
	                StartInMHz,
	                StopInMHz)
	                );
            }

	        long Rest = value - StartInMHz;
	        long Result = Rest*500/TimeDiv;
	        
	        return (int) Result;
        }
        
        public virtual double GetVerticalValueF (int valueIndex)
        {
	        // Divides by VerticalDivider to convert hundredths into display units.
	        return (double)GetVerticalValue(valueIndex) / (double)VerticalDivider; 
        }
        public virtual double GetHorizontalValueF (int valueIndex)
        {
	        return (double)GetHorizontalValue(valueIndex) / (double)HorizontalDivider; 
        }
        public virtual int GetHorizontalIndex (double value)
        {
	        // Multiplies by HorizontalDivider and truncates toward zero before calling the long
	        // overload.
	        return GetHorizontalIndex((long) (value*HorizontalDivider));
        }

        /// <summary>
        /// Same horizontal scaling as GetHorizontalIndex. Vertically it uses AmplitudeTomBmV's 70
        /// dB full scale in hundredths. For example, ReferenceLevel 40 gives y -3000 and height
        /// 7000, so the top is at 4000.
        /// </summary>
        public virtual Rectangle GetTraceUnitsRectangle ()
        {
	        long TimeDiv = Span > 0 ? (long) Span/HorizontalDivider : (long) HorizontalTime/HorizontalDivider;
	        long CenterInMHz = (long) CenterFrequency/HorizontalDivider;
	        long StartInMHz = CenterInMHz - TimeDiv/2;
	        long RefLevelmBm = ReferenceLevel*100;
	        long FullScale = 7000;
	        long TopBottom = RefLevelmBm - FullScale;
	        return new Rectangle ((int) StartInMHz, (int) TopBottom, (int) TimeDiv, (int) FullScale);
        }

        #endregion



    }
}
