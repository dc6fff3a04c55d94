/*
 * Equality comparer for enum-like value types, built from expression trees; each call builds and
 * compiles a fresh delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace buffet
{
    public class EnumComparer<T> : IEqualityComparer<T> where T : struct
    {
        public bool Equals(T first, T second)
        {
            var firstParam = Expression.Parameter(typeof(T), "first");
            var secondParam = Expression.Parameter(typeof(T), "second");

            return (Expression.Lambda<Func<T, T, bool>>(
                Expression.Equal(firstParam, secondParam), firstParam, secondParam)
                    .Compile())
                    (first, second);
        }

        public int GetHashCode(T instance)
        {
            var param = Expression.Parameter(typeof(T), "instance");

            // The hash is the value converted to int, so a member with value 3 hashes to 3.
            return (Expression.Lambda<Func<T, int>>(
                Expression.Convert(param, typeof(int)), param)
                    .Compile())
                    (instance);
        }
    }
}
