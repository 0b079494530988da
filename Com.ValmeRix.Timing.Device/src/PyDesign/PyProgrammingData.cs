/*
 * Holds generated programming images keyed by file ID, along with calculated plans per bank, and
 * writes the images to disk. Save_All walks every key of Data and every enumerated save format
 * that the flags allow, skipping entries whose name matches one looked-up string. It builds each
 * path from the directory, the prefix and the subclass's Filename. It then passes each one to
 * Save, which fetches the bytes and writes them through PyDesignUtils.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public abstract class PyProgrammingData<TFileID> : IPyProgrammingData
        where TFileID : struct
    {
        #region Public Methods
        protected PyProgrammingData()
        {
        }
        public abstract string Filename(TFileID file_id, PyProgrammingFileSaveFormat file_format);


        public void Save(TFileID burnfile_type,PyProgrammingFileSaveFormat format,string filename)
        {
            var data = Data.QZ(burnfile_type);
            // A null lookup result is rejected with an ArgumentException that names the ID, before
            // any file is written.
            if(data == null)
                throw new ArgumentException(string.Format(A.LN.ZZ(10967),burnfile_type));

            PyDesignUtils.Save_Programming_File(data,format,filename);
        }

        public void Save_All(string directory,
                              PyProgrammingFileSaveFormat formats = PyProgrammingFileSaveFormat.All,
                              string filename_prefix = "",
                              bool create_folder_if_does_not_exist = false)
        {
            // The directory is checked once, up front. Without create_folder_if_does_not_exist, a
            // missing directory throws before any file is written.
            if (!Directory.Exists(directory))
            {
                if (create_folder_if_does_not_exist) Directory.CreateDirectory(directory);
                else throw new Exception(A.LN.ZZ(11034) + directory + A.LN.ZZ(11049));
            }

            foreach (var bfn in Data.Keys)
            {
                var fid = bfn;
                if (fid.ToString() == A.LN.ZZ(11080)) continue;
                foreach (var df in A.IBL.WF<PyProgrammingFileSaveFormat>())
                {
                    if (df.ToString() == A.LN.ZZ(11080)) continue;
                    // formats works as a bit mask: a format is written only when all of its bits
                    // are set in it. Passing two formats therefore yields two files per file ID.
                    if (!formats.HasFlag(df)) continue;
                    // filename_prefix is added to the file name only, not to the directory.
                    var fn = Path.Combine(directory, filename_prefix + Filename(fid, df));
                    Save(fid, df, fn);
                }
            }
        }
        #endregion


        #region Fields
        public readonly Dictionary<TFileID,byte[]> Data = new Dictionary<TFileID, byte[]>();
        public readonly Dictionary<PyBank,PyCalcPlanResult> Plans = new Dictionary<PyBank, PyCalcPlanResult>();
        #endregion
    }
}
