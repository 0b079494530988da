namespace Com.ValmeRix.Timing.Misc
{
    public static class Math_Ex
    {
        /// <summary>The value held within min and max.</summary>
        public static int Clamp(int min, int value, int max) { return value < min ? min : value > max ? max : value; }
    }
}
