namespace Com.ValmeRix.Timing.ClockBuilderApp.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Address of the software updater's release list (the app.config may point it elsewhere).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://builder.valmerix.com/dist/updater/cbpro/data.xml")]
        public string Updater_Data_File_Url
        {
            get
            {
                return ((string)(this["Updater_Data_File_Url"]));
            }
        }
    }
}
