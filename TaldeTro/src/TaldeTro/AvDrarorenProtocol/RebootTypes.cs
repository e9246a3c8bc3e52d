/*
 * Lists reboot kinds as byte-sized codes, with Unknown at zero.
 */
namespace TaldeTro.AvDrarorenProtocol
{
	public enum RebootTypes
	{ 
		Unknown = 0x00,
		System = 0x55,
		Application = 0xaa,
        NetConfigCommit = 0x88
	}
}
