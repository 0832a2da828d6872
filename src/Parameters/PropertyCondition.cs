using System;
using System.Collections.Generic;
using System.Reflection;

namespace ProjectUV
{
    /// <summary>
    /// A condition on the object that ParameterMapping names on a player. A method named
    /// PropertyName is called with the three arguments, and the organization id as a fourth when
    /// it has [UseOrganizationId]; a bool property must equal BoolArg, a float property must be at
    /// least FloatArg.
    /// </summary>
    [Serializable]
    public class PropertyCondition
    {
        public ParameterProvider.ParameterMappingType ParameterMapping;
        public string PropertyName;
        public string StringArg;
        public float FloatArg;
        public bool BoolArg;

        public bool IsFulfilled(GlobalPlayer player, string organizationId = null)
        {
            object parameterObject = ParameterProvider.GetParameterObject(ParameterMapping, player);
            MethodInfo method = parameterObject.GetType().GetMethod(PropertyName);

            if (method != null)
            {
                object[] args = method.IsDefined(typeof(UseOrganizationIdAttribute), false)
                    ? new object[] { StringArg, FloatArg, BoolArg, organizationId }
                    : new object[] { StringArg, FloatArg, BoolArg };
                return (bool)method.Invoke(parameterObject, args);
            }

            object value = parameterObject.GetType().GetProperty(PropertyName).GetValue(parameterObject);
            if (value is bool)
            {
                return (bool)value == BoolArg;
            }
            return (float)value >= FloatArg;
        }

        /// <summary>
        /// Deep copy: each condition of the copy is its own.
        /// </summary>
        public static List<T> CopyConditions<T>(List<T> conditions) where T : PropertyCondition
        {
            return conditions.ConvertAll(condition => (T)condition.MemberwiseClone());
        }
    }

    /// <summary>
    /// A condition that triggers or completes a task.
    /// </summary>
    [Serializable]
    public class PropertyTaskCondition : PropertyCondition
    {
    }
}
