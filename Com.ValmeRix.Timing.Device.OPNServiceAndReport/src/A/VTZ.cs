/*
 * Lays out a printable page: logo, two heading labels and print date in the top margin, one
 * shrinkable rich-text box as detail, footer text and page numbers below.
 */
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
namespace A {
    /// <summary>
    /// Page layout for the design reports. DesignReport puts HTML into RZ and replaces the placeholders in
    /// the text of GZ, YZ and BZ.
    /// </summary>
    public class VTZ : DevExpress.XtraReports.UI.XtraReport {
        private System.ComponentModel.IContainer components;
		private DetailBand detail;
		private TopMarginBand topMargin;
		private BottomMarginBand bottomMargin;
		private XRPictureBox logo;
		private XRLine divider;
        private XRLabel pageLabel;
        /// <summary>
        /// Internal so DesignReport can set these controls.
        /// </summary>
        internal XRLabel GZ;
        internal XRLabel BZ;
        /// <summary>
        /// Can shrink from its 12-unit height, so short content leaves little blank space.
        /// </summary>
        internal XRRichText RZ;
        internal XRLabel YZ;
        private XRPageInfo createdDate;
        public VTZ() {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Margins 112 and 90 equal the top and bottom band heights, so the header and footer
        /// controls fill those margins exactly.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VTZ));
            this.detail = new DevExpress.XtraReports.UI.DetailBand();
            this.RZ = new DevExpress.XtraReports.UI.XRRichText();
            this.topMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.createdDate = new DevExpress.XtraReports.UI.XRPageInfo();
            this.YZ = new DevExpress.XtraReports.UI.XRLabel();
            this.GZ = new DevExpress.XtraReports.UI.XRLabel();
            this.logo = new DevExpress.XtraReports.UI.XRPictureBox();
            this.bottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.pageLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.BZ = new DevExpress.XtraReports.UI.XRLabel();
            this.divider = new DevExpress.XtraReports.UI.XRLine();
            ((System.ComponentModel.ISupportInitialize)(this.RZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.RZ});
            this.detail.HeightF = 12F;
            this.detail.Name = "Detail";
            this.detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.RZ.CanShrink = true;
            this.RZ.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RZ.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.RZ.Name = "Description";
            this.RZ.SerializableRtfString = resources.GetString(ESZ.ZZ(683));
            this.RZ.SizeF = new System.Drawing.SizeF(700F, 12F);
            this.topMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.createdDate,
            this.YZ,
			this.GZ,
			this.logo});
            this.topMargin.HeightF = 112F;
            this.topMargin.Name = "TopMargin";
            this.topMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.topMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.createdDate.Format = "{0:dd MMM yyyy}";
            this.createdDate.LocationFloat = new DevExpress.Utils.PointFloat(469.7918F, 64.79165F);
            this.createdDate.Name = "CreatedDate";
            this.createdDate.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.createdDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.createdDate.SizeF = new System.Drawing.SizeF(230.2083F, 23F);
            this.createdDate.StylePriority.UseTextAlignment = false;
            this.createdDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.YZ.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.YZ.LocationFloat = new DevExpress.Utils.PointFloat(147.9167F, 44.16668F);
            this.YZ.Name = "ReportFor";
            this.YZ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.YZ.SizeF = new System.Drawing.SizeF(552.0833F, 20.62499F);
            this.YZ.StylePriority.UseFont = false;
            this.YZ.StylePriority.UseTextAlignment = false;
            this.YZ.Text = "Bill of Materials OPN-Specific Top Level";
            this.YZ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
           this.GZ.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GZ.LocationFloat = new DevExpress.Utils.PointFloat(147.9167F, 23.54167F);
            this.GZ.Name = "PartNumber";
            this.GZ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.GZ.SizeF = new System.Drawing.SizeF(552.0833F, 20.625F);
            this.GZ.StylePriority.UseFont = false;
            this.GZ.StylePriority.UseTextAlignment = false;
            this.GZ.Text = "PartNumber";
            this.GZ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.logo.Image = ((System.Drawing.Image)(resources.GetObject("Logo.Image")));
            this.logo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 23.54167F);
            this.logo.Name = "Logo";
            this.logo.SizeF = new System.Drawing.SizeF(125F, 78.45833F);
            this.logo.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.bottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.pageLabel,
            this.BZ,
            this.divider});
            this.bottomMargin.HeightF = 90F;
            this.bottomMargin.Name = "BottomMargin";
            this.bottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.bottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.pageLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 46F);
            this.pageLabel.Name = "Page";
            this.pageLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.pageLabel.SizeF = new System.Drawing.SizeF(700F, 23F);
            this.pageLabel.StylePriority.UseTextAlignment = false;
            this.pageLabel.Text = "Page [Page # of Pages #]";
            this.pageLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.BZ.LocationFloat = new DevExpress.Utils.PointFloat(0F, 22.99998F);
            this.BZ.Name = "Copyright";
            this.BZ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.BZ.SizeF = new System.Drawing.SizeF(700F, 23F);
            this.BZ.StylePriority.UseTextAlignment = false;
            this.BZ.Text = "Copyright © Example Clock Corp. \\(a wholly owned subsidiary of Example" +
    " Holdings\\) 2000-2017, All Rights Reserved";
            this.BZ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.divider.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.divider.Name = "Divider";
            this.divider.SizeF = new System.Drawing.SizeF(700F, 23F);
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
			this.detail,
			this.topMargin,
			this.bottomMargin});
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margins = new System.Drawing.Printing.Margins(75, 75, 112, 90);
            this.Version = "14.2";
            ((System.ComponentModel.ISupportInitialize)(this.RZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
