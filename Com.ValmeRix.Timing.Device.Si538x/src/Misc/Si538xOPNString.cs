/*
 * Splits an operating part number into part name, grade letter, revision, two-digit ID and
 * package, then rebuilds the string from those fields. Only the string constructor parses; the
 * parameterless one leaves the fields unset, and OPN calls Grade.ToString(), so Grade must be
 * assigned before OPN or ToString is read.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    using Com.ValmeRix.Timing.Misc;
    using EnumUtil = Com.ValmeRix.Timing.Misc.EnumFramework;

    //! Represents an operating part number string.
    public class Si538xOPNString
    {
        public string Grade;

        public Si538xDeviceRevision Revision;
        
        public string Part_Name_Ungraded;

        public string OPN_ID ;
        
        public string Package;

        public Si538xOPNString()
        {
        }

        public Si538xOPNString(

            string opn
            )
        {

            // Both hyphens are optional here, so an input with none still matches, and the whole
            // string must match because of the anchors.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(
                opn,
                @"^(?<part><<PART>>)(?<grade>[A-Z])-?(?<revision>[A-Z]{1,2})(?<opnid>[0-9]{2})-?(?<package>[A-Z]+)$"
                 );

            if (!match.Success)
            {
                throw new LocalException(
                    "Failed to parse OPN {0} to extract the package, grade code, and revision string.",
                    opn);
            }

            this.Part_Name_Ungraded = match.Result("${part}");
            this.Grade = match.Result("${grade}");

            string rev = match.Result("${revision}");
            this.OPN_ID = match.Result("${opnid}");
            this.Package = match.Result("${package}");

            try
            {
                // Any failure converting the one- or two-letter revision is rethrown as
                // LocalException naming both that text and the OPN.
                this.Revision = EnumUtil.Parse<Si538xDeviceRevision>(rev);
            }
            catch
            {
                throw new LocalException(
                    "Failed to convert OPN part \"{0}\" to a device revision, in OPN number \"{1}\".",
                    rev,
                    opn
                    );
            }
        }

        public string OPN
        {
            get
            {
                // Both hyphens are always emitted, even if the parsed input lacked them.
                return this.Part_Name_Ungraded + this.Grade.ToString() +
                    "-" + this.Revision.ToString() + this.OPN_ID +
                     "-" + this.Package;
            }
        }

        public override string ToString()
        {
            return this.OPN;
        }

    }
}
