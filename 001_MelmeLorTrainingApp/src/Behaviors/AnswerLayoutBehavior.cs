/*
 * Builds the answer controls for one exam question inside a StackLayout and saves every change to
 * the server. OnAttachedTo stores the layout and subscribes to BindingContextChanged. Each time
 * the layout's binding context becomes an ExamDataModel, the handler clears the layout and adds
 * either one radio group or a list of check boxes, chosen by the question type. Each control's
 * StateChanged handler writes the choice into the model, posts it to saveAnswer and asks the view
 * model's SubmitCommand to re-evaluate CanExecute. OnDetachingFrom removes the subscription and
 * clears Layout.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Behaviors
{
    public class AnswerLayoutBehavior : Behavior<StackLayout>
    {
        /// <summary>
        /// Set in OnAttachedTo and cleared in OnDetachingFrom; the handler builds nothing while it
        /// is null.
        /// </summary>
        public StackLayout Layout { get; set; }

        /// <summary>
        /// Two-way bindable property that the handler also assigns from the layout's binding
        /// context, so a binding on it sees the question currently shown.
        /// </summary>
        public static readonly BindableProperty ExamDataModelProperty = BindableProperty.Create(
            propertyName: nameof(ExamDataModel),
            returnType: typeof(ExamDataModel),
            declaringType: typeof(AnswerLayoutBehavior),
            defaultValue: default(ExamDataModel),
            defaultBindingMode: BindingMode.TwoWay);

        public ExamDataModel ExamDataModel
        {
            get { return (ExamDataModel)GetValue(ExamDataModelProperty); }
            set { SetValue(ExamDataModelProperty, value); }
        }

        /// <summary>
        /// Optional: every use goes through ?., so with no view model bound the answers are still
        /// saved but no command is refreshed.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
            propertyName: nameof(ViewModel),
            returnType: typeof(ViewModels.MyTraining.TestExamViewModel),
            declaringType: typeof(AnswerLayoutBehavior),
            defaultValue: default(ViewModels.MyTraining.TestExamViewModel),
            defaultBindingMode: BindingMode.TwoWay);

        public ViewModels.MyTraining.TestExamViewModel ViewModel
        {
            get { return (ViewModels.MyTraining.TestExamViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        protected override void OnAttachedTo(StackLayout bindable)
        {
            base.OnAttachedTo(bindable);
            Layout = bindable;
            bindable.BindingContextChanged += Bindable_BindingContextChanged;
        }

        /// <summary>
        /// Rebuilds from scratch on every context change, as when the layout is given another
        /// question. A context that is not an ExamDataModel leaves the existing children untouched.
        /// </summary>
        void Bindable_BindingContextChanged(object sender, EventArgs e)
        {
            if (sender is StackLayout layout)
            {
                if ((Layout != null) && (layout.BindingContext is ExamDataModel model))
                {
                    ExamDataModel = model;
                    Layout.Children.Clear();
                    // Type is an int compared with ExamType casts; a type matching no case leaves
                    // the layout empty after Clear.
                    switch (ExamDataModel.Type)
                    {
                        case (int)ExamType.SingleChoice:
                        case (int)ExamType.JudgmentalChoice:
                            {
                                // All radio buttons share one SfRadioGroup, which keeps at most
                                // one of them checked.
                                SfRadioGroup rGroup = new SfRadioGroup();
                                foreach (var item in ExamDataModel.Answers)
                                {
                                    // Initial state comes from the model: the button whose Flag
                                    // equals CustomAnswer starts checked, so a reopened question
                                    // shows the saved choice. StateChanged is attached after this
                                    // initializer, so setting IsChecked here posts nothing.
                                    SfRadioButton rButton = new SfRadioButton
                                    {
                                        Text = item.Answer,
                                        LineBreakMode = Syncfusion.XForms.Buttons.LineBreakMode.WordWrap,
                                        IsChecked = item.Flag == ExamDataModel.CustomAnswer,
                                    };
                                    // Runs on both checking and unchecking. Only a check changes
                                    // CustomAnswer, but the save and the CanExecute refresh run
                                    // either way, sending whatever CustomAnswer holds at that
                                    // moment.
                                    rButton.StateChanged += (o, args) =>
                                    {
                                        if (args.IsChecked.HasValue)
                                        {
                                            if (args.IsChecked.Value)
                                            {
                                                ExamDataModel.CustomAnswer = item.Flag;
                                            }
                                        }
                                        // The returned task is not awaited, so the handler returns
                                        // before the request finishes and any failure stays inside
                                        // that task.
                                        WebApiClient.POST<string>(@"/api/service/saveAnswer", new RestSharp.JsonParameter[]
                                        {
                                            new RestSharp.JsonParameter("id", ExamDataModel.Id),
                                            new RestSharp.JsonParameter("answer", ExamDataModel.CustomAnswer),
                                        });
                                        ViewModel?.SubmitCommand.ChangeCanExecute();
                                    };
                                    rButton.TextColor = Color.FromHex("#303133");
                                    rGroup.Children.Add(rButton);
                                }
                                Layout.Children.Add(rGroup);
                            }
                            break;
                        case (int)ExamType.Multiple:
                            foreach (var item in ExamDataModel.Answers)
                            {
                                // Starts checked when the saved CustomAnswers list already
                                // contains this answer's Flag.
                                SfCheckBox checkBox = new SfCheckBox
                                {
                                    Text = item.Answer,
                                    LineBreakMode = Syncfusion.XForms.Buttons.LineBreakMode.WordWrap,
                                    IsChecked = ExamDataModel.CustomAnswers.Exists(a => a == item.Flag),
                                };
                                // An unchecked or indeterminate state (IsChecked false or null)
                                // removes the flag; Remove does nothing when the flag is absent.
                                checkBox.StateChanged += (o, args) =>
                                {
                                    if (args.IsChecked.HasValue && args.IsChecked.Value)
                                    {
                                        ExamDataModel.CustomAnswers.Add(item.Flag);
                                    }
                                    else
                                    {
                                        ExamDataModel.CustomAnswers.Remove(item.Flag);
                                    }
                                    // Sorting makes the saved value independent of click order:
                                    // the same flags checked in any order produce the same
                                    // comma-joined string sent below.
                                    ExamDataModel.CustomAnswers = ExamDataModel.CustomAnswers.OrderBy(a => a).ToList();
                                    WebApiClient.POST<string>(@"/api/service/saveAnswer", new RestSharp.JsonParameter[]
                                    {
                                        new RestSharp.JsonParameter("id", ExamDataModel.Id),
                                        new RestSharp.JsonParameter("answer", string.Join(",",ExamDataModel.CustomAnswers)),
                                    });
                                    ViewModel?.SubmitCommand.ChangeCanExecute();
                                };
                                Layout.Children.Add(checkBox);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribing here stops the layout from calling back into a detached behavior.
        /// </summary>
        protected override void OnDetachingFrom(StackLayout bindable)
        {
            base.OnDetachingFrom(bindable);
            Layout = null;
            bindable.BindingContextChanged -= Bindable_BindingContextChanged;
        }
    }
}
