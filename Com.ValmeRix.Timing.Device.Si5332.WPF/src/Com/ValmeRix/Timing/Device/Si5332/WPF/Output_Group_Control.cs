/*
 * Shows up to three clock outputs of a design as rows, each with a name label, a mode selector and
 * a skew control. Bind_To_Design finds the outputs by name, stores the count in Number_Of_Outputs
 * and hands each output to its row's child controls. Changing Number_Of_Outputs runs Update_Layout
 * through the dependency property callback. Changing Output_Index rewrites the labels as OUTn
 * names, overwriting any user names set earlier.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
	using Com.ValmeRix.Timing.Device.Si5332.Data;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	
	internal partial class Output_Group_Control: UserControl
	{
		private Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design;

        public Output_Group_Control()
		{
			this.InitializeComponent( );
			
			// Moving off the metadata default of 0 makes the change callback run. The labels then
			// read OUT-1, OUT-1B and OUT-1C, and the first gets no A because the count is still 0.
			Output_Index = -1;
		}
		
		public static DependencyProperty Number_Of_Outputs_Property = DependencyProperty.Register( "Number_Of_Outputs" , typeof( int ) , typeof( Output_Group_Control ) , new FrameworkPropertyMetadata( 0 , FrameworkPropertyMetadataOptions.None , ( d , e ) => ( ( Output_Group_Control ) d ).Number_Of_Outputs_Changed( e ) ) );

        /// <summary>This is displayed in VS.NET property editor</summary>
        [Description( "This is displayed in VS.NET property editor" ) , Category( "ValmeRix" )]
		public int Number_Of_Outputs
		{
			get => ( int ) GetValue( Number_Of_Outputs_Property );
			set => SetValue( Number_Of_Outputs_Property , value );
		}

		protected void Number_Of_Outputs_Changed( DependencyPropertyChangedEventArgs args )
		{
			Update_Layout( );
		}

		public static DependencyProperty Output_Index_Property = DependencyProperty.Register( "Output_Index" , typeof( int ) , typeof( Output_Group_Control ) , new FrameworkPropertyMetadata( 0 , FrameworkPropertyMetadataOptions.None , ( d , e ) => ( ( Output_Group_Control ) d ).Output_Index_Changed( e ) ) );

        /// <summary>Output index, if index is '1' the labels will read OUT1A, OUT1B, ...</summary>
        [Category( "ValmeRix" ) , Description( "Output index, if index is '1' the labels will read OUT1A, OUT1B, ..." )]
		public int Output_Index
		{
			get => ( int ) GetValue( Output_Index_Property );
			set => SetValue( Output_Index_Property , value );
		}

		protected void Output_Index_Changed( DependencyPropertyChangedEventArgs args )
		{
			Adjust_Output_Index_Display( );
		}

		public void Bind_To_Design( Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design , params string[] names )
		{
			this.design = design;
			// Only the first three matches get a row.
			var outputs = design.Config.Outputs.Find_By_Names( names );
			// This is set before the labels are filled so the layout is already updated. An empty
			// match leaves the default 0 unchanged, so no layout callback runs and the whole
			// control is collapsed instead.
			Number_Of_Outputs = outputs.Length;
			if( Number_Of_Outputs == 0 )
			{
				Visibility = Visibility.Collapsed;
				return;
			}
			// The output's user name replaces the OUTn text that came from Output_Index.
			Output_0_Name_Label.Content = outputs[ 0 ].User_Name;
			Output_0_Select_Mode.Bind_To_Output( outputs[ 0 ] );
			Output_0_Skew.Bind_To_Output( outputs[ 0 ] );
			if( outputs.Length > 1 )
			{
				Output_1_Name_Label.Content = outputs[ 1 ].User_Name;
				Output_1_Select_Mode.Bind_To_Output( outputs[ 1 ] );
				Output_1_Skew.Bind_To_Output( outputs[ 1 ] );
			}
			if( outputs.Length > 2 )
			{
				Output_2_Name_Label.Content = outputs[ 2 ].User_Name;
				Output_2_Select_Mode.Bind_To_Output( outputs[ 2 ] );
				Output_2_Skew.Bind_To_Output( outputs[ 2 ] );
			}
		}		

		private void Update_Layout( )
		{//Output 2
			// Row 0 is always shown, and rows 1 and 2 appear once the count reaches 2 and 3. For
			// example, a count of 2 collapses row 2 and gives row 1 its fixed 31 pixel height.
			if( Number_Of_Outputs < 3 )
			{
                Output_2_Select_Mode_Row.Height = new GridLength( 1D , GridUnitType.Auto );
                Manage_Visibility( Visibility.Collapsed , Output_2_Name_Label , Output_2_Select_Mode , Output_2_Skew );
            }
			else
			{
				Output_2_Select_Mode_Row.Height = new GridLength( 31D , GridUnitType.Pixel ); //31
				Manage_Visibility( Visibility.Visible , Output_2_Name_Label , Output_2_Select_Mode , Output_2_Skew );
            }
            //Output 1
            if ( Number_Of_Outputs < 2 )
            {
                 Output_1_Select_Mode_Row.Height = new GridLength ( 1D , GridUnitType.Auto );
                 Manage_Visibility ( Visibility.Collapsed , Output_1_Name_Label , Output_1_Select_Mode , Output_1_Skew );
            }
            else
            {
                 Output_1_Select_Mode_Row.Height = new GridLength ( 31D , GridUnitType.Pixel );
                 Manage_Visibility ( Visibility.Visible , Output_1_Name_Label , Output_1_Select_Mode , Output_1_Skew );
            }
        }

		private void Adjust_Output_Index_Display( )
		{
			// The A suffix appears only with more than one output. Index 2 with one output gives
			// OUT2, and with three outputs gives OUT2A, OUT2B and OUT2C. The B and C labels are
			// set even when their rows are hidden.
			Output_0_Name_Label.Content = $"OUT{Output_Index}{( Number_Of_Outputs>1 ? "A" : "" )}";
			Output_1_Name_Label.Content = $"OUT{Output_Index}B";
			Output_2_Name_Label.Content = $"OUT{Output_Index}C";
        }

		private void Manage_Visibility( Visibility visibility , params UIElement[] elements )
		{
			foreach( var element in elements )
			{
				element.Visibility = visibility;
			}
		}
	}
}
