/*
 * Windows scheduled tasks of the service: add_rw registers a task that starts a program at logon
 * with the highest rights (the fallback when the program's own start did not happen).
 */
using Microsoft.Win32.TaskScheduler;

namespace FaPiaoService
{
    public static class TaskSchedulerHelper
    {
        public static void add_rw(string name, string path)
        {
            using (TaskService ts = new TaskService())
            {
                TaskDefinition td = ts.NewTask();
                td.RegistrationInfo.Description = name;
                td.Principal.RunLevel = TaskRunLevel.Highest;
                td.Triggers.Add(new LogonTrigger());
                td.Actions.Add(new ExecAction(path, null, System.IO.Path.GetDirectoryName(path)));
                ts.RootFolder.RegisterTaskDefinition(name, td);
            }
        }
    }
}
