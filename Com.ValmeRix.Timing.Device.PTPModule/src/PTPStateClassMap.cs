/*
 * Maps the clock states to the clock class values the clock advertises in each: Active, Holdover
 * and Free, each an integer from 0 to 255.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PTPStateClassMap : AccuTimeConfigurableProperty<PTPStateClassMap>
    {
        public PTPStateClassMap() : base() { }

        [DefaultValue(6)]
        [Range(0, 255)]
        [Display(
            Name = "Active Class",
            Description = "The class that the clock should represent while in an Active state."
        )]
        public int Active
        {
            get
            {
                return Get<int>("Active");
            }
            set
            {
                // The discard takes the result of Set and ignores it; the setter behaves the same
                // as those for Holdover and Free.
                var _ = Set("Active", value);
            }
        }


        [Range(0, 255)]
        [DefaultValue(7)]
        [Display(
            Name = "Holdover Class",
            Description = "The class that the clock should represent while in a Holdover state."
        )]
        public int Holdover
        {
            get
            {
                return Get<int>("Holdover");
            }
            set
            {
                Set("Holdover", value);
            }
        }


        /// <summary>
        /// Defaults are 6 for Active, 7 for Holdover and 52 for Free.
        /// </summary>
        [DefaultValue(52)]
        [Range(0, 255)]
        [Display(
            Name = "Freerun Class",
            Description = "The class that the clock should represent while in a Free state."
            
        )]
        public int Free
        {
            get
            {
                return Get<int>("Free");
            }
            set
            {
                Set("Free", value);
            }
        }

        /// <summary>
        /// The empty string leaves the collapsed row's value text blank in a grid, with the values
        /// visible only after expanding.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
