/*
 * A mutable pair of double values, X and Y, created empty and filled through its setters.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class ChartDataRecord
    {
        private double x;
        private double y;

        public ChartDataRecord()
        {
        }

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
    }
}
