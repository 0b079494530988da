/*
 * Generic contract for types that bind to a source of type T.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public interface IBindable<T>
    {
        void Bind(T source);
    }
}
