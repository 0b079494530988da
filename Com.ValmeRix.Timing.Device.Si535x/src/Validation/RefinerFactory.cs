/*
 * Creates an object by reflection. Create checks that type is a T, picks the first constructor,
 * public or not, marked [ConstructorBinding(true)] whose single parameter accepts a TArg, and
 * invokes it with argument. Null, wrong or unbindable types throw before any object is made.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si535x.Validation {
   /// <summary>Marks the constructor that <see cref="RefinerFactory"/> binds when it creates an instance of the class.</summary>
   [AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
   internal sealed class ConstructorBindingAttribute : Attribute {
      /// <summary>Whether the constructor is bound.</summary>
      internal readonly bool Bind;

      internal ConstructorBindingAttribute(bool bind) {
         Bind = bind;
      }
   }

   /// <summary>Creates instances through their bound constructor, public or not, that takes one argument.</summary>
   internal static class RefinerFactory {
      internal static T Create<T, TArg>(Type type, TArg argument) where T : class {
         if (type == null) {
            throw new ArgumentNullException("type");
         }
         if (!typeof(T).IsAssignableFrom(type)) {
            throw new ArgumentException(type.FullName + " is not a " + typeof(T).Name + ".");
         }
         // GetConstructors has no fixed order, so which of two matches wins is not set.
         ConstructorInfo _Constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(c => {
               var _Binding = c.GetCustomAttribute<ConstructorBindingAttribute>(false);
               ParameterInfo[] _Parameters = c.GetParameters();
               // The test uses TArg, not the argument's runtime type: with TArg string an object
               // parameter matches, but with TArg object a string parameter does not.
               return _Binding != null && _Binding.Bind && _Parameters.Length == 1 && _Parameters[0].ParameterType.IsAssignableFrom(typeof(TArg));
            });
         if (_Constructor == null) {
            throw new MissingMethodException(type.FullName + " has no bound constructor taking " + typeof(TArg).Name + ".");
         }
         try {
            return (T)_Constructor.Invoke(new object[] { argument });
         } catch (TargetInvocationException ex) when (ex.InnerException != null) {
            // Callers get the constructor's own exception instead of the reflection wrapper.
            throw ex.InnerException;
         }
      }
   }
}
