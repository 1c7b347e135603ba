/*
 * Splits a sequence into consecutive lists of BatchGröße items, with the last possibly shorter:
 * five items with size 2 give batches of 2, 2 and 1.
 */
using System.Linq;

namespace IXRITRA.CompilerServices.Extension
{
    public static class CompilerServices_Array
    {
        public static System.Collections.Generic.List<System.Collections.Generic.IEnumerable<T>> Batch<T>(this System.Collections.Generic.IEnumerable<T> items, int BatchGröße)
        {
            var lstBatch = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<T>>();
            var Index = 0;
            // BatchGröße must be positive, otherwise Index never advances; items is enumerated
            // again on each pass.
            while (Index < items.Count())
            {
                var curbatch = items.Skip(Index).Take(BatchGröße).ToList();
                Index = Index + curbatch.Count();
                lstBatch.Add(curbatch);
            }
            return lstBatch;
        }
    }
}
