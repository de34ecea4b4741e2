// Stand-in for the Windows Task Scheduler as the TaskScheduler package (Microsoft.Win32.TaskScheduler)
// reaches it, with only the members that notifierlib calls. Registering a task stores it the way
// the service would hold it, replacing one of the same name: a text file named as the task in the
// Tasks folder under the user's application-data folder (~/.config/Tasks here), with each
// trigger's kind, boundaries and timing, the run level and the action's command line. It runs
// nothing: running the action's command line by hand is what the service would do at the time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskRunLevel
    {
        LUA,
        Highest
    }

    public class TaskService : IDisposable
    {
        public TaskFolder RootFolder { get; } = new TaskFolder();

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        /// <summary>
        /// Writes the task's file, replacing the one of the same name.
        /// </summary>
        public void RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            string sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tasks");
            Directory.CreateDirectory(sFolder);
            StringBuilder oText = new StringBuilder();
            foreach (Trigger oTrigger in definition.Triggers)
            {
                oText.AppendLine("Trigger: " + oTrigger.GetType().Name);
                oText.AppendLine("StartBoundary: " + oTrigger.StartBoundary.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                if (oTrigger.EndBoundary != DateTime.MaxValue)
                    oText.AppendLine("EndBoundary: " + oTrigger.EndBoundary.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                oText.AppendLine(oTrigger.Timing);
            }
            oText.AppendLine("RunLevel: " + definition.Principal.RunLevel);
            foreach (ExecAction oAction in definition.Actions)
            {
                oText.AppendLine("Path: " + oAction.Path);
                oText.AppendLine("Arguments: " + oAction.Arguments);
                oText.AppendLine("WorkingDirectory: " + oAction.WorkingDirectory);
            }
            File.WriteAllText(Path.Combine(sFolder, path), oText.ToString());
        }
    }

    public class TaskDefinition
    {
        public List<Trigger> Triggers { get; } = new List<Trigger>();
        public List<ExecAction> Actions { get; } = new List<ExecAction>();
        public TaskPrincipal Principal { get; } = new TaskPrincipal();
    }

    public class TaskPrincipal
    {
        public TaskRunLevel RunLevel { get; set; }
    }

    public abstract class Trigger
    {
        public DateTime StartBoundary { get; set; }
        public DateTime EndBoundary { get; set; } = DateTime.MaxValue;

        /// <summary>
        /// The trigger's own timing, one line.
        /// </summary>
        internal abstract string Timing { get; }
    }

    public class LogonTrigger : Trigger
    {
        public TimeSpan Delay { get; set; }

        internal override string Timing
        {
            get { return "Delay: " + Delay; }
        }
    }

    public class RepetitionPattern
    {
        public TimeSpan Interval { get; set; }
    }

    public class TimeTrigger : Trigger
    {
        public RepetitionPattern Repetition { get; } = new RepetitionPattern();

        internal override string Timing
        {
            get { return "RepetitionInterval: " + Repetition.Interval; }
        }
    }

    public class DailyTrigger : Trigger
    {
        public DailyTrigger(short daysInterval = 1)
        {
            DaysInterval = daysInterval;
        }

        internal short DaysInterval { get; }

        internal override string Timing
        {
            get { return "DaysInterval: " + DaysInterval; }
        }
    }

    public class ExecAction
    {
        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        internal string Path { get; }
        internal string Arguments { get; }
        internal string WorkingDirectory { get; }
    }
}
