/*
 * Groups output names that are edited together: one master name and its slave names. All_Names
 * holds the master followed by the slaves. SharedOutputList finds the group that names a given
 * output.
 */
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Misc {
    public class SharedOutput {
        public readonly string Edited_Master_Name;
        public readonly PelsaRel<string> Edit_Slave_Names;
        public readonly PelsaRel<string> All_Names;
        public SharedOutput(string edit_master_name, params string[] edit_slave_names) {
            Edited_Master_Name = edit_master_name;
            Edit_Slave_Names = new PelsaRel<string>(edit_slave_names);
            All_Names = new PelsaRel<string>();
            All_Names.Add(edit_master_name);
            All_Names.Add(edit_slave_names);
        }

        public string All_Names_Formatted { get { return All_Names.ListStrings(eol: null); } }
    }
    public class SharedOutputList : PelsaRel<SharedOutput> {
        public SharedOutputList() { }

        /// <summary>
        /// Matches either the master or any slave name, and returns the first group that matches.
        /// </summary>
        public SharedOutput Find(string output_name) {
            return this.Find(f => f.All_Names.Contains(output_name));
        }
    }
}
