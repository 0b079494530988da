/*
 * Bit flags naming which of a rectangle's position and size values apply.
 */
using System;

namespace Com.ValmeRix.WinForms
{
    [Flags]
    public enum Geometry
    {
        Width           = 0x01,
        Height          = 0x02,
        Top             = 0x04,
        Left            = 0x08,

        /// <summary>
        /// Composites OR the bits, e.g. Size is 0x03 and All 0x0F.
        /// </summary>
        Size            = Width | Height,
        Location        = Top | Left,
        All             = Top | Left | Width | Height,
    }
}
