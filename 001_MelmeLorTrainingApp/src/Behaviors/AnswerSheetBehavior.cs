/*
 * Fills a FlexLayout with numbered answer-sheet buttons each time its binding context becomes an
 * exam group. Each button's color stays bound to its question's answer. Clicks go to the view
 * model held in ViewModel; while that is null, a click does nothing.
 */
using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.Converters;
using MelmeLor.Training.App.Models;
using System;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Behaviors
{
    /// <summary>
    /// Builds one answer-sheet button per question of the group bound to the FlexLayout; a button
    /// is marked once its question has an answer and jumps to that question when clicked.
    /// </summary>
    public class AnswerSheetBehavior : Behavior<FlexLayout>
    {
        public ViewModels.MyTraining.TestExamViewModel ViewModel { get; set; }

        protected override void OnAttachedTo(FlexLayout bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.BindingContextChanged += Bindable_BindingContextChanged;
        }

        void Bindable_BindingContextChanged(object sender, EventArgs e)
        {
            var layout = (FlexLayout)sender;
            // A context of any other type, null included, leaves the existing buttons as they are.
            if (!(layout.BindingContext is ExamGroupDataModel group))
            {
                return;
            }

            // Clearing first means a new group replaces the previous group's buttons instead of
            // adding to them.
            layout.Children.Clear();
            for (int i = 0; i < group.Data.Count; i++)
            {
                var button = new SfButtonExt
                {
                    Text = (i + 1).ToString(),
                    GroupIndex = group.Index,
                    ItemIndex = i,
                    BindingContext = group.Data[i],
                    WidthRequest = 40,
                    HeightRequest = 40,
                    Margin = 5,
                };
                // Multiple-choice questions keep their answer in CustomAnswers and the others in
                // CustomAnswer, so the binding path follows the question type.
                var answer = group.Data[i].Type == (int)ExamType.Multiple ? nameof(ExamDataModel.CustomAnswers) : nameof(ExamDataModel.CustomAnswer);
                button.SetBinding(VisualElement.BackgroundColorProperty, answer, converter: new SfButtonBackgroundColorConvert());
                // The indexes are read from the button, so in a group with Index 1 the button
                // labelled 3 calls GoToItem(1, 2). ViewModel is read at click time.
                button.Clicked += (o, args) => ViewModel?.GoToItem(button.GroupIndex, button.ItemIndex);
                layout.Children.Add(button);
            }
        }

        protected override void OnDetachingFrom(FlexLayout bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= Bindable_BindingContextChanged;
        }
    }
}
