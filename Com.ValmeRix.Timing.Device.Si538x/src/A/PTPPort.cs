namespace Com.ValmeRix.Timing.EJA.U7
{
    /// <summary>
    /// The port of a PTP device, by its number.
    /// </summary>
    public class PTPPort
    {
        public readonly int Port_Number;

        public PTPPort(int port_number)
        {
            Port_Number = port_number;
        }
    }
}
