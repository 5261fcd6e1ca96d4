/*
 * Result of a subset selection: the chosen indexes and values, a Success flag and their total.
 */
using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Library.DataObjects
{
  public class SubsetSumResult
  {
    public List<int> SelectedIndexes { get; set; }
    public List<decimal> SelectedItems { get; set; }
    public bool Success { get; set; }
    /// <summary>
    /// Computed on every read, not stored; null SelectedItems gives 0, and [2.5, 3] gives 5.5.
    /// </summary>
    public decimal Sum
    {
      get 
      {
        if (SelectedItems != null)
          return SelectedItems.Sum();
        return 0;
      }
    }
  }
}
