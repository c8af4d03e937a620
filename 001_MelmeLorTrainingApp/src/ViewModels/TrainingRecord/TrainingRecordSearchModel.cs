/*
 * Holds the training record filter: keyword, status code, date range text and optional Start and
 * End dates. GetDataRange turns the two dates into the text sent as the date filter.
 */
using MelmeLor.Training.App.Models;
using System;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    public class TrainingRecordSearchModel : BindingBaseModel
    {
        private string _keyword;
        private string _dateRange;
        private string _status;

        public TrainingRecordSearchModel()
        {
            // "0" is the first status choice offered by TrainingRecordViewModel and the value its
            // Reset restores.
            Status = "0";
        }

        public string Keyword { get { return _keyword; } set { SetProperty(ref _keyword, value); } }

        public string DateRange
        {
            get
            {
                return _dateRange;
            }
            set
            {
                SetProperty(ref _dateRange, value);
            }
        }

        /// <summary>
        /// Start and End raise no change notification and are read only through GetDataRange.
        /// </summary>
        public DateTime? Start { get; set; }

        public DateTime? End { get; set; }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetProperty(ref _status, value);
            }
        }

        public string GetDataRange()
        {
            // Unset dates leave their side empty: Start set with End null gives "yyyy-MM-dd," and
            // both null give ",".
            return $"{(Start.HasValue ? Start.Value.ToString("yyyy-MM-dd") : string.Empty)},{(End.HasValue ? End.Value.ToString("yyyy-MM-dd") : string.Empty)}";
        }
    }
}
