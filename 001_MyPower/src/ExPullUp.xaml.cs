/*
 * Shows one exercise from the app-wide collection and lets the user advance its task, freeze its
 * program or start its timer. The page, its title, content panel and info panel all bind to that
 * same exercise, read through the shared app instance. Each action changes the exercise first and
 * then navigates back, so the previous page sees the new state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyPower.Model;
using System.Collections.ObjectModel;


namespace MyPower
{
    public partial class ExPullUp : PhoneApplicationPage
    {
        public ObservableCollection<Exercise> Exercises
        {
            get { return ExercisesData.Exercises; }
        }

        public ExercisesCollection ExercisesData
        {
            get { return app.ExercisesData; }
        }

        public Exercise CurrentExercise
        {
            // Fixed index into the shared collection, re-read on every access; the indexer throws
            // if fewer than five exercises exist.
            get { return Exercises[4]; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this is set before
        /// CurrentExercise is read there.
        /// </summary>
        private App app = Application.Current as App;

        public ExPullUp()
        {
            InitializeComponent();
            
            this.DataContext = this;
            this.PageTitle.DataContext = this.CurrentExercise;
            this.ContentPanel.DataContext = this.CurrentExercise;

            this.InfoPanel.DataContext = CurrentExercise;

            // Only Rest is handled; Work and Expired leave the first menu item as it is.
            switch (CurrentExercise.TaskState)
            {                
                case TaskState.Rest:
                    (this.ApplicationBar.MenuItems[0] as ApplicationBarMenuItem).IsEnabled = false;
                    break;
            }
        }

        private void done_Click(object sender, RoutedEventArgs e)
        {
            this.CurrentExercise.NextTask();
            NavigationService.GoBack();
        }

        private void FreezeProgram_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Ваш уровень сохранится, но все данные по затраченным дням будут потеряны", "Завершение программы", MessageBoxButton.OKCancel);
            // Cancel leaves the exercise unchanged and the page open.
            if (result == MessageBoxResult.OK)
            {
                this.CurrentExercise.FreezeProgram();
                NavigationService.GoBack();
            }
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentExercise.StartTimer();
            NavigationService.GoBack();
        }

    }
}
