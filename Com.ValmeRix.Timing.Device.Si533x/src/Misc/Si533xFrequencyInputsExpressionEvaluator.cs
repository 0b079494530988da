/*
 * Registers each input and output clock of the design with the base expression evaluator, keyed by
 * its name joined with its profile. The names of default-profile clocks are also collected as base
 * names. Before an expression belonging to a clock is evaluated, its text is uppercased and each
 * base name in it gets that clock's profile appended, so a bare reference resolves to the clock of
 * the same profile. Base names are exempt from reference verification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Common;
using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Core.IO;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /////////////////////////////////////////////////////////////////

    public class Si533xFrequencyInputsExpressionEvaluator : FrequencyInputsExpressionEvaluator
    {
        //--------------------- members

        Si533xDesign    BZ;

        //---------------------

        protected HashSet<string>   Profile_Base_Names;

        //---------------------

        public Si533xFrequencyInputsExpressionEvaluator(
            Si533xDesign    design,
            
            bool auto_evaluate_on_frequency_change,
            bool map_milli_to_mega                  = true
        )
        : base( auto_evaluate_on_frequency_change, map_milli_to_mega )
        {
            BZ = design;

            // The set must exist before the two registration calls below, because both of them add
            // to it.
            Profile_Base_Names  = new HashSet<string>();

            Add_Input_Clocks(   BZ.Config.Inputs    );
            Add_Output_Clocks(  design.Config.Outputs   );
        }

        //---------------------

        protected void Add_Input_Clocks( IEnumerable<Si533xClockInputConfig> clocks )
        {
            foreach (Si533xClockInputConfig cc in clocks)
            {
                string  name    = cc.Name;
                
                // Only default-profile clocks contribute a base name, so clocks of other profiles
                // can be reached only through their suffixed key.
                if ( cc.Profile == ProfileName.DEFAULT )
                {
                    Add_Profile_Base_Name( name );
                }

                // The key is name plus profile even for the default profile, which matches the
                // suffixing done in Pre_Process_Expression.
                name    += cc.Profile;

                Add( name, cc );
            }
        }

        //---------------------

        protected void Add_Output_Clocks( IEnumerable<Si533xClockOutputConfig > clocks )
        {
            foreach (Si533xClockOutputConfig cc in clocks )
            {
                string  name    = cc.User_Name;

                if ( cc.Profile == ProfileName.DEFAULT )
                {
                    Add_Profile_Base_Name( name );
                }

                // Outputs, like inputs, always get their profile appended.
                name    += cc.Profile;

                Add( name, cc );
            }
        }

        //---------------------

        protected void      Add_Profile_Base_Name( string name )
        {
            // Adding a duplicate name leaves the set unchanged, and the returned flag is not used.
            bool    b   = Profile_Base_Names.Add( name );
        }

        //---------------------

        protected override string   Pre_Process_Expression( string expr, IClockFrequency clock )
        {
            Si533xClockInputConfig      ici     = clock as Si533xClockInputConfig;
            Si533xClockOutputConfig     oci     = clock as Si533xClockOutputConfig;

            // An input config supplies the profile; otherwise the output config does.
            string  profile	=   ici != null
                            ?   ici.Profile
                            :   oci.Profile
            ;

            if ( !string.IsNullOrEmpty( profile ) )
            {
                expr    = expr.ToUpper();

                foreach ( string name in Profile_Base_Names )
                {
                    // For base name "IN0" and profile "B", the expression "in0/2" becomes "IN0/2"
                    // and then "IN0B/2".
                    expr  = expr.Replace( name, name + profile );
                }
            }

            return  expr;
        }

        //---------------------

        protected override bool     Skip_Reference_Verification( string ref_name )
        {
            // Returns true only for names recorded as base names; all other references stay
            // subject to verification.
            return Profile_Base_Names.Contains( ref_name );
        }
    }
}
