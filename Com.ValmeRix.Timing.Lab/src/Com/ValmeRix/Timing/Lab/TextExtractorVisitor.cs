/*
 * Two NuDoq visitors turn documentation elements into text by appending to a private StringBuilder
 * as the tree is walked, then returning it from ToString. TextExtractorVisitor keeps the content
 * and puts markers around examples and code. DocCommentTextVisitor lays out members with a dashed
 * rule, section headings, prefixed code lines and formatted see links. Each override writes its
 * own text and calls the base method so that child elements are visited, except the see handlers,
 * which write only the link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using NuDoq;


// For Visual Studio xml comments specification see:  
//    https://docs.microsoft.com/en-us/dotnet/csharp/codedoc



namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    ///  This class extracts plain text from a DOC Queue element.
    /// </summary>
    public class TextExtractorVisitor : Visitor
    {
        /// <summary>
        /// Collects output for the whole life of the instance, so visiting twice appends to the
        /// earlier text.
        /// </summary>
        private StringBuilder Out = new StringBuilder();
        public TextExtractorVisitor()
        {
        }

        //***************
        public override string ToString()
        {
            return Out.ToString();
        }

        //********************************
        public override void VisitExample(Example example)
        {
            // The opening and closing markers surround the children visited by the base call.
            Out.Append(ARU.ZZ(0x13d3));
            base.VisitExample(example);
            Out.Append(ARU.ZZ(0x13de));
        }


        //********************************
        public override void VisitCode(Code code)
        {
            // Code content is written straight between the same markers, and the base call comes
            // after the closing marker.
            Out.Append(ARU.ZZ(0x13d3));
            Out.AppendLine(code.Content);
            Out.Append(ARU.ZZ(0x13de));
            base.VisitCode(code);
        }
        public override void VisitText(Text text)
        {
            Out.Append(text.Content);
            base.VisitText(text);
        }

        public override void VisitPara(Para para)
        {
            // A line break is written, then the paragraph's children are visited so its text is
            // kept.
            Out.AppendLine(ARU.ZZ(0x13eb));
            base.VisitPara(para);
        }
    }


    /// <summary>
    ///  Extracts the plain text from a Doc comment &lt;doc&gt; element.
    /// </summary>
    public class DocCommentTextVisitor : Visitor
    {
        private StringBuilder Out = new StringBuilder();
        public DocCommentTextVisitor()
        {
        }

        public override string ToString()
        {
            return Out.ToString();
        }

        /// <summary>
        ///  Extracts the plain text of an element.
        /// </summary>
        public static string Extract(Element element)
        {
            // A new visitor for each call keeps the output limited to this element.
            DocCommentTextVisitor visitor = new DocCommentTextVisitor();
            element.Accept(visitor);
            return visitor.ToString();
        }

        public override void VisitMember(Member member)
        {
            Out.AppendLine();
            // A 50-dash rule and a line with the member Id start each member's block.
            Out.AppendLine(new string('-', 50));
            Out.AppendLine(ARU.ZZ(0x13f4) + member.Id);
            base.VisitMember(member);
        }

        public override void VisitSummary(Summary summary)
        {
            // A blank line and then a heading line come before the section's children; remarks and
            // examples follow the same pattern.
            Out.AppendLine();
            Out.AppendLine(ARU.ZZ(0x13f9));
            base.VisitSummary(summary);
        }

        public override void VisitRemarks(Remarks remarks)
        {
            Out.AppendLine();
            Out.AppendLine(ARU.ZZ(0x140e));
            base.VisitRemarks(remarks);
        }

        public override void VisitExample(Example example)
        {
            Out.AppendLine();
            Out.AppendLine(ARU.ZZ(0x1423));
            base.VisitExample(example);
        }

        public override void VisitC(C code)
        {
            // Inline code is wrapped between two strings without any line breaks.
            Out.Append(ARU.ZZ(0x143a));
            Out.Append(code.Content);
            Out.Append(ARU.ZZ(0x143f));
            base.VisitC(code);
        }

        public override void VisitCode(Code code)
        {
            Out.AppendLine();
            Out.AppendLine();
            // Content is split only on Environment.NewLine, so text with other line endings stays
            // one piece; each piece gets the same prefix.
            foreach (string line in code.Content.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
            {
                Out.Append(ARU.ZZ(0x1444));
                Out.AppendLine(line);
            }
            Out.AppendLine();
            base.VisitCode(code);
        }

        public override void VisitText(Text text)
        {
            Out.Append(text.Content);
            base.VisitText(text);
        }

        public override void VisitPara(Para para)
        {
            // Two line breaks before and after the children set the paragraph apart from the text
            // around it.
            Out.AppendLine();
            Out.AppendLine();
            base.VisitPara(para);
            Out.AppendLine();
            Out.AppendLine();
        }

        public override void VisitSee(See see)
        {
            // A see without a cref writes nothing, and its children are not visited because the
            // base method is not called.
            if (see.Cref == null)
                return;
            string cref = Clean_Cref(see.Cref);
            // Substring(2) drops the first two characters of the cleaned cref for format argument
            // 0, while the whole cleaned cref is argument 1; a cleaned cref shorter than two
            // characters throws.
            Out.AppendFormat(ARU.ZZ(0x144d), cref.Substring(2), cref);
        }

        public override void VisitSeeAlso(SeeAlso seeAlso)
        {
            if (seeAlso.Cref == null)
                return;
            string cref = Clean_Cref(seeAlso.Cref);
            Out.AppendFormat(ARU.ZZ(0x1466), cref.Substring(2), cref);
        }

        private string Clean_Cref(string cref)
        {
            // Two different strings are both replaced with the same text, and then every
            // occurrence of a third string is removed.
            return cref.Replace(ARU.ZZ(0x147b), ARU.ZZ(0x147e)).Replace(ARU.ZZ(0x101a), ARU.ZZ(0x147e)).Replace(ARU.ZZ(0xf19), "");
        }
    }
}
