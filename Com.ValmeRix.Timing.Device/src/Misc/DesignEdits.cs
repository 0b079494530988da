namespace Com.ValmeRix.Timing.Device.Misc {
   /// <summary>
   /// One change to a design, applied by the design meta (IDesignMeta.Apply_Edits): PLL edits,
   /// clock edits, and edits that apply themselves (IDesignEditWithApply).
   /// </summary>
   public interface IDesignEdit {
   }

   /// <summary>
   /// An edit of one PLL's settings; each family's design meta applies it in Do_Edit_PLL.
   /// </summary>
   public interface IPLLEdit : IDesignEdit {
   }
}
