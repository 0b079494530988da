/*
 * Supplies the two concrete delay kinds and the direction enum. The static delay allows goals from
 * 0 to 1 second and keeps a stored Actual value. It reads coarse and fine delay bytes from the
 * current plan's settings, keyed by divider index, and like Goal it asks the design to recalculate
 * when fine delay is toggled. The dynamic delay has a range of 0 to 0, a direction that defaults
 * to Either, and an Actual that reads zero. Both rely on Divider, assigned by the owning divider
 * object, for formatting and settings lookups.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public partial class Si55xxPhaseDelayForDivider
    {
        #region type "StaticDelayTime"

        [Serializable]
        [System.Xml.Serialization.XmlType(Namespace = "http://www.valmerix.com/timing/Si55xx")]
        public class StaticDelayTime : DelayTime
        {
            #region CONSTRUCTION

            /// <summary>
            /// The body is empty because the base constructor has already set Goal to zero. The
            /// public parameterless form is what XmlSerializer needs.
            /// </summary>
            public StaticDelayTime()
            {
            }

            #endregion

            #region PROPERTIES


            #region Label

            public override string Label => "static";

            #endregion

            #region Min_Delay / Max_Delay

            //  in seconds

            public override RationalFraction Min_Delay
            {
                get { return RationalFraction.OA(0); }
            }

            public override RationalFraction Max_Delay
            {
                get { return RationalFraction.OA(1);}
            }

            #endregion

            #region Actual

            /// <summary>
            /// Unlike Goal and Fine_Delay_Enable, setting Actual does not request a plan
            /// recalculation.
            /// </summary>
            [NotifyPropertyChanged.QBL]
            public RationalFraction Actual
            {
                get { return SLZ<RationalFraction>(Actual_Key); }
                set { TLZ(Actual_Key, value); }
            }

            public static string Actual_Key = nameof(Actual);

            public string Actual_Formatted
            {
                // Formatting goes through the parent phase-delay configuration, which is reached
                // through Divider, Design and Config.
                get { return Divider.Parent.Format_Time(Actual); }
            }

            #endregion
            #region COARSE / FINE DLY

            /// <summary>
            /// This reads straight from Plan without a Has_Plan check, so it needs a calculated
            /// plan. For example, divider index 2 looks up "PYPHC_COARSE_DLY2".
            /// </summary>
            public byte PHC_COARSE_DLY =>
                Divider.Design.Plan.Py.Settings.Get_Byte(
                    string.Format("PYPHC_COARSE_DLY{0}", Divider.Index));

            public byte PHC_FINE_DLY =>
                Divider.Design.Plan.Py.Settings.Get_Byte(
                    string.Format("PYPHC_FINE_DLY{0}", Divider.Index));

            #endregion
            #region Fine_Delay_Enable

            public bool Fine_Delay_Enable
            {
                get { return SLZ<bool>(Fine_Delay_Enable_Key); }
                set
                {
                    // Uses the same gating as Goal: it recalculates only when TLZ reports true and
                    // Divider is set, and it passes the goal's reason text.
                    if (TLZ(Fine_Delay_Enable_Key, value))
                    {
                        var div = Divider;
                        div?.Design.OnFreqPlanNeedsCalc("phase delay goal");
                    }
                }
            }

            public static string Fine_Delay_Enable_Key = nameof(Fine_Delay_Enable);

            #endregion
            #endregion
        }

        [Serializable]
        public enum DynamicDirection
        {
            NotApplicable,
            IncOnly,
            DecOnly,
            Either,
            // The dynamic-direction view's names (catch-up and back-off are values of their own).
            DelayCatchUp,
            DelayBackoff
        }

        #endregion

        #region type "DynamicDelayTime"

        [Serializable]
        [System.Xml.Serialization.XmlType(Namespace = "http://www.valmerix.com/timing/Si55xx")]
        public class DynamicDelayTime : DelayTime
        {
            /// <summary>
            /// base() sets Goal to zero first, and then the direction defaults to Either.
            /// </summary>
            public DynamicDelayTime() : base()
            {
                Direction = DynamicDirection.Either;
            }

            #region PROPERTIES


            #region Actual

            public double Actual
            {
                get
                {
                    // This always reads 0, so Actual_Formatted always formats a zero time.
                    return 0;
                }
            }

            public string Actual_Formatted
            {
                get { return Divider.Parent.Format_Time(RationalFraction.OA(Actual)); }
            }

            #endregion
            #region Label

            public override string Label => "dynamic";

            #endregion

            #region Min_Delay / Max_Delay

            //  in seconds

            public override RationalFraction Min_Delay
            {
                get { return RationalFraction.OA(0); }
            }

            /// <summary>
            /// With both bounds at zero, Error accepts only a goal equal to zero, and any positive
            /// goal yields the message.
            /// </summary>
            public override RationalFraction Max_Delay
            {
                get { return RationalFraction.OA(0); }
            }

            #endregion
            #region Direction

            public DynamicDirection Direction
            {
                get { return SLZ<DynamicDirection>(Direction_Key); }
                set { TLZ(Direction_Key, value); }
            }

            public static string Direction_Key= "Direction";

            #endregion
            #region Direction_String

            public string Direction_Label
            {
                get
                {
                    // Maps four of the directions to text labels. Values without a case fall to
                    // the default, which throws.
                    switch (Direction)
                    {
                        case DynamicDirection.DecOnly: return "dec_Only";
                        case DynamicDirection.IncOnly: return "inc_Only";
                        case DynamicDirection.Either: return "either";

                        case DynamicDirection.NotApplicable: return "n/a";
                        default: throw new NotImplementedException();
                    }
                }
            }

            #endregion
            #endregion
        }

        #endregion
    }
}
