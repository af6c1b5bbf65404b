/// <summary>
/// The local banner's link, shown when no ad is loaded. Clicking it opens its url, which is all
/// that OpenUrlScript does.
/// </summary>
public class OfflineAdScript : OpenUrlScript
{
}
