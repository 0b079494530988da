/*
 * Status event data; adds nothing to the inherited Value and Message.
 */
namespace A
{
    public class StatusEventArgs : ProgressMessageEventArgs
    {
        public StatusEventArgs()
        {
            
        }
    }
}
