/*
 * Builds the welcome guide for a new design as one XAML Span string and hands it to
 * x_Document.Markup. Init appends the markup in a fixed order: a title and numbered workflow, a
 * bold summary of the design sections, per-section guidance lists, and a closing image. The
 * design's part name and the image path fill the {0} placeholders. The first chunk opens the Span
 * and the last closes it, so the chunks must stay in this order, and together they must form
 * balanced markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class NewDesignIntroControl : UserControl
    {
        public NewDesignIntroControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new string and replaces the earlier markup wholesale, so repeated
        /// calls do not pile up text.
        /// </summary>
        public void Init(Data.ISingleDeviceDesign design)
        {
            // One builder collects every chunk so the markup is only used as a whole. No single
            // chunk is valid XAML by itself, because the Span's start and end tags sit in the
            // first and last chunks.
            Free.Misc.StringBuilder2 sb = new Free.Misc.StringBuilder2();

            // The xmlns on the root Span lets the string be read as WPF presentation XAML. The
            // part name is the argument for both {0} placeholders, in the bold heading and in the
            // data-sheet sentence. The numbered workflow refers to the M windows by their
            // subscripts 0 to 3, written as Runs with Subscript baseline alignment.
            sb.AppendLine(
@"<Span xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'>
    <Paragraph TextAlignment='Center'>
        <Run FontWeight='Bold' FontSize='20'>Creating a {0} Design</Run>
    </Paragraph>
    <Paragraph>
        The typical workflow is:
    </Paragraph>
    <List MarkerStyle='Decimal'>
        <ListItem>
            <Paragraph>
                Specify the desired input frequency(ies) in M<Run BaselineAlignment='Subscript'>1</Run>.
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Specify the desired output frequency(ies) in M<Run BaselineAlignment='Subscript'>0</Run>. The outputs dynamically update to reflect any changes to the
                input frequency MRATIO limits as new advanced options are specified in M<Run BaselineAlignment='Subscript'>2</Run> and M<Run BaselineAlignment='Subscript'>3</Run>.
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Check the frequency plan for any issues. Update the input and output frequencies and advanced settings until the plan is clean ('Design Status' is 'Ready for Export').
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Select the 'Export' button at the bottom of the M<Run BaselineAlignment='Subscript'>3</Run> window.
            </Paragraph>
        </ListItem>
    </List>
    <Paragraph>See the {0} Data Sheet for how the available advanced setting constrain the input and output frequencies available.</Paragraph>", design.Part_Name);
            // Bold summary of the sections in workflow order. Each heading is followed by a
            // normal-weight, smaller explanation held in its own Run, and the last two items carry
            // only their heading text.
            sb.AppendLine(
@"    <List FontWeight='Bold' FontSize='14.0'>
        <ListItem>
            <Paragraph>
                Configure the Reference Clock  <Run FontWeight='Normal' FontSize='12'>Select all Primary References and if necessary, auto-pick a pre-divider for something like an non-SAW oscillator reference.</Run>
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Specify The Input Frequencies  <Run FontWeight='Normal' FontSize='12'>Specify the primary inputs needed for desired output frequencies, and only select appropriate secondary input if desired.</Run>
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Specify The Requested Outputs  <Run FontWeight='Normal' FontSize='12'>Specify the frequencies needed for each of the disired outputs, based on the input frequency limits as seen and the output frequency availablity 'lookup assitant' which is a vertical scrollder on the left.</Run>
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Plan Status Overview  <Run FontWeight='Normal' FontSize='12'> Identify where to go if there are any issues with resealizing the requested frequencies or the advanced output settings.</Run>
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Advanced Configuration Options  <Run FontWeight='Normal' FontSize='12'>Specify any advanced settings such as spread spectrum, PLL loop bandwith, and if JESD204B is desired, the 'JESD204 Details' button becomes visible for SYSREF configuration details.</Run>
            </Paragraph>
        </ListItem>
        <ListItem>
            <Paragraph>
                Application Dropdown - Solutions for Common Designs </Paragraph>
            </ListItem>
        <ListItem>
            <Paragraph>
                Export To Evaluate - Export</Paragraph>
            </ListItem>
    </List>");
            // This first detailed section matches the first summary heading, and its circle
            // markers set it apart from the numbered workflow above.
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        Configure the Reference Clock
    </Paragraph>
    <List MarkerStyle='Circle'>
        <ListItem><Paragraph>Hover the mouse cursor over the reference clock input pins for input requirements and performance information, then select all appropriate inputs.</Paragraph></ListItem>
        <ListItem><Paragraph>If in Auto mode and how needed, select the pre-divider input value to make an input fit the frequency range requirements from having a non-SAW based source oscillator.</Paragraph></ListItem>
        <ListItem><Paragraph>IsClockIn 1 must always have a reference selection specified, and IsClockIn 2 is optional if the application calls for a secondary source if the prime source is unavailable.</Paragraph></ListItem>
        <ListItem><Paragraph>Use the blue text 'Why does the divider input say it's more than I selected?' to have insight into decisions being made by the <Hyperlink>Frequency Planner</Hyperlink>™.</Paragraph></ListItem>
    </List>");
            // Explains how the selected inputs bound the outputs that can be reached, referring to
            // the M0 and M2 windows and to the 'Failed' status in the Output Frequencies section.
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        Specify the Input Frequencies
    </Paragraph>
    <List MarkerStyle='Circle'>
        <ListItem><Paragraph>Refer to device data sheet to determine how input selection effects possible output availability.</Paragraph></ListItem>
        <ListItem><Paragraph>Each IsClockIn1 and IsClockIn2 typically has a compatanlbe lower limit based on lowest outpt frequency available. The M<Run BaselineAlignment='Subscript'>0</Run> widndow will denote the lower limit as the minimum frequency available by that input for the requested output.</Paragraph></ListItem>
        <ListItem><Paragraph>Due to the lower range of the input selected in the M<Run BaselineAlignment='Subscript'>2</Run>' window, additional information is shown for the maximum input frequency allowable by that input.</Paragraph></ListItem>
        <ListItem><Paragraph>All available output frequencies will be available while at least one IsClockIn is specified, allowing changing IsClockIn2 as a fast track immediately after outputs are designed or validation testing is underway.</Paragraph></ListItem>
        <ListItem><Paragraph>Select a primary input that is beyond the lower limit or the <Run FontStyle='Italic' Foreground='Blue'>Output Frequencies</Run> section will show 'Failed' for any requested outputs if using the PLL.</Paragraph></ListItem>
        <ListItem><Paragraph>If any input can satsify desired outputs and input frequency, the minimume input requirement will denote if any outputs were requested using the PLL.</Paragraph></ListItem>
    </List>");
            // Short section on entering outputs, pointing to the Fcode calculator and to M1 for
            // trying a desired input frequency.
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        Specify the Output Frequencies
    </Paragraph>
    <List MarkerStyle='Circle'>
        <ListItem><Paragraph>If this is the intial designof this outout, uses the 'Fcode Calcualator' to help identify potential resolutions when planning issues arise.</Paragraph></ListItem>
        <ListItem><Paragraph>If the design is being updated as new outputs frequencies are needed, enabled M<Run BaselineAlignment='Subscript'>1</Run> to have the ability to specify a desired input frequency and restore to normal settings before generating a plan to evaluate.</Paragraph></ListItem>
    </List>");
            // Output section whose third item holds a nested box-marker list of plan problems
            // inside its Paragraph, so the closing tags at the end must keep that nesting intact.
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        Output Frequencies
    </Paragraph>
    <List MarkerStyle='Circle'>
        <ListItem><Paragraph>Use the <Bold>Output Fcode Pairs</Bold> section of the window to update outouts.</Paragraph></ListItem>
        <ListItem><Paragraph>Manual entry (or manual pairing) of Fcode format is accomplished using format a/b expressed in <Run FontStyle='Italic' Foreground='Blue'>Input Frequency</Run>FIN q divider/<Run FontStyle='Italic' Foreground='Blue'>Output Frequency2</Run>FOUT.</Paragraph></ListItem>
        <ListItem><Paragraph>Use the <Bold>Tips Hints Guidance</Bold> section to identify why this plan is showing issues.<List MarkerStyle='Box'> 
               <ListItem><Paragraph>A Plan Violation, is shown in <Run FontStyle='Italic' Foreground='Red'>RED</Run>, if an input is selected for a different output and the PLL must be used due to exceeding the input frequency range.</Paragraph></ListItem>
               <ListItem><Paragraph>If Tips/Hints/Guidence notes that <Bold>Minimum NCO Resolution Constraint Violation</Bold> found meaning that the PLL cannot hit the exact output. The following guidence section describes available resolutions.</Paragraph></ListItem>
               </List>
        </Paragraph></ListItem>
    </List>");
            // Headings only: the JESD204 Details heading is followed directly by the Advanced
            // Configuration Options heading, whose list is appended in the next chunk.
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        JESD204 Details
    </Paragraph>");
            sb.AppendLine(
@"    <Paragraph FontSize='14.0' FontWeight='Bold'>
        Advanced Configuration Options
    </Paragraph>");
            // Four items that name the advanced panels in bold, each followed by a short
            // description of what the panel shows or allows.
            sb.AppendLine(
@"    <List MarkerStyle='Circle'>
        <ListItem><Paragraph><Bold>Output Drivers</Bold> Adjust output driver settings and quickly enable /disable outputs</Paragraph></ListItem>
        <ListItem><Paragraph><Bold>PLL Design Settings</Bold> Shows spread spectrum setings, PLL Loop Bandwith,  Recommended JA Estimates for the plan, and selected output banks.</Paragraph></ListItem>
        <ListItem><Paragraph><Bold>JA Estimation Details</Bold> Shows JA values per output. PLL Corrections are highlighted</Paragraph></ListItem>
        <ListItem NumberStyle='Decimal'><Paragraph><Bold>EXport Settings Customize Before Export</Bold> Allows final validation testing snd there settings (such as LDO mode / or fixed bias ) as well as provide the ability to lock the design from accidently being updated.</Paragraph></ListItem>
    </List>");
            // The image path is the argument for {0} in Source, and the image is drawn at a fixed
            // 335 by 299. This chunk also closes the Span opened in the first chunk, so it must
            // stay last.
            sb.AppendLine(
@"    <Paragraph>
        <Image Source='{0}' Width='335' Height='299'/>
    </Paragraph>

</Span>
", "Images/NewDesignIntro.png");

            // The markup is assigned once at the end, so x_Document only ever receives the
            // complete, closed Span.
            this.x_Document.Markup = sb.ToString();
        }
    }
}
