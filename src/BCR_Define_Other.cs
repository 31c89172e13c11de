/// <summary>
/// Definitions of the "other" menu entries. The entries themselves come from BCR_List_Other, so
/// nothing is defined here.
/// </summary>
public class BCR_Define_Other
{
}
