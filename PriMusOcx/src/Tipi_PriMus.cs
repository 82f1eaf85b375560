/*
 * Enumerations exposed through the control's COM type library, each with a fixed Guid; members
 * count up from zero in declared order, so reordering them changes their values.
 */
using System.Runtime.InteropServices;

namespace PriMusOcx
{
    [GuidAttribute("95C21E94-0396-4BA2-A534-873B4EFED7AB")]
    public enum TxActiveFormBorderStyle
    {
        afbNone,
        afbSingle,
        afbSunken,
        afbRaised
    }

    [GuidAttribute("728AFF8B-BF5F-4CD0-8249-870E06CA2099")]
    public enum TxMouseButton
    {
        mbLeft,
        mbRight,
        mbMiddle
    }

    [GuidAttribute("ED907EAA-40FB-4AB8-844E-13C385053334")]
    public enum TxPrintScale
    {
        poNone,
        poProportional,
        poPrintToFit
    }
}
