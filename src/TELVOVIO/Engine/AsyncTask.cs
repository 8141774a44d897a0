/*
 * Task with two parameterless steps, ExecuteTask and FinalizeTask.
 */
namespace TELVOVIO.Engine
{
    public interface AsyncTask
    {
        void ExecuteTask();
        void FinalizeTask();
    }
}
