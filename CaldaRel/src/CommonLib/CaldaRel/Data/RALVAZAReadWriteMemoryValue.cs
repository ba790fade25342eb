/*
 * Carries one set of values exchanged with device memory: two brightness levels, a valve mode, a
 * success flag and three auto-mode groups of RPM, TPS and delay time.
 */
namespace CommonLib.CaldaRel.Data
{
    public class RALVAZAReadWriteMemoryValue
    {
        public int SunModeBrightnessValue = 0;
        public int NightModeBrightnessValue = 0;
        public int ValveNormalOpenCloseMode = 0;
        public bool IsReadWriteOK = false;
        // Auto控制設定參數
        public int AutoMode1RPM;
        public float AutoMode1TPS;
        public int AutoMode1DelayTime;

        public int AutoMode2RPM;
        public float AutoMode2TPS;
        public int AutoMode2DelayTime;

        public int AutoMode3RPM;
        public float AutoMode3TPS;// 注意，最高單位為0.1
        public int AutoMode3DelayTime;

        /// <summary>
        /// Returns all thirteen fields to the same zero or false values they start with, so
        /// IsReadWriteOK also reads false until a new exchange sets it.
        /// </summary>
        public void Clear()
        {
            this.SunModeBrightnessValue = 0;
            this.NightModeBrightnessValue = 0;
            this.ValveNormalOpenCloseMode = 0;
            this.IsReadWriteOK = false;
            this.AutoMode1RPM = 0;
            this.AutoMode1TPS = 0.0f;
            this.AutoMode1DelayTime = 0;
            this.AutoMode2RPM = 0;
            this.AutoMode2TPS = 0.0f;
            this.AutoMode2DelayTime = 0;
            this.AutoMode3RPM = 0;
            this.AutoMode3TPS = 0.0f;// 注意，最高單位為0.1
            this.AutoMode3DelayTime = 0;
        }
    }
}
