/*
 * Serves as the shared base for Si5332 plan dividers. It keeps a backup value alongside the
 * inherited Value and supplies Base_Name from a protected backing property. Subclass constructors,
 * Set_Base_Name or Assign_Divider_Name fill that property in. ToString writes a multi-line report:
 * an unused divider shows only "Not Used". Otherwise the report gives one value, or two profile
 * values if any output it feeds uses FSel, and then lists each output with its frequency error.
 */
using System.Xml.Serialization;
using System.Linq;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    public abstract class Si5332FreqPlanDivider : OutputDivider<Si5332Design, Si5332ClockOutputConfig>
    {
        protected Si5332FreqPlanDivider()
        {
        }

        protected Si5332FreqPlanDivider(Si5332Design design,
                                int i)
            :
            base(design, i)
        {
        }

        #region ---- Fields ----

        /// <summary>
        /// Printed as the profile 1 value whenever an output fed by this divider has FSel enabled.
        /// </summary>
        private RationalFraction _Backup_Value;

        public RationalFraction Backup_Value
        {
            get { return this._Backup_Value; }
            set { this._Backup_Value = value; }
        }

        #endregion

        public override string ToString()
        {
            MultiLineString str = new MultiLineString();
            str.AddLine("{0}:", this.Name);

            if (!this.Is_Used)
            {
                str.AddLine("\tNot Used");
            }
            else
            {
                // The two-profile layout applies to the whole divider as soon as any one of its
                // outputs has FSel enabled.
                if (this.Outputs.Any(o => o.Is_FSel_Enabled))
                {
                    str.AddLine("\tForced Profile Divider");
                    // "X" is printed in place of a value that has not been set.
                    str.AddLine("\t\tProfile 0 Value = {0}", this.Value == null ? "X" : this.Value.ToDividerString());
                    str.AddLine("\t\tProfile 1 Value = {0}", this.Value == null ? "X" : this.Backup_Value.ToDividerString());
                }
                else
                {
                    str.AddLine("\tValue = {0}", this.Value == null ? "X" : this.Value.ToDividerString());
                }

                foreach (var clockConfig in this.Outputs)
                {
                    if (clockConfig.Is_FSel_Enabled)
                    {
                        var profile0Marker = string.Empty;
                        var profile1Marker = string.Empty;

                        // Markers stay empty unless the output takes its profile from the FSEL
                        // register. In that case a forced profile of 0 marks profile 0, and any
                        // other result marks profile 1.
                        if (clockConfig.Use_FSEL_Register)
                        {
                            if (Si5332Utils.Get_Forced_Profile(this.Design, clockConfig) == 0)
                            {
                                profile0Marker = " (Forced)";
                                profile1Marker = "";
                            }
                            else
                            {
                                profile0Marker = "";
                                profile1Marker = " (Forced)";
                            }
                        }

                        str.AddLine("\t\t{0}:", clockConfig.Name);
                        str.AddLine("\t\t\tProfile 0 = {0}{1}", clockConfig.ToStringWithError(), profile0Marker);
                        // The profile 1 frequency comes from the output's FSel clock, not from the
                        // output itself.
                        str.AddLine("\t\t\tProfile 1 = {0}{1}", clockConfig.FSel_Clock.ToStringWithError(), profile1Marker);
                    }
                    else
                    {
                        str.AddLine("\t\t{0} : {1}", clockConfig.Name, clockConfig.ToStringWithError());
                    }
                }
            }

            return str.ToString();
        }

        #region ==== Properties (public) ====

        /// <summary>
        /// Stays null until a constructor or Set_Base_Name assigns it.
        /// </summary>
        protected string _Base_Name { get; set; }
        public override string Base_Name { get { return _Base_Name; } }

        #endregion

        #region ---- Functions (internal) ----

        /// <summary>
        /// Replaces whatever name a constructor set; Assign_Divider_Name forwards here.
        /// </summary>
        internal void Set_Base_Name(string baseName)
        {
            this._Base_Name = baseName;
        }

        // The name the output-divider planner calls it by.
        internal void Assign_Divider_Name(string name) => Set_Base_Name(name);


        #endregion
    }
}
