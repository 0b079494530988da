using System;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    /// <summary>
    /// class to handle files containing bytes that need to be
    /// read/saved
    /// </summary>
    [Serializable()]
    public class Bytes
    {
        /// <summary>
        /// bytes byte[]
        /// array of bytes representing this object's data
        /// </summary>
        private byte[] m_bytes;

        //##################################################################################
        #region Constructors
        /// <summary>
        /// Bytes
        /// </summary>
        public Bytes()
        {
        }
        #endregion
        //##################################################################################
        //##################################################################################
        #region Properties
        /// <summary>
        /// bytes byte[]
        /// array of bytes representing this object's data
        /// </summary>
        public byte[] bytes
        {
            get { return m_bytes; }
            set { m_bytes = value; }
        }
        #endregion
        //##################################################################################
        //##################################################################################
        #region Methods

        /// <summary>
        /// open
        /// open the file, reading all bytes
        /// </summary>
        /// <param name="pathname">pathname</param>
        public void open(string pathname)
        {
            // The stream is closed in finally even if reading throws, so the file is never left
            // locked.
            FileStream fs = null;
            try
            {
                fs = new FileStream(pathname, FileMode.Open, FileAccess.Read);
                // The buffer is sized from the stream length; files over 2 GB overflow the int
                // cast.
                m_bytes = new byte[fs.Length];
                // A single Read call may return fewer bytes than asked; count is not checked, so
                // the tail of m_bytes can stay zero.
                int count = fs.Read(m_bytes, 0, (int)fs.Length);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// open
        /// open the file, reading all bytes
        /// </summary>
        /// <param name="fs">fs</param>
        public void open(Stream fs)
        {
            // This overload closes the caller's stream when done, so the stream cannot be reused
            // afterwards. It must support Length, which means it must be seekable.
            try
            {
                // Reading starts at the current position but the buffer is sized to the whole
                // length, so the stream should be at position zero.
                m_bytes = new byte[fs.Length];
                int count = fs.Read(m_bytes, 0, (int)fs.Length);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// save
        /// save all member bytes in specified file
        /// </summary>
        /// <param name="pathname">pathname</param>
        public void save(string pathname)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file. A null m_bytes throws at Write, and
                // the empty file is still left behind.
                fs = new FileStream(pathname, FileMode.Create);
                fs.Write(m_bytes, 0, m_bytes.Length);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
        #endregion
    }

}
