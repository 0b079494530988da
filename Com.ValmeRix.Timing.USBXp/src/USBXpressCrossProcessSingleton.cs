/*
 * Keeps one open USBXpress handle per device index and routes reads, writes, queue checks and
 * flushes through it. A handle is opened lazily on the first call for its index and cached until
 * Close or Close_All flushes, closes and forgets it; any later call on that index opens it again.
 */
using System.Collections.Generic;

using Com.ValmeRix.Misc;

namespace Com.ValmeRix.Timing.USBXp
{
    /// <summary>
    /// Since the C# USBXpress DLL is a singleton in the same process,
    /// create another singleton for cross-process access
    /// </summary>
    public class USBXpressCrossProcessSingleton : Singleton<USBXpressCrossProcessSingleton>
    {
        /// <summary>
        /// Maps each device index to the handle returned by USBXpress.Open; an entry exists only
        /// while that handle is treated as open.
        /// </summary>
        private Dictionary<uint, System.IntPtr> m_dict = new Dictionary<uint, System.IntPtr>();


        /// <summary>
        /// Returns the cached handle or opens and caches a new one, so two Reads on index 0 call
        /// Open only once.
        /// </summary>
        private System.IntPtr get_int_ptr(uint index)
        {
            if (m_dict.ContainsKey(index))
            {
                return m_dict[index];
            }
            else
            {
                System.IntPtr ptr = USBXpress.Open(index);
                m_dict[index] = ptr;
                return ptr;
            }
        }

        public USBXpress.ReadResult Read(
            uint index,
            int num_bytes_to_read)
        {
            return USBXpress.Read(get_int_ptr(index), num_bytes_to_read);
        }

        public int Write(
            uint index,
            byte[] data,
            int num_bytes_to_write)
        {
            return USBXpress.Write(get_int_ptr(index), data, num_bytes_to_write);
        }

        public USBXpress.CheckRXQueueResult Check_RX_Queue(uint index)
        {
            return USBXpress.Check_RX_Queue(get_int_ptr(index));
        }

        public void Flush_Buffers(uint index, bool flush_transmit, bool flush_received)
        {
            USBXpress.Flush_Buffers(get_int_ptr(index), flush_transmit, flush_received);
        }

        public void Close(uint index)
        {
            // Closing an index that was never opened, or is already closed, does nothing.
            if (m_dict.ContainsKey(index))
            {
                System.IntPtr ptr = m_dict[index];
                USBXpress.Flush_Buffers(ptr);
                USBXpress.Close(ptr);
                m_dict.Remove(index);
            }
        }

        public void Close_All()
        {
            // Flush and close each have their own try block, so a failed flush still lets the
            // close run and one bad handle does not stop the rest.
            foreach (System.IntPtr v in m_dict.Values)
            {
                try
                {
                    USBXpress.Flush_Buffers(v);
                }
                catch (System.Exception ex)
                {
                    Programmer.Report_Exception("Exception during flush and close for handle 0x{0} : {1}", v, ex.Message);
                }
                try
                {
                    USBXpress.Close(v);
                }
                catch (System.Exception ex)
                {
                    Programmer.Report_Exception("Exception during close for handle 0x{0} : {1}", v, ex.Message);
                }
            }
            // Cleared after the loop, since removing entries inside the foreach would break the
            // enumeration.
            m_dict.Clear();
        }
    }
}
