/*
 * Holds four integer fields, EcuID, BlockLength, StartPosition and DataLength, with a reset, a
 * copy and a Dispose.
 */
using System;

namespace CaldaRel.Data
{
    public  class EcuDecoder:ICloneable,IDisposable
    {
        public UInt32 EcuID;
		public Int32 BlockLength;
		public Int32 StartPosition;
		public Int32 DataLength;

        public void Clear()
        {
            this.EcuID=0;
		    this.BlockLength=0;
	        this.StartPosition=0;
		    this.DataLength=0;
        }

        public object Clone()
        {
            // Every field is a value type, so the memberwise copy is fully independent of the
            // original.
            return this.MemberwiseClone();
        }

        public void Dispose()
        {        
            // Dispose zeroes the four fields, exactly as Clear does, and releases nothing else.
            this.EcuID=0;
            this.BlockLength=0;
            this.StartPosition=0;
            this.DataLength=0;
        }
    }
}
