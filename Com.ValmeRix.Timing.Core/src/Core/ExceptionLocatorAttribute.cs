namespace Com.ValmeRix.Timing.Core.Extensions.ExceptionLocator
{
    /// <summary>Marks a class whose exceptions are reported with the class that raised them.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ExceptionLocatorAttribute : System.Attribute
    {
    }
}
