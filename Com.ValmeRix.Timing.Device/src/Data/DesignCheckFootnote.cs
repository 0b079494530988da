/*
 * Holds a design-check message with its number; both are set once in the constructor and cannot be
 * changed from outside.
 */
namespace Com.ValmeRix.Timing.Device.Data
{
    public class DesignCheckFootnote
    {
        private string m_Message;
        private int m_Number;

        public DesignCheckFootnote(string message, int number)
        {
            this.Message = message;
            this.Number = number;
        }

        public string Message { get { return m_Message; } private set { m_Message = value; }}

        public int Number { get { return m_Number; } private set { m_Number = value; } }
    }
}
