/*
 * Page that lists the exercises in a pivot. The page is its own data context, so bindings reach
 * the shared collection held by the App. Each pivot item gets its exercise as data context by
 * index, so pivot item order must match exercise IDs.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MyPower.Model;

namespace MyPower
{
    public partial class ExercisesList : PhoneApplicationPage
    {
        public ObservableCollection<Exercise> Exercises { get { return ExercisesData.Exercises; } }
        private App app = Application.Current as App;
        public ExercisesCollection ExercisesData { get { return app.ExercisesData; } }

        // Constructor
        public ExercisesList()
        {
            InitializeComponent();
            this.DataContext = this;
            foreach (Exercise Ex in Exercises)
            {
                (ExList.Items[Ex.ID] as PivotItem).DataContext = Ex;
            }
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button inherits its pivot item's exercise, and that exercise's ID is
            // passed to the level dialog as the id query parameter.
            Exercise ex = (sender as Button).DataContext as Exercise;
            string page = String.Format("?id={0}", ex.ID);
            NavigationService.Navigate(new Uri("/LevelDialog.xaml" + page, UriKind.Relative));
        }
    }
}
