/*
 * Models a location with an ID and a name held in its data block, plus two runtime lists of child
 * tests that are read and written after the location's own block. LoadChild fills ChannelTests
 * from consecutive ChannelTest blocks, then fills SystemTests from the consecutive SystemTest
 * blocks that follow. SaveChild writes the two lists back in that same order, so stored data keeps
 * all channel tests ahead of all system tests. Clone copies the block through the base and, when
 * recursive, replaces both lists with cloned copies.
 */
using System;
using System.Collections;
using System.Text;

using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace SystemFile
{
  public class AvLocation : JalsaFenData
  {
    #region Fields
    /// <summary>
    /// The list is untyped, but SaveChild casts every entry to AvChannelTest. Only that type may
    /// therefore be added to it.
    /// </summary>
    private ArrayList            mChannelTests = new ArrayList();
    /// <summary>
    /// SaveChild casts every entry to JalsaFenTest.
    /// </summary>
    private ArrayList            mSystemTests = new ArrayList();
    #endregion

    #region Constructors
    public AvLocation()
    {
    }

    public AvLocation(Encoding enc) : base(enc)
    {
    }

    #endregion

    #region Properties
    /// <summary>
    /// ID takes two bytes at offset 4, so Name starts at offset 6.
    /// </summary>
    [Column("ID", 100, 1)]
    public UInt16 ID
    {
      get
      {
        return DataBlock.GetUInt16(4);
      }
      set
      {
        DataBlock.SetUInt16(4, value);
      }
    }

    /// <summary>
    /// Name takes the 42 bytes from offset 6 to 47.
    /// </summary>
    [Column("Name", 300, 2),
    Modifier(typeof(string), "", 1, 20)]
    public String Name
    {
      get
      {
        return DataBlock.GetString(6, 42, TextEncoding);
      }
      set
      {
        DataBlock.SetString(6, value, 42, TextEncoding);
      }
    }
    #endregion

    #region Runtime Properties
    [Visible(false, false)]
    public ArrayList ChannelTests
    {
      get { return mChannelTests; }
      // Assigning null here is allowed by SaveChild, which simply skips a null list.
      set { mChannelTests = value; }
    }
    
    [Visible(false, false)]
    public ArrayList SystemTests
    {
      get { return mSystemTests; }
      set { mSystemTests = value; }
    }
    #endregion

    #region Visible Properties
    [Visible(false)]
    public override AvType.BlockType BlockType
    {
      get
      {
        return AvType.BlockType.Location;
      }
    }
    #endregion

    #region Abstract Methods Overrides
    protected override void LoadChild(BlockReader br)
    {
      // The next block is only peeked at, and the child's own Load call then reads it. The loop
      // ends at end of input, when the peek returns null, or at the first block of another type.
      mChannelTests.Clear();
      for (Block b = br.PeekNextBlock(); b != null && b.Type == (int)AvType.BlockType.ChannelTest; b = br.PeekNextBlock())
      {
        mChannelTests.Add(new AvChannelTest(TextEncoding));
        ((AvChannelTest) mChannelTests[mChannelTests.Count - 1]).Load(br);
      }
      mSystemTests.Clear();
      // This loop resumes where the channel-test loop stopped. System tests are therefore
      // collected only if they follow all channel tests, and a ChannelTest block that appears
      // after a SystemTest ends loading here.
      for (Block b = br.PeekNextBlock(); b != null && b.Type == (int)AvType.BlockType.SystemTest; b = br.PeekNextBlock())
      {
        mSystemTests.Add(new JalsaFenTest(TextEncoding));
        ((JalsaFenTest) mSystemTests[mSystemTests.Count - 1]).Load(br);
      }
    }

    protected override void SaveChild(BlockStream bs)
    {
      if (mChannelTests != null)
      {
        for (int i = 0; i < mChannelTests.Count; i++)
        {
          ((AvChannelTest) mChannelTests[i]).Save(bs);
        }
      }

      if (mSystemTests != null)
      {
        for (int i = 0; i < mSystemTests.Count; i++)
        {
          ((JalsaFenTest) mSystemTests[i]).Save(bs);
        }
      }
    }

    public override JalsaFenData CreateNewInstance()
    {
      return new AvLocation(TextEncoding);
    }

    public override JalsaFenData Clone(JalsaFenData sdOld, bool recursive, BlockStream bs)
    {
      sdOld = base.Clone(sdOld, recursive, bs);

      // For a shallow clone, the child lists are left as the base clone set them.
      if (!recursive)
        return sdOld;

      // copy arraylists
      ((AvLocation) sdOld).mChannelTests = JalsaFenData.CloneArray(mChannelTests, recursive, bs);
      ((AvLocation) sdOld).mSystemTests = JalsaFenData.CloneArray(mSystemTests, recursive, bs);

      return sdOld;
    }

    #endregion
  }
}
