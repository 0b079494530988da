/*
 * Defines a report layout with a logo and page info in the top margin, and a page label, divider
 * line and rich-text body in the detail band. Callers fill the body by setting HTML through the
 * internal OZ field before export.
 */
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
namespace A {
    public class FSZ : DevExpress.XtraReports.UI.XtraReport {
		private System.ComponentModel.IContainer components;
		private DetailBand detail;
		private TopMarginBand topMargin;
		private BottomMarginBand bottomMargin;
		private XRPictureBox logo;
		internal XRRichText OZ;
        private XRPageInfo pageInfo;
        private XRLabel pageLabel;
        private XRLine divider;
        public FSZ() {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSZ));
            detail = new DevExpress.XtraReports.UI.DetailBand();
            pageLabel = new DevExpress.XtraReports.UI.XRLabel();
            divider = new DevExpress.XtraReports.UI.XRLine();
            OZ = new DevExpress.XtraReports.UI.XRRichText();
            topMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            pageInfo = new DevExpress.XtraReports.UI.XRPageInfo();
            logo = new DevExpress.XtraReports.UI.XRPictureBox();
            bottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)(OZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            pageLabel,
            divider,
            OZ});
            detail.HeightF = 170.8333F;
            detail.Name = ESZ.ZZ(628);
            detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            pageLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 83.29166F);
            pageLabel.Name = ESZ.ZZ(3035);
            pageLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            pageLabel.SizeF = new System.Drawing.SizeF(100F, 23F);
            pageLabel.Text = ESZ.ZZ(3035);
            divider.LocationFloat = new DevExpress.Utils.PointFloat(92.06076F, 63.54167F);
            divider.Name = ESZ.ZZ(1409);
            divider.SizeF = new System.Drawing.SizeF(557.9392F, 2.000008F);
            OZ.Font = new System.Drawing.Font(ESZ.ZZ(3052), 9.75F);
            OZ.LocationFloat = new DevExpress.Utils.PointFloat(3F, 27.04166F);
            OZ.Name = ESZ.ZZ(3083);
            OZ.SerializableRtfString = resources.GetString(ESZ.ZZ(3106));
            OZ.SizeF = new System.Drawing.SizeF(748F, 23F);
            topMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            pageInfo,
            logo});
            topMargin.HeightF = 90F;
            topMargin.Name = ESZ.ZZ(744);
            topMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            topMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            pageInfo.LocationFloat = new DevExpress.Utils.PointFloat(550F, 66.99999F);
            pageInfo.Name = ESZ.ZZ(3173);
            pageInfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            pageInfo.SizeF = new System.Drawing.SizeF(100F, 23F);
            logo.Image = ((System.Drawing.Image)(resources.GetObject(ESZ.ZZ(1003))));
            logo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.00001F);
            logo.Name = ESZ.ZZ(1042);
            logo.SizeF = new System.Drawing.SizeF(179.1667F, 57.08333F);
            logo.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            bottomMargin.Name = ESZ.ZZ(1069);
            bottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            bottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            detail,
            topMargin,
            bottomMargin});
            Margins = new System.Drawing.Printing.Margins(54, 45, 90, 100);
            Version = ESZ.ZZ(3196);
            ((System.ComponentModel.ISupportInitialize)(OZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

    }
}
