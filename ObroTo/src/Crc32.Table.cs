namespace ObroTo
{
	public partial class Crc32
	{
		/// <summary>
		/// Fills the 256-entry lookup table of the reflected CRC-32 polynomial Seed.
		/// </summary>
		private static void InitializeTable()
		{
			msCrcTable = new uint[Crc32TableLength];
			for (uint i = 0; i < Crc32TableLength; i++)
			{
				uint entry = i;
				for (int bit = 0; bit < 8; bit++)
				{
					entry = ((entry & 1) != 0) ? (entry >> 1) ^ Seed : (entry >> 1);
				}
				msCrcTable[i] = entry;
			}
		}
	}
}
