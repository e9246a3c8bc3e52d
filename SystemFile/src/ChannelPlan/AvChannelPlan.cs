/*
 * Holds a channel plan whose name, description, author, stored channel count and GUID text live in
 * the data block, while the AvChannel children are kept in Channels. Three index lists record the
 * positions of digital, analog and other channels within Channels. LoadChild, ResetIndex and Clone
 * each rebuild these lists from every channel's Type. InitSave copies the list size into the
 * stored count, and LoadChild later reads exactly that many channel blocks. After Channels is
 * edited directly, ResetIndex must be called to bring the index lists back in line.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;

using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace SystemFile.ChannelPlan
{
  public class AvChannelPlan : JalsaFenData
  {
    #region Fields
    /// <summary>
    /// Order matters because the index lists store integer positions into this list.
    /// </summary>
    private ArrayList            mChannels = new ArrayList();
    /// <summary>
    /// Holds boxed Int32 positions into Channels, not the channel objects themselves, so these
    /// positions go stale whenever Channels is reordered.
    /// </summary>
    private ArrayList            mDigitalIndex = new ArrayList();
    private ArrayList            mAnalogIndex = new ArrayList();
    private ArrayList            mOtherIndex = new ArrayList();

    #endregion

    #region Constructors
    public AvChannelPlan()
    {
    }

    public AvChannelPlan(Encoding enc) : base(enc)
    {
    }

    #endregion

    #region Properties
    /// <summary>
    /// Name takes the 42 bytes from offset 4 to 45.
    /// </summary>
    [Modifier(typeof(string), "", 1, 20)]
    public String Name
    {
      get
      {
        return DataBlock.GetString(4, 42, TextEncoding);
      }
      set
      {
        DataBlock.SetString(4, value, 42, TextEncoding);
      }
    }

    /// <summary>
    /// Description takes the 202 bytes from offset 46 to 247.
    /// </summary>
    [Modifier(typeof(string), "", 1, 100)]
    public String Description
    {
      get
      {
        return DataBlock.GetString(46, 202, TextEncoding);
      }
      set
      {
        DataBlock.SetString(46, value, 202, TextEncoding);
      }
    }

    /// <summary>
    /// Author takes the 62 bytes from offset 248 to 309.
    /// </summary>
    [Modifier(typeof(string), "", 1, 30)]
    public String Author
    {
      get
      {
        return DataBlock.GetString(248, 62, TextEncoding);
      }
      set
      {
        DataBlock.SetString(248, value, 62, TextEncoding);
      }
    }

    /// <summary>
    /// This count reflects the live list. It can differ from the stored count until InitSave runs.
    /// </summary>
    [Visible(false)]
    public Int32 NumberOfChannels
    {
      get
      {
        return Channels.Count;
      }
    }

    /// <summary>
    /// The stored count is two bytes at offset 310, so it can hold at most 65535. In InitSave, a
    /// list of 65536 channels wraps to a stored count of 0.
    /// </summary>
    [Visible(false)]
    UInt16 NumberOfChannelsInternal
    {
      get
      {
        return DataBlock.GetUInt16(310);
      }
      set
      {
        DataBlock.SetUInt16(310, value);
      }
    }

    /// <summary>
    /// GUID takes the 72 bytes from offset 312 to 383.
    /// </summary>
    [Modifier(typeof(string), "", 1, 35)]
    public string GUID
    {
      get
      {
        return DataBlock.GetString(312, 72, TextEncoding);
      }
      set
      {
        DataBlock.SetString(312, value, 72, TextEncoding);
      }
    }

    [Visible(false, false)]
    public ArrayList DigitalChannelsIndex
    {
      get { return mDigitalIndex; }
      set { mDigitalIndex = value; }
    }

    [Visible(false, false)]
    public ArrayList AnalogChannelsIndex
    {
      get { return mAnalogIndex; }
      set { mAnalogIndex = value; }
    }

    [Visible(false, false)]
    public ArrayList OtherChannelsIndex
    {
      get { return mOtherIndex; }
      set { mOtherIndex = value; }
    }

    [Visible(false, false)]
    public ArrayList Channels
    {
      get { return mChannels; }
      set { mChannels = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// The indexes are cleared before the null check, so a null Channels list leaves all three
    /// empty. A channel whose Type matches none of the three cases is left out of every index.
    /// </summary>
    public virtual void ResetIndex()
    {
      mDigitalIndex.Clear();
      mAnalogIndex.Clear();
      mOtherIndex.Clear();

      if (mChannels == null)
        return;

      for (int i = 0; i < mChannels.Count; i++)
      {
        switch (((AvChannel) mChannels[i]).Type)
        {
          case AvChannel.ChannelType.Digital:
            mDigitalIndex.Add(i);
            break;
          case AvChannel.ChannelType.Analog:
            mAnalogIndex.Add(i);
            break;
          case AvChannel.ChannelType.Other:
            mOtherIndex.Add(i);
            break;
        }
      }
    }
    #endregion

    #region Visible Properties
    [Visible(false)]
    public override AvType.BlockType BlockType
    {
      get
      {
        return AvType.BlockType.ChannelPlan;
      }
    }

    #endregion

    #region Abstract Methods Override
    protected override void LoadChild(BlockReader br)
    {
      // Clearing first ensures that reloading the same object replaces its channels instead of
      // appending to them.
      mDigitalIndex.Clear();
      mAnalogIndex.Clear();
      mOtherIndex.Clear();
      mChannels.Clear();

      // Unlike AvLocation, block types are not peeked here: exactly the stored count of blocks is
      // read as channels. For example, a stored count of 3 loads three consecutive blocks at
      // positions 0, 1 and 2, each filed into an index by its Type.
      for (int i = 0; i < NumberOfChannelsInternal; i++)
      {
        mChannels.Add(new AvChannel(TextEncoding));
        ((AvChannel) mChannels[i]).Load(br);
        switch (((AvChannel) mChannels[i]).Type)
        {
          case AvChannel.ChannelType.Digital:
            mDigitalIndex.Add(i);
            break;
          case AvChannel.ChannelType.Analog:
            mAnalogIndex.Add(i);
            break;
          case AvChannel.ChannelType.Other:
            mOtherIndex.Add(i);
            break;
        }
      }
    }

    protected override void InitSave()
    {
      // A null list stores a count of 0, which matches SaveChild writing no channels in that case.
      NumberOfChannelsInternal = (UInt16)(mChannels == null ? 0 : mChannels.Count);
    }

    protected override void SaveChild(BlockStream bs)
    {
      if (mChannels == null) 
        return;

      for (int i = 0; i < mChannels.Count; i++)
      {
        ((AvChannel) mChannels[i]).Save(bs);
      }
    }

    public override JalsaFenData CreateNewInstance()
    {
      return new AvChannelPlan(TextEncoding);
    }

    public override JalsaFenData Clone(JalsaFenData sdOld, bool recursive, BlockStream bs)
    {
      // The base produces the copy, and the steps below then replace its channel list and indexes.
      sdOld = base.Clone(sdOld, recursive, bs);

      // if recursive clone child channels and update index
      if (recursive)
      {
        ((AvChannelPlan) sdOld).mChannels.Clear();
        ((AvChannelPlan) sdOld).mDigitalIndex.Clear();
        ((AvChannelPlan) sdOld).mAnalogIndex.Clear();
        ((AvChannelPlan) sdOld).mOtherIndex.Clear();

        // Each channel is cloned in order, so a cloned channel keeps the same position as its
        // source. This lets the index be built from the source's Type.
        for (int i = 0; i < mChannels.Count; i++)
        {
          ((AvChannelPlan) sdOld).mChannels.Add(((AvChannel) mChannels[i]).Clone(null, recursive, bs));
          switch (((AvChannel) mChannels[i]).Type)
          {
            case AvChannel.ChannelType.Digital:
              ((AvChannelPlan) sdOld).mDigitalIndex.Add(i);
              break;
            case AvChannel.ChannelType.Analog:
              ((AvChannelPlan) sdOld).mAnalogIndex.Add(i);
              break;
            case AvChannel.ChannelType.Other:
              ((AvChannelPlan) sdOld).mOtherIndex.Add(i);
              break;
          }
        }
      }

      return sdOld;
    }

    #endregion
  }
}
