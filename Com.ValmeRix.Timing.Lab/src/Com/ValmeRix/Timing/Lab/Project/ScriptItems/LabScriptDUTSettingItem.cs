/*
 * Base for script items that name a device setting (Eng_Name) and the EVB holding it, both kept
 * through SLZ and TLZ. The EVB name is resolved with FindEVB on the LabProject taken from the
 * writer's AZ, and the setting name is built from that EVB's part family service.
 */
namespace Com.ValmeRix.Timing.Lab.Project.ScriptItems
{
    using A;
    using Com.ValmeRix.Timing.Device.API;
    using Com.ValmeRix.Timing.Lab.Project;

    public abstract class LabScriptDUTSettingItem : LabScriptItem
    {
        public static string EVB_Key;
        public static string Eng_Name_Key;
        protected LabScriptDUTSettingItem()
        {
        }

        public string Eng_Name {
            get { return SLZ<string>("Eng_Name"); }
            set { TLZ("Eng_Name", value); }
        }

        public string EVB {
            get { return SLZ<string>("EVB"); }
            set { TLZ("EVB", value); }
        }

        public PartFamilyService GetPartFamilyService(LabProject project)
        {
            return project.FindEVB(EVB).Info.KZ;
        }

        /// <summary>
        /// Joins Setting_Enum_Type, ".@" and Eng_Name, the same pattern ToLiteral uses for enums.
        /// With Setting_Enum_Type Foo and Eng_Name XTAL_AMP, the result is Foo.@XTAL_AMP.
        /// </summary>
        protected string GetSettingName(QHK writer)
        {
            return GetPartFamilyService(writer.AZ).Setting_Enum_Type + ".@" + Eng_Name;
        }

        protected string Get_Variable_Name(LabProjectScriptWriter writer)
        {
            return GetSettingName((QHK)writer);
        }
    }

}
