using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace FenteDex.EFLibrary.BaseObjects
{
    public enum Operator
    {
        Equal
    }

    /// <summary>
    /// Condição de pesquisa sobre uma propriedade da entidade.
    /// </summary>
    public class Condition
    {
        public string FieldName { get; set; }

        public Operator Operator { get; set; }

        public object Value { get; set; }
    }

    public static class ConditionExtensions
    {
        /// <summary>
        /// Monta o predicado com todas as condições (E lógico); sem condições, aceita todos.
        /// </summary>
        public static Func<T, bool> MakePredicate<T>(this List<Condition> conditions)
        {
            var parameter = Expression.Parameter(typeof(T), "x");
            Expression body = Expression.Constant(true);

            foreach (var condition in conditions)
            {
                var property = Expression.Property(parameter, condition.FieldName);
                var value = Expression.Constant(condition.Value.ParseValue(property.Type), property.Type);
                body = Expression.AndAlso(body, Expression.Equal(property, value));
            }

            return Expression.Lambda<Func<T, bool>>(body, parameter).Compile();
        }
    }
}
