/*
 * Describes one push task: its Level, its position LevelPart among PartsCount parts of that level,
 * and five whole-number step values. Exercise.TaskProgress reads LevelPart and PartsCount, and
 * Exercise takes Level from the task that TaskId points to.
 */
namespace MyPower.Model
{
    public class PushTask:ITask
    {

        #region ITask Members

        public int Step1
        {
            get;
            set;
        }

        public int Step2
        {
            get;
            set;
        }

        public int Step3
        {
            get;
            set;
        }

        public int Step4
        {
            get;
            set;
        }

        public int Step5
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public int LevelPart
        {
            get;
            set;
        }

        public int PartsCount
        {
            get;
            set;
        }

        /// <summary>
        /// Arguments are stored in order: level, part, part count, then the five steps.
        /// </summary>
        public PushTask(int a_level, int a_levelPart, int a_partsCount, int s1, int s2, int s3, int s4, int s5)
        {
            Level = a_level;
            LevelPart = a_levelPart;
            PartsCount = a_partsCount;

            Step1 = s1;
            Step2 = s2;
            Step3 = s3;
            Step4 = s4;
            Step5 = s5;

        }

        #endregion
    }
}
