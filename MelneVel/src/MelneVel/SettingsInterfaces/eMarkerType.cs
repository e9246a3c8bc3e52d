/*
 * Lists seven marker kinds, numbered zero to six in declaration order.
 */
namespace MelneVel.SettingsInterfaces
{
	public enum eMarkerType
	{
        H1, H2, V1, V2, FM, Tilt, CoherentDistortion
	}
}
