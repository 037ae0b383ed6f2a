/// <summary>
/// Shop link kinds numbered from 0; Null is an ordinary member with the value 4.
/// </summary>
public enum ELinkShopType
{
	BuyHammer,
	BuyHint,
	BuyDisco,
	BuySkip,
	Null
}
