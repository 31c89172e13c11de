using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Provides extensions to IEnumerable
/// </summary>
/// <example>
/// OBMEREX_IEnumerableExtensions.cs is an extension problem for <see cref="IEnumerable"/></example>
public static class OBMEREX_IEnumerableExtensions {
  /// <summary>
  /// Advances the enumerator to the next element of the enumeration
  /// and performs the action the specified.
  /// </summary>
  public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
    // Runs eagerly, unlike LINQ operators; a null source throws.
    foreach(var x in source)
      action(x);
  }

  /// <summary>
  /// Concatenate the specified param.
  /// </summary>
  /// <returns>IEnumerabte collection.</returns>
  public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, params T[] param)
  {
    // The cast selects Enumerable.Concat with the params array as the second sequence, so
    // [1,2].Concat(3,4) yields 1,2,3,4.
    return Enumerable.Concat(source, (IEnumerable<T>)param);
  }

  /// <summary>
  /// Buffers the collection.
  /// </summary>
  /// <returns> IEnumerable collection.</returns>
  /// <param name="source">Source.</param>
  /// <param name="count">Count.</param>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  public static IEnumerable<IEnumerable<T>> Buffer<T>(this IEnumerable<T> source, Int32 count)
  {
    // Lazy: nothing runs, including the capacity check on count, until enumeration starts. Five
    // items with count 2 give [a,b], [c,d], [e].
    List<T> result = new List<T>(count);

    foreach (T item in source)
    {
      result.Add(item);
      if (result.Count == count)
      {
        yield return result;
        // A full chunk is replaced, not cleared, so callers may keep chunks already yielded.
        result = new List<T>(count);
      }
    }

    // Only the last chunk can be shorter than count; with count 0 every item ends up in this one
    // chunk.
    if (result.Count != 0)
        yield return result.ToArray();
  }

  /// <summary>
  /// Determines whether this instance is null or empty.
  /// </summary>
  public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) {

    if (source == null) {
      return true;
    }

    // Any stops after the first element, so large or lazy sources are not fully enumerated.
    return !source.Any();
  }

  /// <summary>
  /// Add the range to the collection
  /// </summary>
  public static void AddRange<T>(this IEnumerable<Terrain> source, params T[] collection) { foreach (var item in collection.Cast<Terrain>()) ((ICollection<Terrain>)source).Add(item); }

  static OBMEREX_IndexedItem<T> afi<T>(T x,int i) {
    return new OBMEREX_IndexedItem<T>(x, i);
  }
}

/// <summary>
/// Obmerex indexed item.
/// </summary>
public class OBMEREX_IndexedItem<T>
{
  /// <summary>
  /// Initializes a new instance of the <see cref="OBMEREX_IndexedItem"/> class.
  /// </summary>
  public OBMEREX_IndexedItem(T _element,int _index) {
    this.element = _element;
    this.index = _index;
  }
  /// <summary>
  /// Gets the element.
  /// </summary>
  public T element { get; private set; }
  /// <summary>
  /// Gets the index.
  /// </summary>
  public int index { get; private set; }
}
