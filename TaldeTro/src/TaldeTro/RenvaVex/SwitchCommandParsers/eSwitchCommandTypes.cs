/*
 * Names the switch command type numbers, where every member after None and OldSwitchPositions is
 * 0x8000 plus a small offset.
 */
namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public enum eSwitchCommandTypes
    {
        None=0,
        OldSwitchPositions=1,
        /// <summary>
        /// For example, 0x8000 plus 1 gives 32769, and the offsets run from 1 to 10.
        /// </summary>
        GetCurrentRPTPNumber=(0x8000+1),
        GetMaxNumberOfRPTP=(0x8000+2),
        SetWinkSwitchStatus=(0x8000+3),
        ClearRPTP=(0x8000+4),
        SetRPTPExclusivly=(0x8000+5),
        ToggleRPTP=(0x8000+6),
        AddRPTPToSelection=(0x8000+7),
        GetListOfSelectedRPTP = (0x8000 + 8),
        GetListOfAvailableRPTP = (0x8000 + 9),
        AT160xSequenceModeActivation = (0x8000 + 10)
    }
}
