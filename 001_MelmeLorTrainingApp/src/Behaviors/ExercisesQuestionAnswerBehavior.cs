/*
 * Builds an exercise question form inside the attached StackLayout whenever that layout's binding
 * context becomes an ExercisesTimeDataModel, and records the user's chosen answers in the bound
 * view model. Each question gets a numbered title, an HTML body, its options and a hidden
 * correct-answer label. Single-choice and judgment questions use a radio group, and
 * multiple-choice questions use checkboxes. Option handlers write into ViewModel.ResponseResult,
 * keyed by question Id, and reveal that question's answer label once an option is checked.
 * ViewModel must be set before the user checks an option, because the handlers read it at that
 * moment.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Behaviors
{
    public class ExercisesQuestionAnswerBehavior : Behavior<StackLayout>
    {
        /// <summary>
        /// Holds the layout this behavior is attached to, and is null after detaching. The context
        /// handler checks it, so a late context change on a detached layout builds nothing.
        /// </summary>
        public StackLayout Layout { get; set; }

        public ExercisesTimeDataModel ExercisesTimeDataModel
        {
            get => (ExercisesTimeDataModel)GetValue(ExercisesTimeDataModelProperty);
            set => SetValue(ExercisesTimeDataModelProperty, value);
        }

        /// <summary>
        /// OneWay, default null. The context handler also assigns this property from the layout's
        /// binding context.
        /// </summary>
        public static readonly BindableProperty ExercisesTimeDataModelProperty =
     BindableProperty.Create("ExercisesTimeDataModel", typeof(ExercisesTimeDataModel), typeof(ExercisesQuestionAnswerBehavior), null, BindingMode.OneWay);

        public ExercisesTimeViewModel ViewModel
        {
            get => (ExercisesTimeViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// The handlers write answers to this view model's ResponseResult. Nothing in this class
        /// assigns it, so it must come from a binding or be set directly.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty =
      BindableProperty.Create("ViewModel", typeof(ExercisesTimeViewModel), typeof(ExercisesQuestionAnswerBehavior), null, BindingMode.OneWay);

        protected override void OnAttachedTo(StackLayout bindable)
        {
            base.OnAttachedTo(bindable);
            Layout = bindable;
            // Each binding-context change rebuilds the whole form, so the handler is the only
            // place children are created.
            bindable.BindingContextChanged += Bindable_BindingContextChanged;
        }

        void Bindable_BindingContextChanged(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            // Other context types leave the current children untouched, including a null context.
            if (stackLayout != null && Layout != null && stackLayout.BindingContext is ExercisesTimeDataModel)
            {
                ExercisesTimeDataModel = (ExercisesTimeDataModel)stackLayout.BindingContext;

                // Clearing first keeps repeated context changes from stacking duplicate questions.
                Layout.Children.Clear();
                var index = 1;
                foreach (var question in ExercisesTimeDataModel.ExercisesQuestions)
                {
                    var questionWrap = new StackLayout();
                    // Only questions after the first get a top gap, so the form starts flush.
                    if (index > 1)
                        questionWrap.Margin = new Thickness(0, 20, 0, 0);
                    var questionTitle = new Label()
                    {
                        Text = $"问题{index}【{GetQuestionType(question.Type)}】",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                    };
                    questionWrap.Children.Add(questionTitle);

                    var questionBody = new Label()
                    {
                        Text = question.Body,
                        FontSize = 14,
                        LineBreakMode = LineBreakMode.WordWrap,
                        TextType = TextType.Html
                    };
                    questionWrap.Children.Add(questionBody);
                    Layout.Children.Add(questionWrap);
                    // One answer label per question. It starts with the prefix, gathers the
                    // correct flags as options are added, and stays hidden until the user checks
                    // an option.
                    var label = new Label();
                    label.Text = "正确答案：";
                    switch (question.Type)
                    {
                        // Single-choice and judgment questions share the radio group, which allows
                        // one checked option at a time. Multiple-choice questions add their
                        // checkboxes straight to Layout, so any number can be checked.
                        case (int)ExamType.SingleChoice:
                        case (int)ExamType.JudgmentalChoice:
                            Syncfusion.XForms.Buttons.SfRadioGroup radioGroup = new Syncfusion.XForms.Buttons.SfRadioGroup();
                            foreach (var item in question.ExercisesQuestionAnswers)
                            {
                                var button = new Syncfusion.XForms.Buttons.SfRadioButton()
                                {
                                    Text = item.Flag + "、" + item.Answer,
                                    LineBreakMode = Syncfusion.XForms.Buttons.LineBreakMode.WordWrap,
                                    FontSize = 14
                                };
                                button.StateChanged += (o, args) =>
                                {
                                    // Unchecking a radio button changes nothing here, because
                                    // checking its sibling already replaced the entry.
                                    if (args.IsChecked.HasValue)
                                    {
                                        if (args.IsChecked == true)
                                        {
                                            // Removing any existing entry first keeps at most one
                                            // entry per question, holding the latest choice.
                                            if (ViewModel.ResponseResult.Exists(a => a.Key == question.Id))
                                            {
                                                ViewModel.ResponseResult.Remove(ViewModel.ResponseResult.Find(a => a.Key == question.Id));
                                            }
                                            ViewModel.ResponseResult.Add(
                                                             new System.Collections.Generic.KeyValuePair<long, string>(question.Id, item.Flag));
                                            label.IsVisible = true;
                                        }
                                    }
                                };
                                button.TextColor = Color.FromHex("#303133");
                                radioGroup.Children.Add(button);
                                // Each correct flag is appended with a full-width comma, which the
                                // trim after the switch removes from the end.
                                if (item.IsCorrect)
                                    label.Text += item.Flag + "，";
                            }
                            Layout.Children.Add(radioGroup);
                            break;
                        case (int)ExamType.Multiple:
                            foreach (var item in question.ExercisesQuestionAnswers)
                            {
                                var checkbox = new Syncfusion.XForms.Buttons.SfCheckBox()
                                {
                                    Text = item.Flag + "、" + item.Answer,
                                    LineBreakMode = Syncfusion.XForms.Buttons.LineBreakMode.WordWrap,
                                    FontSize = 14
                                };
                                checkbox.StateChanged += (o, args) =>
                                {
                                    if (args.IsChecked.HasValue)
                                    {
                                        // The entry holds every checked flag of the question, joined
                                        // by ','. Unchecking the last one removes the entry.
                                        var flags = ViewModel.ResponseResult.Find(a => a.Key == question.Id).Value?.Split(',').ToList() ?? new System.Collections.Generic.List<string>();
                                        // The old entry is always removed, and a rebuilt one is
                                        // appended at the end of ResponseResult.
                                        if (ViewModel.ResponseResult.Exists(a => a.Key == question.Id))
                                        {
                                            ViewModel.ResponseResult.Remove(ViewModel.ResponseResult.Find(a => a.Key == question.Id));
                                        }
                                        if (args.IsChecked == true)
                                        {
                                            flags.Add(item.Flag);
                                            label.IsVisible = true;
                                        }
                                        else
                                            flags.Remove(item.Flag);
                                        if (flags.Count > 0)
                                            ViewModel.ResponseResult.Add(
                                                             new System.Collections.Generic.KeyValuePair<long, string>(question.Id, string.Join(",", flags)));
                                    }
                                };

                                if (item.IsCorrect)
                                    label.Text += item.Flag + "，";
                                Layout.Children.Add(checkbox);
                            }

                            break;
                    }
                    // Example: correct flags A and C leave the prefix plus "A，C，", which becomes
                    // the prefix plus "A，C".
                    label.Text = label.Text.TrimEnd('，');
                    label.TextColor = Color.Crimson;
                    label.FontSize = 14;
                    // This runs while building, before any user input, so the handlers' later
                    // IsVisible = true still reveals the label. For a type outside the three
                    // cases, no options are added but this label is still appended, holding only
                    // the prefix.
                    label.IsVisible = false;
                    Layout.Children.Add(label);
                    index++;
                }
            }
        }

        protected override void OnDetachingFrom(StackLayout bindable)
        {
            base.OnDetachingFrom(bindable);
            Layout = null;
            // Unsubscribing here stops a detached behavior from rebuilding a layout it no longer
            // owns.
            bindable.BindingContextChanged -= Bindable_BindingContextChanged;
        }

        /// <summary>
        /// Maps the question type to the tag shown in brackets in the title. Unknown types give an
        /// empty string, so the brackets appear empty.
        /// </summary>
        string GetQuestionType(int type)
        {
            switch (type)
            {
                case (int)ExamType.SingleChoice:
                    return "单选题";
                case (int)ExamType.Multiple:
                    return "多选题";
                case (int)ExamType.JudgmentalChoice:
                    return "判断题";
            }
            return string.Empty;
        }
    }

}
