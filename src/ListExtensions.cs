using System;
using System.Collections.Generic;

public static class ListExtensions {
  // One generator for every shuffle, since generators made in the same tick share a seed.
  private static Random rng = new Random();

  /// <summary>
  /// Removes one occurrence per entry, so duplicates in objectsToRemove remove that many copies.
  /// </summary>
  public static void RemoveObjectsInList<T> (this List<T> list, List<T> objectsToRemove) {
    foreach(T o in objectsToRemove) {
      if (list.Contains(o)) {
        list.Remove(o);
      }
    }
  }

  /// <summary>
  /// Fisher-Yates: each pass swaps slot n with a random slot in 0..n.
  /// </summary>
  public static void Shuffle<T>(this List<T> list) {  
    int n = list.Count;  
    while (n > 1) {  
        n--;  
        int k = rng.Next(n + 1);  
        T value = list[k];  
        list[k] = list[n];  
        list[n] = value;  
    }  
  }
}
