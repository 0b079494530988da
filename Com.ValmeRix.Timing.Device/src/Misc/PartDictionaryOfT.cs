/*
 * A dictionary of parts keyed by PartID. It supports lookup by application or function, optionally
 * limited to parts shown in the wizard to the current user. It also writes a per-part report and a
 * function/application grid. Lookups through its indexer yield null for unknown IDs instead of
 * throwing, and the protected Add used by derived classes rejects duplicate IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class PartDictionary<TPart> : Dictionary<PartID, TPart> where TPart: Part
	{
		public PartDictionary()
		{}

		/// <summary>
		/// This indexer hides the base one, so the null-on-missing behaviour applies only through a
		/// PartDictionary-typed reference. The setter overwrites silently, unlike Add.
		/// </summary>
		public new TPart this[PartID part_id]
		{
			get { return this.ContainsKey( part_id ) ? base[part_id] : null; }
			set { base[part_id] = value; }
		}

		/// <summary>
		/// Where is lazy, so the filter runs when the result is enumerated and sees parts added
		/// after this call.
		/// </summary>
		public IEnumerable<TPart> Find( TimingApplicationID application )
		{
			return this.Values.Where( vd => vd.Application_Ids.Contains( application ) );
		}

		public IEnumerable<TPart> Find( TimingFunctionID function_id )
		{
			return this.Values.Where( vd => vd.Function_Ids.Contains( function_id ) );
		}

		public IEnumerable<TPart> Find_With_User_Filter( TimingApplicationID application )
		{
			return Find( application ).Where( vd => vd.Show_In_Wizard_To_Current_User );
		}

		public IEnumerable<TPart> Find_With_User_Filter( TimingFunctionID function_id )
		{
			return Find( function_id ).Where( vd => vd.Show_In_Wizard_To_Current_User );
		}

		public void Write_Report( string outfile, LineOutputFormat format )
		{
			var loader = new LineOutputWriter( outfile, format );
			// Thirteen header cells match the thirteen values per line. "Inputs" and "Outputs"
			// appear twice: first as counts, then as comma-joined names.
			loader.Write_Header( "PartID", "Plls", "Inputs", "Outputs", "F_IN_Range", "F_Out_Range", "Package", "Short_Description", "Functions", "Apps Same", "Apps Separate", "Inputs", "Outputs");
			foreach( var vd in this.Values )
			{
				loader.Write_Line(
					vd.ID,
					vd.Num_PLLs,
					vd.Num_Inputs,
					vd.Num_Outputs,
					vd.Freq_In_Ranges,
					vd.Freq_Out_Ranges,
					vd.Package_Label,
					vd.Short_Description,
					StrEx.A_To_S( format, vd.Function_Ids ),
					StrEx.A_To_S( format, vd.Application_Ids ),
					StrEx.A_To_S( format, vd.Applications ),
					Join_Names( vd.Inputs.Names ),
					Join_Names( vd.Outputs.Names )
				);
			}
			loader.Close();
		}

		public void Write_Function_And_Application_Bingo_Sheet( string outfile, LineOutputFormat format )
		{
			var loader = new LineOutputWriter( outfile, format );
			var function_ids = Enums.Enum_Values<TimingFunctionID>();
			var application_ids = Enums.Enum_Values<TimingApplicationID>();
			// The header starts with two empty cells, one for the part-name column and one spacer.
			// Next come all function IDs, another spacer, then all application IDs. Each row below
			// follows the same layout: the name, an empty cell, one cell per function holding its
			// name if the part has it, another empty cell, then the application cells.
			var line = new StringList { "" };
			line.Add( "" );
			line.AA( function_ids );
			line.Add( "" );
			line.AA( application_ids );
			loader.Write_Header( line );

			foreach (var vd in this.Values.OrderBy(item => item.Name_For_Sort))
			{
				var data = new StringList();
				data.Add( vd.Name );
				data.Add( "" );
				foreach(var function_id in function_ids)
					if (vd.Function_Ids.Contains( function_id ))
						data.Add( function_id.ToString() );
					else
						data.Add( "" );

				data.Add( "" );

				foreach(var application_id in application_ids)
					if (vd.Application_Ids.Contains( application_id ))
						data.Add( application_id.ToString() );
					else
						data.Add( "" );

				loader.Write_Values( data );
			}

			loader.Close();
		}

		/// <summary>
		/// The check is needed because the indexer setter would otherwise replace an existing part
		/// without error.
		/// </summary>
		protected TPart Add( TPart part)
		{
			if (this.ContainsKey( part.ID ))
			{
				throw new AppException( "Can't add '{0}' twice", part.ID );
			}
				
			this[part.ID] = part;
			return part;
		}

		private string Join_Names( IList<string> list )
		{
			if (list == null || list.Count == 0)
				return "";
			else
				return String.Join( ",", list );
		}

		/// <summary>
		/// Splits on space, comma or slash, trims each token, and blanks any token that is exactly
		/// TS, S, Ts, ts or s. Empty tokens are kept: "A, B/s" gives "A", "", "B", "".
		/// </summary>
		protected StringList Create_Apps(string application_list)
		{
			var ret = new StringList();
			foreach (var list_item in Regex.Split( application_list, @"[ \,\/]" ))
			{
				var i = list_item.Trim();
				i = Regex.Replace( i, @"^(TS|S|Ts|ts|s)$", "" );
				ret.Add( i );
			}

			return ret;
		}
	}

}
