/*
 * Holds one exercise program: its position in the task list for its ID, its level, state, timing
 * and result history, serialized by DataContract for storage. Timing rests on LastProgramTime, set
 * when the program starts, and LastTaskTime, set by StartTimer. From these and the exercise's
 * RestTime, computed properties tell whether the user should rest, work or has let the task
 * expire, and how much overdue time has built up. NextTask records a done result, advances TaskId
 * and Level, and saves through root, so root must already be set by ExercisesCollection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace MyPower.Model
{
    [DataContract]
    public class Exercise : INotifyPropertyChanged
    {
        /// <summary>
        /// Multiple of RestTime after the last task beyond which a task is expired and the extra
        /// time counts as overdue.
        /// </summary>
        private const double BAD_COFF = 2.5;

        #region Members
        /// <summary>
        /// Back-reference set by ExercisesCollection; it is not a data member, so it is null on
        /// objects freshly read from storage.
        /// </summary>
        public ExercisesCollection root;

        private int id;
        
        private int taskId;

        private int level;

        private List<ResultSet> results;

        private ExState state;
        
        private DateTime lastTaskTime;

        private DateTime lastProgramTime;

        private TimeSpan prevBadTime;
        #endregion
        #region Statistic

        [DataMember]
        public List<ResultSet> Results
        {
            get 
            {
                // Created lazily, so Results is never null even when the stored data carries no
                // list.
                if (results == null)
                    results = new List<ResultSet>();
                return results;
            }
            set
            {
                results = value;
            }
        }
        [DataMember]
        public TimeSpan PrevBadTime
        {
            get
            {
                return prevBadTime;
            }
            set
            {
                prevBadTime = value;
            }
        }

        public TimeSpan BadTime
        {
            get
            {
                DateTime curTime = DateTime.Now;
                TimeSpan deltaTime = curTime - LastTaskTime;
                // The overdue part of the current gap is the time since the last task beyond
                // BAD_COFF times RestTime; if RestTime were 1 day, a 3-day gap would add 0.5 day
                // to PrevBadTime.
                TimeSpan curBadTime = deltaTime - TimeSpan.FromDays(BAD_COFF * ExerciseInfo.RestTime);
                if( curBadTime > TimeSpan.Zero)
                    return PrevBadTime + curBadTime;
                return PrevBadTime;
            }
        }

        public TimeSpan AllTime
        {
            get
            {
                return DateTime.Now - lastProgramTime;
            }
        }

        [DataMember]
        public DateTime LastProgramTime
        {
            get
            {
                return lastProgramTime;
            }
            set
            {
                lastProgramTime = value;
                OnPropertyChanged("LastProgramTime");
            }
        }

        [DataMember]
        public DateTime LastTaskTime
        {
            get
            {
                return lastTaskTime;
            }
            set
            {
                lastTaskTime = value;
                OnPropertyChanged("LastTaskTime");
                OnPropertyChanged("TaskState");
                OnPropertyChanged("TaskRestTime");
            }
        }
        #endregion
        #region Task
        public List<ITask> Tasks { get { return Registry.GetTasks(id); } }
        public ITask Task 
        { 
            get 
            {
                // Null once taskId reaches the end of the task list for this ID.
                if (Registry.GetTasks(ID).Count > taskId)
                {
                    return Registry.GetTasks(ID)[taskId];
                }
                else return null;
            } 
        }
        public double TaskProgress
        {
            get
            {
                double progress = 0;
                if (Task == null)
                {
                    progress = 100;
                }
                else
                {
                    // Share of the current level already passed: part 3 of 4 gives 100 * 2 / 4 =
                    // 50, and no task gives 100.
                    progress = 100.0 * (Task.LevelPart - 1) / Task.PartsCount;
                }
                return progress;
            }
        }
        #endregion
        #region Public members

        [DataMember]
        public ExState State
        {
            get
            {
                return state;
            }
            set
            {
                // Only a switch away from Off restarts the timing, setting both times equal and
                // clearing overdue time. Requiring root skips this while objects are being read
                // from storage, before ExercisesCollection links them.
                if (((root != null)) && (state == ExState.Off) && (state != value))
                {
                    
                    LastProgramTime = DateTime.Now;
                    LastTaskTime = LastProgramTime;
                    prevBadTime = TimeSpan.Zero;
                }
                state = value;
                OnPropertyChanged("State");
                if( root != null)
                    root.AllPropertiesChanged();
            }
        }

        [DataMember]
        public int TaskId
        {
            get
            {
                return taskId;
            }
            set
            {
                taskId = value;
                // The task-based computed properties are re-announced because they all derive from
                // taskId.
                OnPropertyChanged("Task");
                OnPropertyChanged("TaskState");
                OnPropertyChanged("TaskProgress");
            }
        }

        [DataMember]
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("ID");
            }
        }

        [DataMember]
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
                OnPropertyChanged("Level");
                if (root != null)
                    root.AllPropertiesChanged();
            }
        }
        
        public TaskState TaskState
        {
            get
            {
                DateTime now = DateTime.Now;
                TimeSpan dtime = now - LastTaskTime;
                // Rest needs both a gap under RestTime and a LastTaskTime that differs from
                // LastProgramTime. The State setter makes these two equal at the start, so a fresh
                // program shows Work, not Rest. Past BAD_COFF times RestTime, the task is Expired.
                if (dtime.TotalDays < ExerciseInfo.RestTime && this.LastTaskTime != this.LastProgramTime)
                    return TaskState.Rest;
                if (dtime.TotalDays < BAD_COFF *  ExerciseInfo.RestTime)
                    return TaskState.Work;
                return TaskState.Expired;
            }
        }

        public TimeSpan TaskWorkTime
        {
            get
            {
                DateTime now = DateTime.Now;
                TimeSpan dtime = now - LastTaskTime;
                // Time left before the task expires, or zero once it has.
                if (dtime.TotalDays < BAD_COFF * ExerciseInfo.RestTime)
                    return TimeSpan.FromDays(BAD_COFF * ExerciseInfo.RestTime) - dtime;
                return TimeSpan.Zero;
            }
        }

        public TimeSpan TaskRestTime
        {
            get
            {
                DateTime now = DateTime.Now;
                TimeSpan dtime = now - LastTaskTime;
                // Time left of the rest period, or zero once it is over.
                if (dtime.TotalDays < ExerciseInfo.RestTime)
                    return TimeSpan.FromDays(ExerciseInfo.RestTime) - dtime;
                return TimeSpan.Zero;
            }
        }
        #endregion
        #region Exercise Info
        public ExerciseInfo ExerciseInfo
        {
            get { return Registry.GetExerciseInfo(ID); }
        }
        #endregion

        #region INotifyPropertyChanged member
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public void NextTask()
        {
            AddResult(true);
            StartTimer(false);
            // On the last task, the level rises once and the state field is set to Finished
            // directly, so no State notification or totals refresh is raised. Otherwise TaskId
            // advances and Level follows the new task, with a sound when the level goes up.
            if (this.TaskId + 1 == this.Tasks.Count)
            {
                if (state != ExState.Finished)
                {
                    Level += 1;
                    PlaySound("Sounds\\levelUp.wav");
                }
                state = ExState.Finished;
            }
            else
            {
                TaskId += 1;
                if (Task.Level > Level)
                {
                    PlaySound("Sounds\\levelUp.wav");

                }
                Level = Task.Level;
            }
            root.Save();
        }

        private void AddResult(bool done)
        {
            MyPower.Model.ResultSet result = new MyPower.Model.ResultSet();
            result.date = DateTime.Now;
            result.TaskId = this.taskId;
            result.isDone = done;
            Results.Add(result);
        }

        public void StartTimer()
        {
            // Records an unfinished attempt, then restarts the timer and saves.
            AddResult(false);
            StartTimer(true);
        }

        public void StartTimer(bool savef)
        {
            DateTime curTime = DateTime.Now;
            TimeSpan deltaTime = curTime - LastTaskTime;
            // Adds the gap beyond BAD_COFF times RestTime to prevBadTime and restarts the gap at
            // now; NextTask passes false because it saves once at its end.
            TimeSpan curBadTime = deltaTime - TimeSpan.FromDays(BAD_COFF * ExerciseInfo.RestTime);
            LastTaskTime = curTime;
            prevBadTime += curBadTime;
            if (savef)
                root.Save();
        }

        public void FreezeProgram()
        {
            State = ExState.Off;
            root.Save();
        }

        public void SetLevel(string levelPower)
        {
            int i = 0;
            // Finds the position of levelPower in LevelPowers and takes the matching number from
            // LevelPowersNum as Level. It then points TaskId at the first task of that level.
            foreach (string l in ExerciseInfo.LevelPowers)
            {
                if (l == levelPower) break;
                i++;
            }
            Level=ExerciseInfo.LevelPowersNum[i];
            int j = 0;
            foreach (ITask u in Tasks)
            {
                if (u.Level == ExerciseInfo.LevelPowersNum[i])
                {
                    break;
                }
                j++;
            }
            TaskId = j;
            
        }

        private void PlaySound(string path)
        {
            // Loads a wav from the app package; FrameworkDispatcher.Update is called before Play
            // because XNA audio needs its dispatcher pumped outside a game loop.
            if (!string.IsNullOrEmpty(path))
                using (var stream = TitleContainer.OpenStream(path))
                    if (stream != null)
                    {
                        var effect = SoundEffect.FromStream(stream);
                        FrameworkDispatcher.Update();
                        effect.Play();
                    }
        }
    }


}
