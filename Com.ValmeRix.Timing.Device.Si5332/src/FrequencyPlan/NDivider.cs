/*
 * Describes an N divider in the Si5332 frequency plan. It is a plan divider whose two constructors
 * both set its base name to "N". On top of that it carries a flag to force it into use and two
 * spread-spectrum settings, a current one and a backup. Each setting is a step size and a number
 * of steps, both held as rational fractions. XML serialization places the type in a fixed
 * namespace.
 */
using System;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    #region ==== NDivider ====

    [Serializable]
    [XmlType(Namespace = "http://www.valmerix.example/timing/Si5332")]
    public class NDivider : Si5332FreqPlanDivider
    {
        /// <summary>
        /// The parameterless form is the one XmlSerializer needs to rebuild the object; it still
        /// sets the name, because Base_Name reads only the backing property.
        /// </summary>
        public NDivider()
        {
            this._Base_Name = "N";
        }

        public NDivider(Si5332Design design, int i) : base(design, i)
        {
            this._Base_Name = "N";
        }

        #region ==== Properties (public) ====

        public bool Force_Used { get; set; }

        /// <summary>
        /// Null until a caller assigns it; nothing in this class fills it in.
        /// </summary>
        public SpreadSpectrumInfo SS_Info { get; set; }

        public SpreadSpectrumInfo Backup_SS_Info { get; set; }

        #endregion

        #region ==== SpreadSpectrumInfo ====

        /// <summary>
        /// A plain holder with no checks: either value may be null or any fraction the caller sets.
        /// </summary>
        public class SpreadSpectrumInfo
        {
            public SpreadSpectrumInfo()
            {
            }

            #region ---- Fields ----

            RationalFraction step_size;
            RationalFraction number_of_steps;

            #endregion

            #region ==== Propreties (public) ====

            public RationalFraction Step_Size
            {
                get { return this.step_size; }
                set { this.step_size = value; }
            }

            public RationalFraction Number_Of_Steps
            {
                get { return this.number_of_steps; }
                set { this.number_of_steps = value; }
            }

            #endregion        
        }    

        #endregion
    }

    #endregion
}
