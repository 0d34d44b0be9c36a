// Progress toward store achievements. The store stand-in has nothing to fetch, so both start-up
// steps are done at once.
public class AchievementsProgress
{
    public static AchievementsProgress instance { get; } = new AchievementsProgress();

    public RSG.IPromise LateInitialize()
    {
        return RSG.Promise.Resolved();
    }

    public RSG.IPromise LateStart()
    {
        return RSG.Promise.Resolved();
    }
}
