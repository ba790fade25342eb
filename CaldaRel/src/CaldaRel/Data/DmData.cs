/*
 * Describes one data item: its ID, name, unit, decimals, value limits, chart settings, a table of
 * display texts keyed by int, and a list of int ranges. Clone makes a copy with its own
 * PatternDisplay dictionary, and Clear resets fields in place. ConvertValueToPatternDisplayID maps
 * a raw value to the Minimum of the first range that accepts it. DTC_EncodeType is static, so a
 * single value is shared by every instance.
 */
using System;
using System.Collections.Generic;
using CommonLib.CaldaRel.Utilities;
namespace CaldaRel.Data
{
    public class DmData:ICloneable
    {
        /// <summary>
        /// If src ecu is measure ecu
        /// ID is pid
        /// If src ecu is DTC ecu
        /// ID show how many dtc is suport 
        /// 0 is surpport <1 dtcs>  1 is suport <4 dtcs>
        /// </summary>
        public static int DTC_EncodeType = DtcEncodeType.Original;
       /// <summary>
       /// maybe pid or dtc supportcode
       /// </summary>
        public uint ID=0;
        public string Name ="";
        public uint NumberOfDecimals=0;
        public string Unit="";
        public Dictionary<int,string> PatternDisplay = new Dictionary<int,string>();
        public bool SupportChart=false;
        public string ShortName ="";
        public Double MinValue=0;
        public Double MaxValue=0;
        public Double ScaleInterval=0;
        public string ChartDisplayText="";
        public Double MultipleRate=1.0;
        public string GroupName="";

        /// <summary>
        /// ConvertValueToPatternDisplayID tests the ranges in list order, so when ranges overlap,
        /// the earlier one decides.
        /// </summary>
        public List<Range<int>> RangeList = new List<Range<int>>();
                
        public object Clone()
        {
            DmData clonedata = new DmData();
            clonedata.ID = this.ID;
            clonedata.Name = this.Name;
            clonedata.NumberOfDecimals = this.NumberOfDecimals;
            clonedata.Unit = this.Unit;
            // A new dictionary with the same entries, so adding or removing entries on the clone
            // leaves the original's map unchanged. The string values are shared, but strings are
            // immutable and cannot change through either copy.
            clonedata.PatternDisplay = new Dictionary<int, string> (this.PatternDisplay);
            clonedata.SupportChart = this.SupportChart;
            clonedata.ShortName = this.ShortName;
            clonedata.MinValue=this.MinValue;
            clonedata.MaxValue=this.MaxValue;
            clonedata.ScaleInterval=this.ScaleInterval;
            clonedata.ChartDisplayText=this.ChartDisplayText;
            clonedata.MultipleRate=this.MultipleRate;
            clonedata.GroupName=this.GroupName;
            clonedata.RangeList = new List<Range<int>>(this.RangeList);
            return clonedata;
        }

        public void Clear()
        {
            ID=0;
            Name ="";
            NumberOfDecimals=0;
            Unit="";
            // Empties the existing dictionary instead of replacing it, so every holder of this
            // same dictionary sees it emptied, while an earlier clone keeps its own entries.
            PatternDisplay.Clear();
            RangeList.Clear();
            SupportChart=false;
            ShortName ="";
            MinValue=0;
            MaxValue=0;
            ScaleInterval=0;
            ChartDisplayText="";
            MultipleRate=1.0;
            GroupName="";
        }

        /// <summary>
        /// Returns the Minimum of the first range whose ContainsValue(val) is true, or -1 when none
        /// is, including when the list is empty. For example, if the first range accepting 12 has
        /// Minimum 10, the result is 10.
        /// </summary>
        public int ConvertValueToPatternDisplayID(int val)
        {
            foreach (var Iterator in RangeList)
            {
                if (Iterator.ContainsValue(val))
                {
                    return Iterator.Minimum;
                }
            }
            return -1;
        }
    }
}
