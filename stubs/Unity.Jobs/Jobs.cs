// Stand-in for Unity.Jobs (Unity package): IJob and JobHandle; scheduling runs the job at once on the calling thread.
namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    // Every job has already finished when its handle is returned.
    public struct JobHandle
    {
        public void Complete()
        {
        }
    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            dependsOn.Complete();
            jobData.Execute();
            return default;
        }
    }
}
