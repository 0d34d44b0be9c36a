// The state an inserter port shows.
public enum PortStatus
{
}
