/*
 * Stores exercises and system data in isolated-storage application settings under fixed keys, and
 * migrates older saved exercises on load. LoadExercises prefers the current key. If only the
 * legacy key exists, it runs UpdateTo1, which backs up a deep copy, reshapes the list and rebuilds
 * past results. The result is then saved under the current key and the legacy entry is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Linq;

namespace MyPower.Model
{
    public static class DataManager
    {
        private static readonly string EXERCISES_KEY_v1 = "exv1";
        private static readonly string EXERCISES_KEY = "ex";
        private static readonly string EXERCISES_BACKUP_KEY = "exbackup";
        private static readonly string DATA_KEY = "systemdata";
        private static readonly IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;

        public static void SaveExercises(ObservableCollection<Exercise> exercises)
        {
            // Add is used for a new key and the indexer for an existing one; storage.Save then
            // writes the settings out, as in the other save methods.
            if (!storage.Contains(EXERCISES_KEY_v1))
            {
                storage.Add(EXERCISES_KEY_v1, exercises);
            }
            else
            {
                storage[EXERCISES_KEY_v1] = exercises;
            }
            storage.Save();
        }

        public static void SaveBackUpExercises(ObservableCollection<Exercise> exercises)
        {
            if (!storage.Contains(EXERCISES_BACKUP_KEY))
            {
                storage.Add(EXERCISES_BACKUP_KEY, exercises);
            }
            else
            {
                storage[EXERCISES_BACKUP_KEY] = exercises;
            }
            storage.Save();
        }
        public static ObservableCollection<Exercise> LoadExercises()
        {
            // Returns null when neither key exists, so callers must handle a first run. Because
            // the legacy key is removed after migrating, UpdateTo1 runs only once.
            if (!storage.Contains(EXERCISES_KEY_v1))
            {
                if (!storage.Contains(EXERCISES_KEY))
                    return null;
                else
                {
                    var exs = UpdateTo1();
                    SaveExercises(exs);
                    storage.Remove(EXERCISES_KEY);
                    return exs;
                }
            }
            return storage[EXERCISES_KEY_v1] as ObservableCollection<Exercise>;
        }

        private static ObservableCollection<Exercise> CopyExercises(ObservableCollection<Exercise> exercises)
        {
            // Round-trips the list through DataContractSerializer in memory to get an independent
            // deep copy, so the backup is untouched by the edits UpdateTo1 makes afterwards.
            var serializer = new DataContractSerializer(typeof(ObservableCollection<Exercise>));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, exercises);
                stream.Position = 0;
                return (ObservableCollection<Exercise>)serializer.ReadObject(stream);
            }
        }

        private static ObservableCollection<Exercise> UpdateTo1()
        {
            ObservableCollection<Exercise> exercises = storage[EXERCISES_KEY] as ObservableCollection<Exercise>;

            SaveBackUpExercises(CopyExercises(exercises));


            // A list of four gets a fifth exercise appended, with ID 4, level 0 and state Off.
            if (exercises.Count == 4) // update 0.85 - > 1.0.
            {
                Exercise newEx = new Exercise();
                newEx.ID = 4;
                newEx.Level = 0;
                newEx.State = ExState.Off;
                exercises.Add(newEx);
            }
            // Active exercises 1 to 3 have TaskId shifted by a fixed offset each, and Level reset
            // to that of the new task. Any exception here, such as a null Task past the list end,
            // is swallowed, and the remaining shifts are skipped.
            try
            {
                if (exercises[1].State == ExState.On)
                {
                    exercises[1].TaskId += 20;
                    exercises[1].Level = exercises[1].Task.Level;
                }
                if (exercises[2].State == ExState.On)
                {
                    exercises[2].TaskId += 6;
                    exercises[2].Level = exercises[2].Task.Level;
                }
                if (exercises[3].State == ExState.On)
                {
                    exercises[3].TaskId += 15;
                    exercises[3].Level = exercises[3].Task.Level;
                }
            }
            catch{}

            // Восстановление прогресса
            double BAD_COFF = 2;
            // Divisor per exercise used with BAD_COFF: one task is rebuilt per two work days, or
            // per one day for the fourth exercise.
            double[] exCoff = new double[] { 1, 1, 1, 0.5 };
            for (int i = 0; i < 4; i++)
            {
                if (exercises[i].State == ExState.On)
                {
                    try
                    {
                        TimeSpan allTime = exercises[i].AllTime;
                        TimeSpan badTime = exercises[i].BadTime;
                        TimeSpan workTime = allTime - badTime;
                        // Work time is the time since the program started minus overdue time; only
                        // spans between zero and a year are used.
                        if (workTime > TimeSpan.Zero && workTime < TimeSpan.FromDays(365))
                        {
                            int dbgn = (int)(workTime.TotalDays / (BAD_COFF * exCoff[i]));
                            int dbegin = 0;
                            // Picks the first task to rebuild: dbgn tasks back from TaskId, or
                            // task 0 when that would land one or two below zero; a larger
                            // shortfall skips the exercise. For example, TaskId 8 with 10 work
                            // days on exercise 0 gives dbgn 5 and dbegin 3.
                            if (exercises[i].TaskId - dbgn >= 0)
                            {
                                dbegin = exercises[i].TaskId - dbgn;
                            }
                            else if (exercises[i].TaskId - dbgn + 1 >= 0)
                            {
                                dbegin = exercises[i].TaskId - dbgn + 1;
                            }
                            else if (exercises[i].TaskId - dbgn + 2 >= 0)
                            {
                                dbegin = exercises[i].TaskId - dbgn + 2;
                            }
                            else continue;
                            int tn = exercises[i].TaskId - dbegin;
                            // Spreads results evenly: with tn 5 and 20 days since the start, tasks
                            // 3 to 7 get done results dated LastProgramTime plus 0, 4, 8, 12 and
                            // 16 days.
                            double daydelta = allTime.TotalDays / tn;
                            int cnt = 0;
                            for (int d = dbegin; d < exercises[i].TaskId; d++)
                            {
                                ResultSet rs = new ResultSet();
                                rs.date = exercises[i].LastProgramTime.AddDays(daydelta*cnt);
                                rs.TaskId = d;
                                rs.isDone = true;
                                exercises[i].Results.Add(rs);
                                cnt++;
                            }
                        }
                    }
                    catch { }
                }
            }
            return exercises;
        }






        public static SystemData LoadSystemData()
        {
            if (!storage.Contains(DATA_KEY))
                return null;
            return storage[DATA_KEY] as SystemData;
        }
        public static void SaveSystemData(SystemData systemData)
        {
            if (!storage.Contains(DATA_KEY))
            {
                storage.Add(DATA_KEY, systemData);
            }
            else
            {
                storage[DATA_KEY] = systemData;
            }
            storage.Save();
        }
    }
}
