namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// This enum provides the explanations for diagnostic failures
    /// </summary>

    public enum DiagnosticError
    {
        /// <summary>
        /// Failure codes start at 128, bit 7, leaving 1 to 127 unused, so any nonzero value means a
        /// failure.
        /// </summary>
        NoError=0,
        TimeOut = 128,
        OutOfLock = 129,
        OutOfRange = 130
    }

	/// <summary>
	/// DFE Equalizer length
	/// </summary>

	public enum DFEEqualizerLengthValue : byte 
	{
		/// <summary>
		/// Stored as a byte, this is an index and not the length itself: 0x00 stands for length
		/// eight and 0x03 for twenty-four.
		/// </summary>
		Eigth = 0x00, 
		Sixteen = 0x01,
		Twenty = 0x02,
		TwentyFour = 0x03 
	}
    
    /// <summary>
	/// Equalisers
	/// </summary>

	public enum InBandEqualizerValue : byte 
	{
		Off = 0x00,
		Unfreeze = 0x01,
		Freeze = 0x02,
		Special = 0x03
	}

    /// <summary>
    /// Update status States
    /// </summary>

    public enum QAMNormFileErrorValue : byte 
    {
        NoError = 0x00, 
        FileMissing = 0x01, 
        FileCorrupted = 0x02
    }

}
