/*
 * Holds a delay goal for one output divider as an abstract base. The goal is stored through the
 * NotifyPropertyChanged accessors, and a change asks the owning design to recalculate its
 * frequency plan. Subclasses supply Min_Delay, Max_Delay and Label, which Error uses to check the
 * goal against an inclusive range and to build a message. Divider is a back-reference that the
 * owner's Attach sets. Tvco and Setting_Prefix always dereference it, and Error does so when the
 * goal is out of range, so they need it set; the Goal setter works without it.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public partial class Si55xxPhaseDelayForDivider
    {
        [Serializable]
        [System.Xml.Serialization.XmlType(Namespace = "http://www.valmerix.com/timing/Si55xx")]
        public enum DelayType
        {
            Static,
            Dynamic
        }

        #region type "DelayTime"

        [Serializable]
        public abstract class DelayTime : NotifyPropertyChanged
        {
            #region CONSTRUCTION

            /// <summary>
            /// Goal is assigned here before any Divider exists, which is why the Goal setter uses a
            /// null-conditional call.
            /// </summary>
            public DelayTime() 
            {
                Goal = new RationalFraction(0);
            }

            #endregion

            #region PROPERTIES


            #region Native Members

            /// <summary>
            /// This is excluded from XML, so after construction or deserialization it stays null
            /// until Attach assigns it.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public Si55xxPhaseDelayForDivider Divider { get; internal set; }



            #endregion

            #region MORE PROPERTIES


            /// <summary>
            /// Evaluates to 2048 (2*8*2*8*8) and is returned as a double.
            /// </summary>
            public static double Max_Step_Count_Product { get { return 2 * 8 * 2 * 8 * 8; } }

            #endregion
            #endregion

            #region Delay GOAL

            public RationalFraction Goal
            {
                get { return SLZ<RationalFraction>(Goal_Key); }
                set
                {
                    // The recalculation request is raised only when TLZ reports true, and it is
                    // skipped while Divider is still null.
                    if(TLZ(Goal_Key, value))
                    {
                        var div = Divider;
                        div?.Design.OnFreqPlanNeedsCalc("phase delay goal");
                    }
                }
            }

            public static readonly string Goal_Key = "Goal";

            #endregion
            #region Tvco

            public RationalFraction Tvco
            {
                get
                {
                    // Without a plan the period reads as zero, so Plan is never touched.
                    if(!Divider.Design.Has_Plan) 
                        return new RationalFraction(0);

                    return Divider.Design.Plan.Tvco;
                }
            }

            #endregion
            #region Goal_Formatted

            public string Goal_Formatted
            {
                get
                {
                    // A zero goal is shown as "--" rather than as a formatted value.
                    if (RationalFraction.EQ_OA(Goal, 0))
                        return "--";

                    return Units.OA(Goal.Value_Double, 3);
                }
            }

            #endregion
            
            #region Min_Delay / Max_Delay

            //  in seconds
            public abstract RationalFraction Min_Delay { get; }
            public abstract RationalFraction Max_Delay { get; }


            public abstract string Label { get; }

            #endregion
            #region Error

            /// <summary>
            /// Returns an empty string when the goal is in range. The bounds are inclusive because
            /// only goals strictly lower or strictly higher fail. For the static delay (0 to 1
            /// second), a goal of 1 passes and a goal of 1.5 produces the message.
            /// </summary>
            public string Error()
            {
                if (RationalFraction.LT(Goal, Min_Delay)
                    || RationalFraction.GT(Goal, Max_Delay))
                {
                    return A.HYL.GZ("Output {0} {1} phase delay goal {2} cannot be set. Valid values are {3}-{4} seconds.",
                                    Divider.Index, Label,
                                    Units.OA(Goal.Value_Double, 3), 
                                    Units.OA(Min_Delay.Value_Double, 3),
                                    Units.OA(Max_Delay.Value_Double, 3)
                                    );
                }

                return "";
            }

            #endregion
            #region UTILS (Used by children)

            #region Setting_Prefix

            protected string Setting_Prefix
            {
                get
                {
                    // For example, divider index 3 gives "PYOUT3".
                    return "PYOUT" + Divider.Index.ToString();
                }
            }

            #endregion
            #endregion
        }

        #endregion
    }
}
