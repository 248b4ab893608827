using System;


/// <summary>
/// Defines the Photon Cloud regions currently supported. Used with ConnectToRegion or AppSettings, etc.
/// </summary>
public enum CloudRegionCode
{
    /// <summary>
    /// Values are explicit, and 4 belongs to none at the end, so declaration order does not match
    /// numeric order.
    /// </summary>
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 5,
    usw = 6, // West US
    sa = 7, // South America
    cae = 8, // Canada (east)
    kr = 9, // South Korea
    /// <summary>
    /// The @ prefix lets the keyword "in" serve as a member name.
    /// </summary>
    @in = 10, // India
    none = 4, // no region selected
};


/// <summary>
/// Flags for Photon Cloud Regions (used for region white/black-listing).
/// </summary>
[Flags]
public enum CloudRegionFlag
{
    /// <summary>Europe, Amsterdam.</summary>
    eu = 0x1,

    /// <summary>USA, East.</summary>
    us = 0x2,

    /// <summary>Asia, Singapore.</summary>
    asia = 0x4,

    /// <summary>Japan, Tokyo.</summary>
    jp = 0x8,

    /// <summary>Australia, Melbourne.</summary>
    au = 0x10,

    /// <summary>USA, West (San Jose).</summary>
    usw = 0x20,

    /// <summary>South America, Sao Paulo.</summary>
    sa = 0x40,

    /// <summary>Canada, East (Montreal).</summary>
    cae = 0x80, // Canada (east)

    /// <summary>South Korea, Seoul.</summary>
    kr = 0x100, // South Korea

    /// <summary>India, Chennai.</summary>
    @in = 0x200, // India
}
