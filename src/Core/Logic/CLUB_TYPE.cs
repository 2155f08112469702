namespace Core.Logic
{
    /// <summary>
    /// Club types in the order DefaultClubKeyName lists them: drivers, then woods, then irons and
    /// wedges, so callers compare values as ranges (up to DRIVER8 a driver, up to WOOD8 a wood).
    /// </summary>
    public enum CLUB_TYPE
    {
        UNDEFINED,
        DRIVER1,
        DRIVER2,
        DRIVER3,
        DRIVER4,
        DRIVER5,
        DRIVER6,
        DRIVER7,
        DRIVER8,
        WOOD1,
        WOOD2,
        WOOD3,
        WOOD4,
        WOOD5,
        WOOD6,
        WOOD7,
        WOOD8,
        IRON1,
        IRON2,
        IRON3,
        IRON4,
        IRON5,
        IRON6,
        IRON7,
        IRON8,
        PW1,
        PW2,
        GW1,
        GW2,
        SW1,
        SW2,
        LW1,
        LW2
    }
}
