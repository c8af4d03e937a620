/*
 * Holds the filters for searching training records: a keyword, a status that defaults to "0", and
 * a date range. Keyword, Status and DateRange raise change notifications through SetProperty.
 * Start and End are plain properties without notification, and GetDataRange builds its text from
 * them alone.
 */
using MelmeLor.Training.App.Models;
using System;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    public class MyTrainingSearchModel : BindingBaseModel
    {
        private string _keyword;
        private string _dateRange;
        private string _status;
        public MyTrainingSearchModel()
        {
            Status = "0";
        }

        public string Keyword
        {
            get { return _keyword; }
            set { SetProperty(ref _keyword, value); }
        }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }
        public string DateRange
        {
            get { return _dateRange; }
            set
            {
                SetProperty(ref _dateRange, value);
            }
        }

        public string GetDataRange()
        {
            // Each missing end becomes an empty string. With only Start set, the result is the
            // start date followed by a trailing comma; with neither set, it is a single comma.
            return (Start.HasValue ? Start.Value.ToString("yyyy-MM-dd") : string.Empty) + "," + (End.HasValue ? End.Value.ToString("yyyy-MM-dd") : string.Empty);
        }
    }
}
