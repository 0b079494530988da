/*
 * Works out which speed-grade letters a Si538x design may use and builds web part names from them.
 * It also reports the design version, flags for the revision B Px/Mx bug, and firmware helper
 * accessors. Part_Grade_Fixed names a single forced grade, Part_Grades_No_Plan lists grades by
 * generation and application, and Part_Grades_Supported narrows that list with the frequency plan
 * when it can. OPN_Sample_Grade takes the first supported grade, which Part_Name_Web appends when
 * no OPN grade has been chosen.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Free.Misc;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Core.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Feedback;
using Com.ValmeRix.Timing.Core;


namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesign :
        SingleDeviceDesignWithPlan<
            Si538xPartFamilyService,
            Si538xDesign,
            Si538xConfig,
            Si538xDesignMeta,
            Si538xRegisterMap,
            Si538xRegmapRevision,
            Si538xDeviceRevision,
            Si5380Field,
            Si538xEstimatedPowerHelper,
            Si538xEstimatedPowerSet,
            Si538xFreqPlan,
            Si538xEasyDUT,
            Si538xPart,
            Si538xFreqPlannerPropertyID,
            Si538xFreqPlannerPropertyOverride,
            Si538xPlannerConfig,
            Si538xRegmapSetting,
            Si538xRegmapRegister
        >
    {
        public override string Part_Grade_Fixed
        {
            get
            {
                // A part that lists exactly one grade returns it before any generation or part ID
                // check.
                if( this.Part.Grades.Length == 1 )
                    return this.Part.Grades[ 0 ].Grade;

                // For second generation and later, a grade counts as fixed only when
                // Part_Grades_No_Plan yields exactly one letter. Two or more letters give an empty
                // string, meaning no single grade is forced.
                if( Gen >= Si538xGenerationID.Second )
                {
                    var grades_no_plan = Part_Grades_No_Plan;

                    if( grades_no_plan.Count() == 1 )
                        return grades_no_plan.First();
                    else
                        return string.Empty;
                }

                // Reached only for generations below Second.
                var part_id = Part_ID;

                if
                (
                    part_id == PartID.Si5380_A ||
                    part_id == PartID.Si5380_D ||
                    part_id == PartID.Si5380_J
                )
                {
                    // These three part IDs take the grade of a fixed XA_XB reference when one is
                    // set, and default to "A" otherwise.
                    if( Config.XA_XB.Fixed_Reference != null )
                        return Config.XA_XB.Fixed_Reference.Grade;

                    return "A";
                }

                return base.Part_Grade_Fixed;
            }
        }

        /// <summary>
        /// Sorts the part's grade letters with the default string order. When Grades is null it
        /// falls back to the no-plan list, which is not sorted.
        /// </summary>
        public override IEnumerable<string> Part_Grades_All
        {
            get
            {
                if( this.Part.Grades != null )
                    return
                        this.Part.Grades.
                            Select(
                                o => o.Grade
                            ).
                            OrderBy(
                                o => o
                            );
                else
                    return this.Part_Grades_No_Plan;
            }
        }
        /// <summary>
        /// Gives the grades available without a frequency plan. General-purpose and 30G SerDes
        /// applications use the Si538xUtils letters. 56G SerDes keeps only the part's grades tagged
        /// with that application. First-generation parts always use the general-purpose letters.
        /// </summary>
        public override IEnumerable<string> Part_Grades_No_Plan
        {
            get
            {
                if( Gen >= Si538xGenerationID.Second )
                {
                    switch( Config.Application_ID )
                    {
                        case Si538xApplicationID.General_Purpose:
                        case Si538xApplicationID.SerDes_30G:
                            return Si538xUtils.General_Purpose_Grade_Letters( this );

                        case Si538xApplicationID.SerDes_56G:
                            // The query is lazy, so it reads Part.Grades each time the result is
                            // enumerated.
                            return
                                from grade_info in this.Part.Grades
                                where grade_info.App_ID == Si538xApplicationID.SerDes_56G
                                select grade_info.Grade;

                        default:
                            // Application IDs other than the three above throw here, whereas
                            // Part_Grades_Supported falls through to an empty list.
                            throw new NotImplementedException();
                    }
                }
                else
                {
                    return Si538xUtils.General_Purpose_Grade_Letters( this );
                }
            }
        }
        public override IEnumerable<string> Part_Grades_Supported
        {
            get
            {
                // A plan narrows the list only when it has no error and no grade is fixed. The
                // letters are then filtered by the grades its metadata supports.
                if( Plan != null )
                {
                    if( !Plan.Has_Error )
                    {
                        if( string.IsNullOrEmpty( Part_Grade_Fixed ) )
                        {
                            var supported_out_grades =
                                Plan.Meta.Supported_Grades();

                            return Si538xUtils.General_Purpose_Grade_Letters( this, supported_out_grades );
                        }
                    }
                }

                // Reached when there is no plan, the plan has an error, or a grade is fixed. A
                // second-generation design with a fixed grade still gets the full list here, not
                // only that grade.
                if( Gen >= Si538xGenerationID.Second )
                {
                    switch( Config.Application_ID )
                    {
                        case Si538xApplicationID.General_Purpose:
                        case Si538xApplicationID.SerDes_30G:
                            return Si538xUtils.General_Purpose_Grade_Letters( this );

                        case Si538xApplicationID.SerDes_56G:
                            return Part_Grades_No_Plan;

                        default:
                            break;
                    }
                }
                else
                {
                    if( string.IsNullOrEmpty( Part_Grade_Fixed ) )
                    {
                        return Si538xUtils.General_Purpose_Grade_Letters( this );
                    }
                    else
                    {
                        // A first-generation design with a fixed grade offers only that single
                        // grade.
                        return new string[] { Part_Grade_Fixed };
                    }
                }

                // Reached only for second-generation application IDs not handled by the switch.
                return Enumerable.Empty<string>();
            }
        }

        

        public override string Part_Name_Web
        {
            get
            {
                // If OPN_Grade is empty and the supported grades start with "B", the web name is
                // the ungraded name followed by "B".
                var grade =
                    string.IsNullOrEmpty( OPN_Grade ) ?
                        OPN_Sample_Grade :
                        OPN_Grade;

                return Part_Name_Ungraded + grade;
            }
        }
        public override string OPN_Sample_Grade
        {
            get
            {
                var supported_grades =
                    Part_Grades_Supported;

                // Returns an empty string when no grade is supported, so Part_Name_Web then equals
                // the ungraded name.
                if( supported_grades.Any() )
                    return supported_grades.First();
                else
                    return "";
            }
        }
        public override string OPN_Web_Part_Num
        {
            get
            {
                // Unlike Part_Name_Web, there is no sample-grade fallback, so an empty OPN_Grade
                // leaves just the ungraded name.
                return Part_Name_Ungraded + OPN_Grade;
            }
        }






        public override int Current_Version
        {
            get
            {
                return CURRENT_VERSION;
            }
        }
        /// <summary>
        /// Version number this design class reports through Current_Version.
        /// </summary>
        public const int CURRENT_VERSION = 2;

        public bool Device_Has_RevB_Px_Mx_Bug
        {
            get
            {
                // True for every die revision up to and including B2, which relies on the declared
                // order of Si538xDieRevision values.
                return Die_Revision_For_Write <= Si538xDieRevision.B2;
            }
        }

        public bool Show_RevB_Px_Mx_Bug_Info
        {
            get
            {
                // The bug note is shown only when the revision is affected and the architecture is
                // Si5345, Si5347, Si5348 or Si5381.
                if( this.Device_Has_RevB_Px_Mx_Bug )
                    if( Arch_ID == Si538xArchID.Si5345 ||
                        Arch_ID == Si538xArchID.Si5347 ||
                        Arch_ID == Si538xArchID.Si5348 ||
                        Arch_ID == Si538xArchID.Si5381 )
                        return true;

                return false;
            }
        }







        /// <summary>
        /// Kept out of XML serialization, so a reloaded design starts with this as false.
        /// </summary>
        [XmlIgnore]
        public bool Exclude_RevB_Dither_Offset_Error_In_Design_Report
        {
            get; set;
        }


        /// <summary>
        /// Assignable only inside the class and not serialized.
        /// </summary>
        [XmlIgnore]
        public Si5383DesignHelper Si5383
        {
            get;
            private set;
        }

        [XmlIgnore]
        public Si5388DesignHelper Si5388
        {
            get;
            private set;
        }

        public Si538xFirmwareDesignHelper FW
        {
            get
            {
                // FW is an alias for FW1pps.
                return this.FW1pps;
            }
        }

        public Si538xFirmware1ppsDesignHelper FW1pps
        {
            get
            {
                // When both helpers are set, the Si5383 helper wins; when neither is set, the
                // result is null.
                if( Si5383 != null )
                    return Si5383;
                else if( Si5388 != null )
                    return Si5388;

                return null;
            }
        }


        internal Si538xDesign Master_Or_Actual
        {
            get
            {
                // Returns the master design when one is set, otherwise this design.
                return Master_Design ?? this;
            }
        }
    }
}
