using System;
using System.Reflection;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// A solver's planner properties by name: the overrides of a design's planner config set the
   /// solver's field or property of the override's ID, and the config reads its defaults back.
   /// </summary>
   public static class FreqPlanSolverMembers {
      const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

      public static MemberInfo Get_Reflected_Member(this IFreqPlanSolver solver, string name) {
         Type t = solver.GetType();
         return (MemberInfo)t.GetField(name, Flags) ?? t.GetProperty(name, Flags);
      }

      public static void Set_Reflected_Member(this IFreqPlanSolver solver, string name, object value) {
         MemberInfo member = solver.Get_Reflected_Member(name);
         if (member is FieldInfo field) field.SetValue(solver, Convert_To(value, field.FieldType));
         else if (member is PropertyInfo property) property.SetValue(solver, Convert_To(value, property.PropertyType), null);
         else throw new MissingMemberException(solver.GetType().Name, name);
      }

      public static object Get_Value(this IFreqPlanSolver solver, string name) {
         MemberInfo member = solver.Get_Reflected_Member(name);
         if (member is FieldInfo field) return field.GetValue(solver);
         if (member is PropertyInfo property) return property.GetValue(solver, null);
         throw new MissingMemberException(solver.GetType().Name, name);
      }

      public static RationalFraction Get_Frac(this IFreqPlanSolver solver, string name) {
         return (RationalFraction)Convert_To(solver.Get_Value(name), typeof(RationalFraction));
      }

      static object Convert_To(object value, Type type) {
         if (value == null || type.IsInstanceOfType(value)) return value;
         Type target = Nullable.GetUnderlyingType(type) ?? type;
         if (target.IsEnum) return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, value);
         if (target == typeof(RationalFraction)) {
            if (value is RationalFraction) return value;
            return new RationalFraction(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
         }
         if (value is RationalFraction frac && target == typeof(double)) return (double)frac;
         return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
      }
   }
}
