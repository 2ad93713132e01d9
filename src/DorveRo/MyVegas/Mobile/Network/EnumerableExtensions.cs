using System;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Combines two enumerables together.
        /// The result stops at the end of the shorter enumerable.
        /// 
        /// <example>
        /// {'1', '2', '3', '5'}.Zip({'4', '5'}) =>
        /// {'14', '25'}
        /// </example>
        /// </summary>
        /// <param name="seqA">The first sequence to combine.</param>
        /// <param name="seqB">The second sequence to combine</param>
        /// <param name="func">The function to combine there results.</param>
        /// <returns>The combined enumerables.</returns>
        public static IEnumerable<T> Zip<A, B, T>(this IEnumerable<A> seqA, IEnumerable<B> seqB, Func<A, B, T> func)
        {
            if (seqA == null)
            {
                throw new ArgumentNullException("seqA");
            }

            if (seqB == null)
            {
                throw new ArgumentNullException("seqB");
            }

            using (var iteratorA = seqA.GetEnumerator())
            using (var iteratorB = seqB.GetEnumerator())
            {
                // Short-circuit order means that when seqB ends first, seqA has already been
                // advanced one item past the last pair.
                while (iteratorA.MoveNext() && iteratorB.MoveNext())
                {
                    yield return func(iteratorA.Current, iteratorB.Current);
                }
            }
        }

        /// <summary>
        /// Allows re-ordering an <see cref="IEnumerable{T}"/>
        /// into a random order using the Fisher-Yates shuffle.
        /// </summary>
        /// <example>
        /// var typesShuffled = Enum.GetValues(typeof(MyType)).Shuffle();
        /// </example>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            var rng = new Random();
            var sourceArray = source.ToArray();
            for (var n = 0; n < sourceArray.Length; n++)
            {
                // Each step picks from the unconsumed range [n, Length).
                var k = rng.Next(n, sourceArray.Length);
                yield return sourceArray[k];
                // The picked slot takes the element at n, which is never read again. For {a,b,c}
                // with k=2 at n=0, c is yielded and b,a remain in slots 1..2.
                sourceArray[k] = sourceArray[n];
            }
        }
    }
}
