/// <summary>
/// What the shipping address list is being edited for.
/// </summary>
public enum EditorAddressState
{
    None,
    Add,
    Delete,
    EditorContent,
    EditorSelect,
    EditorSetDefault,
}
