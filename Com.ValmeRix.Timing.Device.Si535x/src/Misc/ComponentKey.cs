/*
 * Identifies a component by pairing a ComponentType with one character, for use as a value key.
 * Equality and the hash use the same two fields, and ToString fills both into a string-table
 * pattern. Both fields are readonly, so a key cannot change after construction and keeps its hash
 * while it sits in a hashed collection.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
   [Serializable]
   public class ComponentKey
   {
      public readonly ComponentType Component_Type;

      public readonly char Identifier;


      #region Construction

      public ComponentKey(ComponentType type, char identifier)
      {
         Component_Type = type;
         Identifier = identifier;
      }

      #endregion


      #region Object

      public override string ToString()
      {
         return string.Format(NativeInterop.StringTable.GetString(877), Component_Type, Identifier);
      }

      #endregion


      #region Equality

      public override int GetHashCode()
      {
         return NativeInterop.ValueComparer.CombineHashCodes(Component_Type, Identifier);
      }

      public override bool Equals(object obj)
      {
         return NativeInterop.ValueComparer.EqualsAs(this, obj, AreEqual);
      }

      static bool AreEqual(ComponentKey left, ComponentKey right)
      {
         var retval = left.Component_Type == right.Component_Type;
         retval     = retval && (left.Identifier == right.Identifier);

         return retval;
      }

      #endregion
   }
}
