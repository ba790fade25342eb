/*
 * Holds one absorber mode with its extend and compress values; the mode is fixed by the
 * constructor and only the two integers can change afterwards. Every accessor is marked
 * Synchronized, so each call locks on the instance itself.
 */
namespace CommonLib.CaldaRel.Data
{
    public class AbsorberSetting
    {
        private int mExtendValue;
        private int mCompressValue;
        private AbsorberMode mMode;
        private AbsorberPosition mPos;

        public AbsorberSetting(AbsorberMode mode)
        {
            this.mMode = mode;
        }

        public int ExtendValue
        {
            // Each accessor takes the instance lock only for its own call, so a read followed by a
            // write from one caller is not atomic as a pair.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this.mExtendValue; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this.mExtendValue = value; }
        }

        public int CompressValue
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this.mCompressValue; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this.mCompressValue = value; }
        }

        public AbsorberMode Mode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this.mMode; }
        }
    }
}
