namespace A
{
    /// <summary>
    /// The typed image resources of the viewer forms. The images are not shipped: each is a blank
    /// placeholder of its size.
    /// </summary>
    internal static class ViewerImages
    {
        internal static System.Drawing.Bitmap header3
        {
            get { return new System.Drawing.Bitmap(1, 1); }
        }
    }
}
