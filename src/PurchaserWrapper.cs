/// <summary>
/// Holds the store listener, which GameManager adds to this object once the scene has loaded.
/// </summary>
public class PurchaserWrapper : Singleton<PurchaserWrapper>
{
    public Purchaser purchaser;
}
