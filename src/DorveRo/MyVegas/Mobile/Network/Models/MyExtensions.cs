using System;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
  /// <summary>
  /// My extensions. This is needed for providing Shuffle for Generic Lists
  /// </summary>
  public static class MyExtensions
  {
    /// <summary>
    /// Shuffle the specified list.
    /// </summary>
    /// <param name="list">List.</param>
    /// <typeparam name="T">The element type.</typeparam>
    public static void Shuffle<T>(this IList<T> list)
    {
      // In-place Fisher–Yates shuffle. Lists of zero or one element stay unchanged.
      System.Random rng = new System.Random();
      int n = list.Count;
      while (n > 1) {
        n--;
        // The upper bound is exclusive, so k is in 0..n and an element may stay put; n=3 gives
        // 0..3.
        int k = rng.Next(n + 1);
        T value = list[k];
        list[k] = list[n];
        list[n] = value;
      }
    }
  }
}
