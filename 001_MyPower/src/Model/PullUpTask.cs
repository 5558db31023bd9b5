/*
 * Describes one pull-up task: its Level, its position LevelPart among PartsCount parts of that
 * level, and five fractional step values. Exercise.TaskProgress reads LevelPart and PartsCount,
 * and Exercise takes Level from the task that TaskId points to.
 */
namespace MyPower.Model
{
    public class PullUpTask : ITask
    {

        #region ITask Members

        public double Step1
        {
            get;
            set;
        }

        public double Step2
        {
            get;
            set;
        }

        public double Step3
        {
            get;
            set;
        }

        public double Step4
        {
            get;
            set;
        }

        public double Step5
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
        public PullUpTask(int a_level, int a_levelPart, int a_partsCount, double s1, double s2, double s3, double s4, double s5)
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
