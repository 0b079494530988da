namespace Com.ValmeRix.Timing.Device.Data {
   /// <summary>
   /// An object built in steps (deserialization, then Post_Deserialize): whether every step has
   /// run, so change handlers can ignore the changes made while it is being built.
   /// </summary>
   public interface IInstantiationState {
      bool Is_Fully_Instantiated { get; }
   }
}
