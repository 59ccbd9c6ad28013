/*
 * Turns a sequence of bolt records into a list of numbered items for binding, sorted by support
 * level, then X, then Y. The numbering starts at 1 and follows that sorted order.
 */
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    public class BoltDataViewModel : RockMechanicsBaseViewModel
    {
        public List<BoltDataItem> DataItems { get; set; }

        public BoltDataViewModel()
        {
            
        }

        public void LoadDataPoints(IEnumerable<BoltData> data)
        {
            // A new list is made even when the input is null or empty, so any old items are
            // dropped and DataItems ends up empty rather than null.
            this.DataItems = new List<BoltDataItem>();
            if (data != null && data.Any())
            {
                int index = 1;
                foreach (var d in data.OrderBy(q => q.SupportLevel).ThenBy(q=>q.X).ThenBy(q=>q.Y))
                {
                    BoltDataItem item = new BoltDataItem
                    {
                        Index = index++,
                        BoltData= d
                    };
                    this.DataItems.Add(item);
                }
            }
            // This is raised in every case, including empty input, so bound views also refresh
            // when the items are cleared.
            this.RaisePropertyChanged("DataItems");
        }
    }
}
