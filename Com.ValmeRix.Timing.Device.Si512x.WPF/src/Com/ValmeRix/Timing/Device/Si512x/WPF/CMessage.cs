using System.Text;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// A plain-text message built a line at a time (the power tooltip of the Si512x wizard).
    /// </summary>
    public class CMessage
    {
        private readonly StringBuilder sb = new StringBuilder();

        public void P(string format, params object[] args)
        {
            sb.AppendLine(args.Length == 0 ? format : string.Format(format, args));
        }

        public void NL()
        {
            sb.AppendLine();
        }

        public override string ToString()
        {
            return sb.ToString().TrimEnd();
        }
    }
}
