using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Static utilities for DevExpress Gird Control
    /// </summary>
    public static class DevExGridUtil
    {
        /// <summary>
        /// Save the grid contents to an output file
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="format">Output format type</param>
        /// <param name="outfile">Output path to save</param>
        /// <param name="visible_rows_only">TRUE: Only visible rows; FALSE: All rows</param>
        public static void Export_To_File ( GridControl grid , LineOutputFormat format , 
                                            string outfile , bool visible_rows_only )
        {
            // The returned string is empty for file output and is not used.
            string s=  Export_To_File_V2 ( grid , format , outfile , System.Text.Encoding.Unicode , visible_rows_only ) ;
        }

        /// <summary>
        /// Save the grid contents to an output file
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="format">Output format type</param>
        /// <param name="outfile">Output path to save</param>
        /// <param name="encoding">Text encoding</param>
        /// <param name="visible_rows_only">TRUE: Only visible rows; FALSE: All rows</param>
        public static void Export_To_File ( GridControl grid , LineOutputFormat format , 
                                            string outfile , 
                                            System.Text.Encoding encoding ,
                                            bool visible_rows_only )
        {
            // Passing a non empty path sends the output to the file; the returned string is empty.
            string s = Export_To_File_V2 ( grid , format , outfile , encoding , 
                                          visible_rows_only ) ;
        }

        /// <summary>
        /// Save the grid contents to a test string
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="format">Output format type</param>
        /// <param name="visible_rows_only">TRUE: Only visible rows; FALSE: All rows</param>
        public static string Export_To_String ( GridControl grid , LineOutputFormat format ,
                                              bool visible_rows_only )
        {
            // The empty path is what switches the core export to string output; the encoding is
            // not used in that case.
            return Export_To_File_V2 ( grid , format , "" ,
                                     System.Text.Encoding.Unicode ,
                                     visible_rows_only ) ;
        }

        /// <summary>
        /// Export data in HTML and Text Format to the clipboard 
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="visible_rows_only">TRUE: Only visible rows; FALSE: All rows</param>
        /// <remarks>
        /// Supports Rich-Text and raw text pasting
        /// </remarks>
        public static void Export_Html_And_Text_To_Clipboard ( GridControl grid , 
                                                               bool visible_rows_only )
        {
            // Get text version 
            string simple = DevExGridUtil.Export_To_String ( grid , 
                                                             LineOutputFormat.Text ,
                                                             visible_rows_only ) ;

            // Get HTML version
            string html  = DevExGridUtil.Export_To_String ( grid , 
                                                             LineOutputFormat.HTML ,
                                                             visible_rows_only ) ;

            // Save
            UIUtils.Copy_HTML_To_Clipboard ( html , simple ) ;
        }

        /// <summary>
        /// Export data in Text Format to the clipboard 
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="visible_rows_only">TRUE: Only visible rows; FALSE: All rows</param>
        /// <remarks>
        /// Supports raw text pasting
        /// </remarks>
        public static void Export_Text_To_Clipboard ( GridControl grid ,
                                                             bool visible_rows_only )
        {
            // Get text version 
            string simple = DevExGridUtil.Export_To_String ( grid ,
                                                             LineOutputFormat.Text ,
                                                             visible_rows_only ) ;

            // Only plain text is placed on the clipboard, with no HTML form.
            UIUtils.Copy_Text_To_Clipboard ( simple ) ;
        }

        /// <summary>
        /// Count the number of visible rows
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <returns></returns>
        public static int Num_Visible_Rows ( GridControl grid )
        {
            // Counts rows after filtering, which is not the same as the count used to loop through
            // the data.
            return grid.DataController.VisibleCount ;
        }

        /// <summary>
        /// Count the total number of data rows in the grid
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <returns></returns>
        public static int Num_Data_Rows ( GridControl grid )
        {
            // Counts every source row, filtered or not; the export loops by list index up to this
            // count.
            return grid.DataController.ListSourceRowCount ;
        }

        /// <summary>
        /// Is the data row in visible list
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <param name="row_i">Row Index</param>
        /// <returns></returns>
        /// <remarks>
        /// Applies to rows that are not being filtered out or filtered in
        /// </remarks>
        public static bool Is_Data_Row_Visible ( GridControl grid , int row_i )
        {
            // This accepts RowHandle ! Not data index
            return grid.IsRowVisible ( grid.GetRowHandleByListIndex ( row_i ) ) ;
        }

        /// <summary>
        /// Set commit On Edit Change
        /// </summary>
        /// <param name="col"></param>
        /// <param name="auto_commit">set commit on edit change.  set class to null to clear setting</param>
        public static void Set_Commit_On_Edit_Change ( GridColumn col , bool auto_commit )
        {
            // Passes straight through; the setting is kept on the column by the commit helper.
            DevExGridCommitHelper.SetCommitOnValueChanged ( col , auto_commit ) ;

        }




        // ***************************************************************
        // *                        Core Export
        // ***************************************************************

        /// <summary>
        /// Internal
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="format">Output format type</param>
        /// <param name="outfile">Output path to save</param>
        /// <param name="encoding">Text encoding</param>
        /// <param name="visible_rows_only">True: Only the visible rows</param>
        /// <returns></returns>
        static string Export_To_File_V2 ( GridControl grid , LineOutputFormat format , 
                                          string outfile , System.Text.Encoding encoding ,
                                          bool visible_rows_only )
        {
           
            // **********************************************
            // *                  IO
            // **********************************************

            LineOutputFile output ;
            // An empty outfile means string output; any other value is treated as a file path.
            if ( outfile == "" )
                output = new LineOutputFile ( LineOutputFile.Output_Type.String , format ) ;
            else
                output = new LineOutputFile ( outfile , format , encoding ) ;

            // **********************************************
            // *                  Header
            // **********************************************
            List<string> header_cells = new List<string> () ;

            // Header and row cells both use Visible columns in the same grid.Columns order, so
            // each value sits under its own header.
            foreach ( var x in grid.Columns )
            {
                // The order is the collection order, which may differ from the order on screen if
                // columns were moved.
                if ( x.Visible == true )
                    header_cells.Add ( x.HeaderCaption.ToString () ) ;
            }

            // The header is written even when there are no rows, so an empty grid still gives one
            // header line.
            output.Write_Header ( header_cells ) ;

            // **********************************************
            // *                  Rows
            // **********************************************
            int num_data_rows = DevExGridUtil.Num_Data_Rows ( grid ) ;
            // Rows are walked in data source order, not in the grid's sorted order.
            for ( int i = 0 ; i < num_data_rows ; i++ )
            {
                // Only visible rows? Then ignored filtered
                if(visible_rows_only)
                {
                    // List indexes are turned into row handles before the visibility check,
                    // because IsRowVisible takes handles.
                    if ( Is_Data_Row_Visible ( grid , i ) == false )
                        continue ;
                }

                // **********************************************
                // *                  Cells
                // **********************************************
                List<string> cells = new List<string> () ;

                // Cells
                foreach ( var x in grid.Columns )
                {
                    // Hidden columns are left out here just as in the header, so the column counts
                    // match.
                    if ( x.Visible == true )
                    {
                        // Uses the text as shown, with formatting applied, not the raw value.
                        string value = grid.GetCellDisplayTextByListIndex ( i , x ) ;
                        // A null display text is added as null, and how it is written is left to
                        // the output writer.
                        cells.Add ( value ) ;
                    }
                }


                // **********************************************
                // *                  Append Text
                // **********************************************


                // Determine color - is this grid a logger ?
                Controls.LoggerControl.LogMessage logger_message = grid.GetRowByListIndex ( i ) as Controls.LoggerControl.LogMessage ;

                // Colorize it
                if ( logger_message != null )
                    output.Write ( logger_message.FG_Color , logger_message.BG_Color , cells ) ;
                else
                    output.Write ( cells ) ;

            } 

            // Close it
            output.Close () ;

            // **********************************************
            // *                  Close
            // **********************************************
            // Done writing - now return the result
            if(outfile == "" )
                return output.String_Builder.ToString () ;
            
            // File output returns an empty string; its contents are only in the file.
            return "" ;
        }
    }
}
