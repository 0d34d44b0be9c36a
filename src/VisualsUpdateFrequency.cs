/// <summary>
/// Options for how often visuals refresh, listed from Always down to Never.
/// </summary>
public enum VisualsUpdateFrequency
{
    Always,
    EveryFrame,
    EveryNthFrame,
    OncePerSecond,
    Never
}
