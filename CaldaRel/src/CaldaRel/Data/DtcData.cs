/*
 * Holds a numeric DtcHexNumber and three strings; Clear resets them to zero and empty strings, and
 * Clone copies them field by field.
 */
using System;


namespace CaldaRel.Data
{
    public class DtcData : ICloneable
    {
        public int DtcHexNumber=0;

        /// <summary>
        /// The three strings start as null and stay null until they are assigned or Clear sets them
        /// to empty.
        /// </summary>
        public string DtcName;

        public string DtcCodeForDisplay;

        public string ImgName;

        public void Clear()
        {
            DtcHexNumber = 0;
            DtcName = "";
            DtcCodeForDisplay = "";
            ImgName = "";
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
