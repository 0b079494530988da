/*
 * Keeps a design's spread spectrum configs in a BindingList and passes device writes and
 * post-deserialization relinking on to each config in list order.
 */
using Com.ValmeRix.Timing.Device.Si5332.IO;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    public class Si5332SpreadSpectrumConfigList: BindingList<Si5332SpreadSpectrumConfig>
    {
        public Si5332Design Design;

        #region Constructors

        public Si5332SpreadSpectrumConfigList()
        {

        }

        public Si5332SpreadSpectrumConfigList(Si5332Design design)
        {
            Design = design;
        }

        #endregion

        #region Serialization and Deserialization
        public void Write(Si5332EasyDUT edut)
        {
            foreach (var ss in Items)
            {
                ss.Write(edut);
            }
        }

        public void Post_Deserialize(Si5332Design design)
        {
            Design = design;
            // Design is stored on the list first, then each config is relinked to the same design.
            foreach (var ss in Items)
            {
                ss.Post_Deserealize(design);
            }
        }
        #endregion

        /// <summary>
        /// Returns the first config whose N_Divider_Name equals the given name, or null if none
        /// does.
        /// </summary>
        public Si5332SpreadSpectrumConfig Find_By_Name(string multisynth_name)
        {
            return Items.FirstOrDefault(n => n.N_Divider_Name == multisynth_name);
        }
    }
}
