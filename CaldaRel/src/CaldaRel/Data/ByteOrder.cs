/*
 * Two byte orders; LITTLE_ENDIAN is zero, so it is the default value.
 */
namespace CaldaRel.Data
{
    public enum ByteOrder
    {
        LITTLE_ENDIAN,
        BIG_ENDIAN,
    }
}
