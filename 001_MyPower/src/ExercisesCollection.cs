/*
 * Wraps the app's list of exercises to expose totals for binding and to save the list. The
 * constructor gives every exercise a back-reference to this wrapper. Through it, exercises call
 * AllPropertiesChanged when their state or level changes, which re-announces both totals. They
 * also call Save, which writes the whole list through DataManager.
 */
using System.Collections.ObjectModel;
using MyPower.Model;
using System.ComponentModel;

namespace MyPower
{
    public class ExercisesCollection : INotifyPropertyChanged
    {
        private ObservableCollection<Exercise> exercises;
        public ObservableCollection<Exercise> Exercises { get { return exercises; } }
        /// <summary>
        /// Counts exercises whose state is anything other than Off, so Finished ones count too.
        /// </summary>
        public int ProgCount
        {
            get
            {
                int count = 0;
                foreach (Exercise ex in exercises)
                {
                    if (ex.State != ExState.Off) count++;
                }
                return count;
            }
        }
        /// <summary>
        /// Sums Level over the same non-Off exercises; for example, levels 2 and 3 switched on and
        /// level 5 switched off give 5.
        /// </summary>
        public int TotalLevel
        {
            get
            {
                int count = 0;
                foreach (Exercise ex in exercises)
                {
                    if (ex.State != ExState.Off) 
                        count += ex.Level;
                }
                return count;
            }
        }
        public ExercisesCollection(ObservableCollection<Exercise> a_exercises)
        {
            exercises = a_exercises;
            foreach (Exercise ex in exercises)
            {
                ex.root = this;
            }
        }
        public void AllPropertiesChanged()
        {
            OnPropertyChanged("TotalLevel");
            OnPropertyChanged("ProgCount");
            
        }
        public void Save()
        {
            DataManager.SaveExercises(exercises);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
