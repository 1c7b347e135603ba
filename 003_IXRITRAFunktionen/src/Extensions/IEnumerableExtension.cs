using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRITRA.Funktionen.Extensions {
    public static class IEnumerableExtension {
        /// <summary>
        /// Stellt eine aufgeteilte Liste in Päckchen gleicher Größe, definiert durch batchsize zum Arbeiten zur Verfügung.
        /// eine list der exakten länge (mit batch size) ist also im folgenden nicht möglich: [1] -&gt; [[1],[]]; gegeben sei batch size = 1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="batchSize">desired batch size</param>
        /// <returns>list of items.Count() / batchSize batches</returns>
        public static List<IEnumerable<T>> Batch<T>(this IEnumerable<T> items, int batchSize) {
            // Each batch is a materialised list, and the last one may be shorter: 7 items with
            // size 3 give batches of 3, 3 and 1. An empty source still yields one empty batch
            // because the loop body runs once. batchSize must be greater than zero.
            List<IEnumerable<T>> batches = new List<IEnumerable<T>>();
            int c = 0;
            do {
                // Skip and Count re-enumerate the source on every pass, so items must be
                // enumerable more than once.
                List<T> l = items.Skip(c).Take(batchSize).ToList();
                c += l.Count;
                batches.Add(l);
            } while (c < items.Count());

            return batches;
        } // Batch

        /// <summary>
        /// Stellt eine aufgeteilte Liste in Päckchen gleicher Größe zum Arbeiten zur Verfügung.
        /// Teilt die Liste anhand der zur Verfügung stehenden Prozessoren auf.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public static List<IEnumerable<T>> BatchCPU<T>(this IEnumerable<T> items) {
            // Aims for about 0.8 × the processor count as the number of batches. For example, 100
            // items on 8 cores gives 100 / 6.4 = 15 per batch, which makes 7 batches. When there
            // are fewer items than that count, the size is 0 and the whole input comes back as a
            // single batch.
            int batchSize = (int)(items.Count() / (Environment.ProcessorCount * 0.8));
            if(batchSize > 0)
                return items.Batch(batchSize);
            else
                return new List<IEnumerable<T>>() { items };
        } // BatchCPU
    } // IEnumerableExtension
} // namespace
