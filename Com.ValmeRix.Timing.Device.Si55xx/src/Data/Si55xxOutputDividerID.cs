namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public enum Si55xxOutputDividerID
    {
        /// <summary>
        /// Each member carries a short label and a longer one; keep both in step when adding a
        /// member.
        /// </summary>
        [A.DFL("Qx"),A.IFL("Q")]
        Q_Div,  

        [A.DFL("NA"), A.IFL("A")]
        ID_A,   

        [A.DFL("NB"), A.IFL("B")]
        ID_B,   

        [A.IFL("VCXO"),A.DFL("VCXO")]
        VCXO,   

        // No divider: the PLLs and dividers with none assigned, which the plan and design skip.
        [A.DFL("None"), A.IFL("None")]
        None,
        NONE = None,
    }
}
