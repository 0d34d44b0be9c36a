// The progression tree's resources looked up at run time.
public static class ProgressionTreeInstance
{
    public static TempInfos tempInfos = new TempInfos();

    public class TempInfos
    {
        public ResourceInfo sapResourceInfo;
    }
}
