// Stand-in for Syncfusion.SfCalendar.XForms (SfCalendar), which cannot be had here: a calendar
// that holds the range the person selects.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode { SingleSelection, MultiSelection, RangeSelection }

    public class SelectionRange
    {
        public SelectionRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; }
        public DateTime EndDate { get; }
    }

    public class SfCalendar : View
    {
        public SelectionMode SelectionMode { get; set; }
        public double HeaderHeight { get; set; }
        public object SelectedRange { get; set; }
    }
}
