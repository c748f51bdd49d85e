/// <summary>
/// What IDocumentView.GetSettings gives. Nothing implements IDocumentView and nothing calls
/// GetSettings, so no member of it is used; it is declared so that the interface compiles.
/// </summary>
internal interface ᝢ
{
}
