/*
 * Holds a major and minor version number, shown as "Major.2,Minor.5".
 */
namespace Com.ValmeRix.Timing.Device.Misc
{
    public struct MajorMinorVersion
    {
        public int Major;
        public int Minor;

        public override string ToString()
        {
            return string.Format("Major.{0},Minor.{1}", this.Major, this.Minor);
        }
    }
}
