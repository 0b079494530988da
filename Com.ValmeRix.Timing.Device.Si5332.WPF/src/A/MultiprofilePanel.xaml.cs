/*
 * Shows the multiprofile settings for a design. Bind fills in the description, binds the enable
 * check box and the child controls, and listens to the config and its profiles. A change to either
 * of two watched properties re-runs UpdateMultiprofileState. That method shows or hides the panel
 * and builds a pin-count hint from the number of profiles.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Misc;



namespace A
{
	internal partial class MultiprofilePanel : UserControl
	{

		private Si5332Design design;


		public MultiprofilePanel()
		{
			InitializeComponent();
		}




		public void Bind(Si5332Design design)
		{
			this.design = design;

			this.design.Config.Profiles.Add_PropertyChanged_Weak_Handler(Data_Changed);
			this.design.Config.Add_PropertyChanged_Weak_Handler(Data_Changed);

			descriptionText.Text = string.Format(A.SIA.ZZ(0x5472), design.Part_Name, design.Meta.Max_Num_Profiles, design.Meta.Max_Num_Profile_Pins);

			enableMultiprofileCheck.Bind(this.design.Config, A.SIA.ZZ(0x561E));
			profilesControl.Display(this.design);
			pinFunctionsControl.Bind(design);



			UpdateMultiprofileState();


		}



		private void Data_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The second key is the same property that the enable check box is bound to.
			if ((e.PropertyName == A.SIA.ZZ(0x30FA)) || (e.PropertyName == A.SIA.ZZ(0x561E)))
				UpdateMultiprofileState();
		}



		private void UpdateMultiprofileState()
		{

			multiprofilePanel.SetVisible(this.design.Config.Enable_Multiprofile);

			pinFunctionsControl.IsEnabled = this.design.Config.Enable_Multiprofile;

			if (!this.design.Config.Enable_Multiprofile)
				return;

			int numProfiles = this.design.Config.Profiles.Num_Profiles;

			if (numProfiles == 0)
			{
				// Hidden keeps the text's layout space, unlike Collapsed.
				profileInfoText.Visibility = Visibility.Hidden;
				return;
			}
			else
				profileInfoText.Visibility = Visibility.Visible;

			string pinText;

			if (numProfiles == 2)
				pinText = A.SIA.ZZ(0x5645);
			else
			{
				// For 4 profiles Log gives 2, so 1 is formatted in; for 8 profiles, 2 is formatted
				// in.
				double numPins = Math.Log(numProfiles, 2);
				pinText = String.Format(A.SIA.ZZ(0x566A), numPins - 1);
			}


			profileInfoText.Text = A.SIA.ZZ(0x56B7) + pinText + A.SIA.ZZ(0x56D8);

		}

	}
}
