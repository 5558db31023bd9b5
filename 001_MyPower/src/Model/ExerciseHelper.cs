/*
 * Shared model types: an exercise lifecycle enum, a task-progress interface with level and part
 * counts, and a task state enum.
 */
using Microsoft.Xna.Framework.Audio;
using System.Windows;

namespace MyPower.Model
{
    public enum ExState
    {
        Off,
        Started,
        On,
        Finished
    }

    public interface ITask
    {
        int Level { get; set; }
        int LevelPart { get; set; }
        int PartsCount { get; set; }
    }

    public enum TaskState
    {
        Rest,
        Work,
        Expired
    }
}
