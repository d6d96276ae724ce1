/// <summary>
/// Sub-kind of an item card; no item kind is told apart yet.
/// </summary>
public enum ItemTypes
{
    None
}
