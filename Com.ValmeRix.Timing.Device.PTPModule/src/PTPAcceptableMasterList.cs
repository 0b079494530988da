namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using Com.ValmeRix.Timing.Core;
    using Xml = System.Xml.Serialization;

    /// <summary>
    /// List of masters in a port's acceptable master list
    /// </summary>
    public class PTPAcceptableMasterList : PTPPropertyGridList<PTPAcceptableMasterInfo>, IAccuTimeDesignCheck
    {
        /// <summary>
        /// Stored only so the owning port can assign its category in Bind; this list does no
        /// validation itself.
        /// </summary>
        private string Design_Error_Category_Field;

        /// <summary>
        /// Initializes a new instance of the <see cref="PTPAcceptableMasterList"/> class.
        /// </summary>
        public PTPAcceptableMasterList()
        {
        }

        /// <inheritdoc/>
        [Browsable(false)]
        public string Design_Error_Category
        {
            get { return this.Design_Error_Category_Field; }
            set { this.Design_Error_Category_Field = value; }
        }

        /// <inheritdoc/>
        [Browsable(false)]
        public PTPModuleConfigDynamicPropertyValidator Validator
        {
            // Has no validator, and values assigned here are discarded.
            get { return null; }
            set { }
        }

        /// <inheritdoc/>
        public bool Prop_Disabled(string prop_name)
        {
            // No property of the list is ever disabled.
            return false;
        }

        /// <inheritdoc/>
        public bool Should_Check()
        {
            return true;
        }

        /// <summary>
        /// Generate a string version of the instance
        /// </summary>
        /// <returns>The string version</returns>
        public override string ToString()
        {
            // The count goes through engineering notation, so large counts are shown in a
            // shortened form in the grid summary.
            string num = Pretty_Number.Engineer_Notation(this.Count, 1);

            return "Table contains " + num + " acceptable masters.";
        }
    }
}
