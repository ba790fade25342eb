namespace CaldaRel.Data
{
    public enum ByteOrder
    {
        LITTLE_EBDIAN,
        BIG_ENDIAN,
        LittleEndian = LITTLE_EBDIAN,
    }
}
