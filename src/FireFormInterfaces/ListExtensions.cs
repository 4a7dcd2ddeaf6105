using System.Collections.Generic;

namespace FireFormInterfaces
{
   public static class ListExtensions
   {
      /// <summary>Splits a list into consecutive chunks of chunkSize, in order; the last may be shorter.</summary>
      public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
      {
         var chunks = new List<List<T>>();
         for (int i = 0; i < source.Count; i += chunkSize)
         {
            chunks.Add(source.GetRange(i, System.Math.Min(chunkSize, source.Count - i)));
         }
         return chunks;
      }
   }
}
