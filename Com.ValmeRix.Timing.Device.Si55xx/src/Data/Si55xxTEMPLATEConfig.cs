using System.Text;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// Skeleton configuration whose checks, writes and report additions are empty, so it
	/// contributes no errors, variables or report text.
	/// </summary>
	public class Si55xxTEMPLATEConfig : Si55xxNotifyPropertyChanged, Device.Data.IDesignCheck, Device.PyDesign.PyCBProEngine.IDefineConfig
	{
		#region Constructor

		/// <summary>
		/// Default Constructor is required for serialization
		/// </summary>
		public Si55xxTEMPLATEConfig()
		{
		}

		/// <summary>
		/// Constructor setting the owning design
		/// </summary>
		public Si55xxTEMPLATEConfig(Si55xxDesign design): base(design)
		{
		}

		#endregion  // Constructor

		#region Public Methods

		/// <summary>
		/// Checks the configuration
		/// </summary>
		/// <param name="ignore_incomplete_data_entry"></param>
		/// <returns></returns>
		public virtual Device.Data.DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			// Virtual so derived configurations can add their own errors; the base result holds
			// none.
			Device.Data.DesignCheckResult ret = new Device.Data.DesignCheckResult();

			return ret;
		}

		/// <summary>
		/// Writes all variables required for Python engine
		/// </summary>
		/// <param name="vars"></param>
		public void Write(Device.PyDesign.PyCBProDictionary vars)
		{
		}

		/// <summary>
		/// called by parent to add this object to a global report
		/// </summary>
		/// <param name="sb"></param>
		public void Add_To_Report(StringBuilder sb)
		{
		}

		#endregion // Public Methods

		#region Internal Methods
		/// <summary>
		/// Attaches the owning design after parameterless construction, as used when deserializing.
		/// </summary>
		internal void Initialize(Si55xxDesign design)
		{
			this.Design = design;
		}

		#endregion // Internal Methods
	}
}
