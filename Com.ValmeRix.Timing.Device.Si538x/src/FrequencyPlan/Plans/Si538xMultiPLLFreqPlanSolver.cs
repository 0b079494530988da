using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// Shared solver setup for parts with several PLLs: frequency limits, search-width caps, and
    /// the per-PLL phase-detector ranges.
    /// </summary>
    [Serializable()]
    public abstract class Si538xMultiPLLFreqPlanSolver : Si538xFreqPlanSolver
    {
        public Si538xMultiPLLFreqPlanSolver(Si538xDesign design) : base(design)
        {
            Fpfd_Min = new RationalFraction(8000.0);
            Fpfd_Max = new RationalFraction(2e6);
            Fdco_Min_With_HS = new RationalFraction(710e6);
            Fdco_Min_With_IO_Delay = new RationalFraction(1200e6);
            Fdco_Min = new RationalFraction(10e6);
            // Die revisions numbered below 5 use the lower rev A/B/C VCO ceiling (14256 MHz);
            // revision 5 and later use the rev D ceiling (14400 MHz).
            Fvco_Max = (int)Design.Die_Revision_For_Write < 5 ? Fvco_Max_Actual_Rev_ABC : Fvco_Max_Actual_Rev_D;
            #region 1pps only; can be set before running solver
            Fdco_Min_1pps = null;
            Fdco_Max_1pps = null;
            #endregion

            // A null Fvco_Set lets the solver choose the VCO frequency. Any value must be assigned
            // before the solver runs.
            Fvco_Set = null; // can be set before running solver
            Max_Num_Fdco_Variations = 10;
            Max_Num_Fpfd_Variations = 1;
            Max_Num_MXAXB_Variations = 11;
            Max_Num_Int_Mx_Variations = 1000;

            // The per-PLL limit arrays are sized from Design.Meta, so Design must be fully set up
            // before base(design) returns. Entries start null until a PLL-specific limit is
            // assigned.
            Fpfd_Min_By_PLL = new RationalFraction[Design.Meta.Num_PLLs_Avail];
            Fpfd_Max_By_PLL = new RationalFraction[Design.Meta.Num_PLLs_Avail];
        }

        #region Parameters

        #region Fdco/VCO
        /// <summary>
        ///  optional variable; if set, not taken into account by the algorithm until HS_Div is applied
        /// </summary>
        public RationalFraction Fdco_Min_1pps { get; internal set; }
        /// <summary>
        /// optional variable; if set, not taken into account by the algorithm until HS_Div is applied
        /// </summary>
        public RationalFraction Fdco_Max_1pps { get; internal set; }
        /// <summary>
        /// minimum possible Fdco when certain divider configurations produce HSOUT.
        /// nominally 710MHz
        /// </summary>
        public RationalFraction Fdco_Min_With_HS { get; internal set; }
        /// <summary>
        /// minimum possible Fdco when certain IO Delays are turned on
        /// nominally 1200MHz
        /// </summary>
        public RationalFraction Fdco_Min_With_IO_Delay { get; internal set; }
        /// <summary>
        /// nominally 10MHz
        /// </summary>
        private RationalFraction _Fdco_Min;
        public RationalFraction Fdco_Min
        {
            get
            {
                return _Fdco_Min;
            }
            internal set
            {
                this._Fdco_Min = value;
            }
        }
        /// <summary>
        /// DSPLL VCO band max (not programmable)
        /// </summary>
        public RationalFraction Fdco_Max { get; internal set; }
        /// <summary>
        /// Fvco to use in the algorithm
        /// </summary>
        public RationalFraction Fvco_Set { get; internal set; }

        #endregion
        #region Overall

        /// <summary>
        /// Maximum variations to determine how big the solution tree is
        /// </summary>
        public int Max_Num_Fdco_Variations { get; internal set; }
        /// <summary>
        /// Maximum variations to determine how big the solution tree is
        /// </summary>
        public int Max_Num_Fpfd_Variations { get; internal set; }
        /// <summary>
        /// Maximum variations to determine how big the solution tree is
        /// </summary>
        public int Max_Num_MXAXB_Variations { get; internal set; }
        /// <summary>
        /// Maximum internal M variations to determine how big the solution tree is
        /// </summary>
        public int Max_Num_Int_Mx_Variations { get; internal set; }

        #endregion

        #region multi-PLL

        internal RationalFraction[] Fpfd_Min_By_PLL;
        internal RationalFraction[] Fpfd_Max_By_PLL;

        public RationalFraction Fpfd_Min_PLLA
        {
            get
            {
                // The PLLA..PLLD accessors use fixed indices 0..3. On a part with fewer PLLs
                // available, the higher accessors throw IndexOutOfRangeException.
                return Fpfd_Min_By_PLL[0];
            }
            internal set
            {
                Fpfd_Min_By_PLL[0] = value;
            }
        }
        public RationalFraction Fpfd_Max_PLLA
        {
            get
            {
                return Fpfd_Max_By_PLL[0];
            }
            internal set
            {
                Fpfd_Max_By_PLL[0] = value;
            }
        }
        public RationalFraction Fpfd_Min_PLLB
        {
            get
            {
                return Fpfd_Min_By_PLL[1];
            }
            internal set
            {
                Fpfd_Min_By_PLL[1] = value;
            }
        }
        public RationalFraction Fpfd_Max_PLLB
        {
            get
            {
                return Fpfd_Max_By_PLL[1];
            }
            internal set
            {
                Fpfd_Max_By_PLL[1] = value;
            }
        }
        public RationalFraction Fpfd_Min_PLLC
        {
            get
            {
                return Fpfd_Min_By_PLL[2];
            }
            internal set
            {
                Fpfd_Min_By_PLL[2] = value;
            }
        }
        public RationalFraction Fpfd_Max_PLLC
        {
            get
            {
                return Fpfd_Max_By_PLL[2];
            }
            internal set
            {
                Fpfd_Max_By_PLL[2] = value;
            }
        }
        public RationalFraction Fpfd_Min_PLLD
        {
            get
            {
                return Fpfd_Min_By_PLL[3];
            }
            internal set
            {
                Fpfd_Min_By_PLL[3] = value;
            }
        }
        public RationalFraction Fpfd_Max_PLLD
        {
            get
            {
                return Fpfd_Max_By_PLL[3];
            }
            internal set
            {
                Fpfd_Max_By_PLL[3] = value;
            }
        }

        #endregion

        #endregion

        protected readonly RationalFraction Fvco_Max_Actual_Rev_ABC = new RationalFraction(14256e6);
        protected readonly RationalFraction Fvco_Max_Actual_Rev_D = new RationalFraction(14400e6);
        protected internal RationalFraction Fvco_Max_Goal_Rev_ABC = new RationalFraction(14208e6);

        /// <summary>
        /// Verifies that both the solver and derived class have the correct setup to Solve This
        /// likely will be called after all other setup functions
        /// </summary>
        protected virtual void Validate_Ready_To_Solve(bool is_compostition_solver)
        {
            // Every PLL that the design still needs must drive at least one output, or the solver
            // has nothing to size it for. All unassigned names are listed in a single exception.
            var unassigned_plls = Design.Meta.PLL_Names_Needing_Assignment_To_Output();
            if (unassigned_plls.Length > 0)
            {
                throw new Exception(string.Format("PLLs must be assigned to an output: {0}", string.Join(", ", unassigned_plls)));
            }
            // The HS-specific floor must not be below the general Fdco floor; otherwise the HS
            // constraint would be looser than the base constraint. The constructor defaults pass
            // this check (710 MHz against 10 MHz).
            if (Fdco_Min_With_HS < Fdco_Min)
            {
                throw new Exception(string.Format("Fdco minimum with HS ({0}) is below Fdco minimum ({1})", Fdco_Min_With_HS.ToFreqString(), Fdco_Min.ToFreqString()));
            }
        }

        /// <summary>
        /// copy Divider_By tmp_45_plan.N.  Copy instance field by field; DO NOT MODIFY OR ASSIGN PRIMARY FIELTS OF NDIVIDER IN THIS ROUTINE
        /// </summary>
        /// <param name="tmp_45_plan"></param>
        protected void Copy_45_DSPLLB_Solution_N_Dividers(Si538xFreqPlan tmp_45_plan)
        {
            // Only the used N dividers of the temporary plan carry results worth copying into
            // Solution.
            foreach (NDivider N_tmp in tmp_45_plan.N.Where(x_45_Y => x_45_Y.Is_Used))
            {
                int idx;
                // A used N0 in the temporary plan is not copied to Solution.N[0]. It is redirected
                // to the first temporary divider that is unused there but is marked as an output
                // divider in Solution.
                if (N_tmp.Index == 0)
                {
                    var n_tmp_out = tmp_45_plan.N.FirstOrDefault(X_45_Y => !X_45_Y.Is_Used && Solution.N[X_45_Y.Index].Use == NDivider.UseID.Output);
                    if (n_tmp_out == null)
                    {
                        // No free output slot means the temporary plan and Solution disagree about
                        // divider roles, so the copy cannot continue.
                        throw new Exception("Internal Assertion Failure 203998");
                    }
                    idx = n_tmp_out.Index;
                }
                else
                {
                    idx = N_tmp.Index;
                }
                // The source instance is copied field by field into the existing Solution divider,
                // so that divider keeps its own identity and index. Replacing the array element
                // would break this.
                Solution.N[idx].Total_Set_Using_Instance(Design, N_tmp); // inform new instance of its index
            }
        }
    }
}
