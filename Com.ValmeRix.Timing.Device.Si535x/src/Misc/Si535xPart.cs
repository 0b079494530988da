using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// Si535x-specific specialization of Part
    /// </summary>
    public class Si535xPart : Part
    {
        /// <summary>
        /// Every instance is tagged with the Si535x family at construction, so clones made through
        /// Base_Clone keep that tag.
        /// </summary>
        public Si535xPart()
        {
            Family_ID = PartFamilyID.Si535x;
        }

        /// <summary>
        /// Strongly typed version of the overridden Base_Clone method provided for use by Si535x-specific sub-typing.
        /// </summary>
        /// <returns></returns>
        internal Si535xPart CloneSi535xPart()
        {
            // The cast requires Base_Clone to return the runtime type of the instance, so it holds
            // for this class and for any subclass.
            return (Si535xPart)Base_Clone();
        }
    }
}
