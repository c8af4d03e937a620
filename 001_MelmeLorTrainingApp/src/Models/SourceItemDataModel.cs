/*
 * Holds a bindable text/value pair. Both properties are assigned through the base class
 * SetProperty, like the other bindable models here.
 */
namespace MelmeLor.Training.App.Models
{
    public class SourceItemDataModel : BindingBaseModel
    {
        private string _text;
        private string _value;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public SourceItemDataModel()
        {

        }

        /// <summary>
        /// This constructor assigns through the properties, so SetProperty runs for both values.
        /// The parameterless constructor leaves both values null.
        /// </summary>
        public SourceItemDataModel(string text, string value)
        {
            Text = text;
            Value = value;
        }
    }
}
