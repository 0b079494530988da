/*
 * Adds convenience draws on top of Random, seeded from the current thread, the tick count and the
 * clock.
 */
using System;
using System.Threading;

namespace A
{
    public class RandomEx : Random
    {
        public RandomEx()
            : base(CreateSeed())
        {
        }

        public static int CreateSeed()
        {
            // Addition binds tighter than &, so the sum is ANDed with DateTime.Now.Ticks and
            // masked to 31 bits, keeping it non-negative for Convert.ToInt32.
            return Convert.ToInt32((long)(100000 * Thread.CurrentThread.GetHashCode()) + (long)Environment.TickCount & DateTime.Now.Ticks & 2147483647L);
        }

        public bool NextBool()
        {
            // An exact 0.5 counts as false.
            return NextDouble() > 0.5;
        }

        public double NextInRange(double minimum, double maximum)
        {
            return minimum + (maximum - minimum) * NextDouble();
        }

        /// <summary>
        /// The value is rounded down, so maximum itself is never returned. For example,
        /// NextInt(0, 10) gives 0 to 9.
        /// </summary>
        public int NextInt(int minimum, int maximum)
        {
            return (int)Math.Floor(NextInRange(minimum, maximum));
        }

        public uint NextUInt(uint minimum, uint maximum)
        {
            return (uint)NextInRange(minimum, maximum);
        }

        public byte NextByte()
        {
            // Next excludes its upper bound, so results run from 0 to 254.
            return (byte)Next(0, 255);
        }
    }
}
