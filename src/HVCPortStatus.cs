// The state a high-voltage cable port shows.
public enum HVCPortStatus
{
}
