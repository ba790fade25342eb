/*
 * Supplies fixed default extend and compress values for the front and rear absorber in three
 * modes, comfortable, normal and sport, plus an allowed Min to Max range for each of those twelve
 * settings. The defaults are readonly, while the ranges are public fields that can be swapped for
 * new AbsorberRange objects. Dispose drops only the ranges.
 */
using System;

namespace CommonLib.CaldaRel.Melsazo
{
    /// <summary>
    /// 掃描可調式後避震比例對應值數字下限與上限範圍
    /// </summary>
    public class AbsorberRange
    {
        /// <summary>
        /// The constructor does not check that Min is at most Max; both values are fixed once set.
        /// </summary>
        public AbsorberRange(int Min, int Max)
        {
            this.Min = Min;
            this.Max = Max;
        }

        public int Min { get; }

        public int Max { get; }
    }
    /// <summary>
    /// 掃描可調式後避震設定預設值與範圍
    /// </summary>
    public class AbsorberDefaultValue : IDisposable
    {
        // 舒適
        public readonly int ComfortableFrontExtendDefaultValue = 90;
        /// <summary>
        /// Comfortable defaults sit inside the 60 to 95 range below; rear compress 95 equals its
        /// upper bound.
        /// </summary>
        public readonly int ComfortableFrontCompressDefaultValue = 80;
        public readonly int ComfortableRearExtendDefaultValue = 90;
        public readonly int ComfortableRearCompressDefaultValue = 95;

        // 一般
        public readonly int NormalFrontExtendDefaultValue = 50;
        /// <summary>
        /// Normal rear extend 20 equals the lower bound of its 20 to 80 range.
        /// </summary>
        public readonly int NormalFrontCompressDefaultValue = 75;
        public readonly int NormalRearExtendDefaultValue = 20;
        public readonly int NormalRearCompressDefaultValue = 70;

        // 運動
        public readonly int SportFrontExtendDefaultValue = 10;
        /// <summary>
        /// Sport defaults all lie within the 0 to 30 range.
        /// </summary>
        public readonly int SportFrontCompressDefaultValue = 15;
        public readonly int SportRearExtendDefaultValue = 10;
        public readonly int SportRearCompressDefaultValue = 15;

        // 下限與上限的個別值從Config 檔來取得，並非在這裡硬編碼，預設為DemoCar

        public AbsorberRange ComfortableFrontExtendRangeValue = new AbsorberRange(60, 95);
        public AbsorberRange ComfortableFrontCompressRangeValue = new AbsorberRange(60, 95);
        public AbsorberRange ComfortableRearExtendRangeValue = new AbsorberRange(60, 95);
        public AbsorberRange ComfortableRearCompressRangeValue = new AbsorberRange(60, 95);

        /// <summary>
        /// The normal range overlaps the comfortable one between 60 and 80, so a value there fits
        /// both modes.
        /// </summary>
        public AbsorberRange NormalFrontExtendRangeValue = new AbsorberRange(20, 80);
        public AbsorberRange NormalFrontCompressRangeValue = new AbsorberRange(20, 80);
        public AbsorberRange NormalRearExtendRangeValue = new AbsorberRange(20, 80);
        public AbsorberRange NormalRearCompressRangeValue = new AbsorberRange(20, 80);

        public AbsorberRange SportFrontExtendRangeValue = new AbsorberRange(0, 30);
        public AbsorberRange SportFrontCompressRangeValue = new AbsorberRange(0, 30);
        public AbsorberRange SportRearExtendRangeValue = new AbsorberRange(0, 30);
        public AbsorberRange SportRearCompressRangeValue = new AbsorberRange(0, 30);

        /// <summary>
        /// After Dispose every range field is null, so reading Min or Max from one throws
        /// NullReferenceException; the readonly defaults stay usable and a second call changes
        /// nothing further.
        /// </summary>
        public void Dispose()
        {
            this.ComfortableFrontExtendRangeValue = null;
            this.ComfortableFrontCompressRangeValue = null;
            this.ComfortableRearExtendRangeValue = null;
            this.ComfortableRearCompressRangeValue = null;

            this.NormalFrontExtendRangeValue = null;
            this.NormalFrontCompressRangeValue = null;
            this.NormalRearExtendRangeValue = null;
            this.NormalRearCompressRangeValue = null;

            this.SportFrontExtendRangeValue = null;
            this.SportFrontCompressRangeValue = null;
            this.SportRearExtendRangeValue = null;
            this.SportRearCompressRangeValue = null;
        }
    }
}
