/*
 * Backs a training list page that only loads its XAML layout, and a one-way converter that turns a
 * training data model into a date range label prefixed by the binding parameter.
 */
using System;
using System.Globalization;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    public partial class ListTrainingProject: BasePage
    {
        public ListTrainingProject()
        {
            InitializeComponent();
        }
    }

    public class DateRangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MyTrainingDataModel model = value as MyTrainingDataModel;
            if (model != null)
            {
                // With parameter "Plan: ", this yields "Plan: " then begin, " - " and end.
                return parameter.ToString() + string.Format("{0} - {1}", model.TrainingPlanBegin, model.TrainingPlanEnd);
            }
            // Any non-model value, including null, shows as blank text.
            return string.Empty;
        }

        /// <summary>
        /// Bindings using this converter must stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
