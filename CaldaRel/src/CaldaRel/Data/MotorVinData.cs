/*
 * Holds an integer EcuID and six strings for one module and vehicle entry, with a reset, a copy
 * and a Dispose.
 */
using System;

namespace CaldaRel.Data
{
    public class MotorVinData:ICloneable,IDisposable
    {
        public UInt32 EcuID;
		public string ModuleCode;
		public string Brand;
		public string VehicleName;
		public string VehicleID;
		public string MultipleLangID;
		public string  ImgName;

        public void Clear()
        {
            this.EcuID = 0;
            this.ModuleCode = "";
		    this.Brand="";
		    this.VehicleName="";
		    this.VehicleID="";
		    this.MultipleLangID="";
		    this.ImgName="";
        }

        public object Clone()
        {
            // Copies field by field; the strings are shared but immutable, so each copy changes
            // independently.
            return this.MemberwiseClone();
        }

        public void Dispose()
        {
            this.EcuID=0;
            // Unlike Clear, which leaves empty strings, Dispose sets every string to null, so code
            // that reads an instance after Dispose must allow for null.
            this.ModuleCode=null;
            this.Brand=null;
            this.VehicleName=null;
		    this.VehicleID=null;
		    this.MultipleLangID=null;
		    this.ImgName=null;
        }

    }
}
