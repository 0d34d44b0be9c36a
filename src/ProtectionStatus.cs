/// <summary>
/// A status enum declaring no named members; only raw integer values exist.
/// </summary>
public enum ProtectionStatus
{
}
