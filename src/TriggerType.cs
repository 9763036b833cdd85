/// <summary>
/// Kinds a TriggerItem reports from GetTriggerType; the base class reports None.
/// </summary>
public enum TriggerType
{
    None,
    Button,
    Shuttle,
}
