/*
 * Declares a partial class whose public parameterless constructor runs no code of its own.
 */
namespace Com.ValmeRix.Timing.Device.Si5332
{
    public partial class Si5332FieldName
    {
        public Si5332FieldName()
        {

        }

    }
}
