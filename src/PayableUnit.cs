/// <summary>
/// Holds one shop offer: sku, price, credits, extra items, banner text and display flags. Credits
/// and IsEnterShow are public fields; everything else is set only through the Create overloads. The
/// Is*Unit checks classify an offer by sku, banner and contents, and IapStrategy uses them to
/// decide visibility.
/// </summary>
public class PayableUnit
{
	public int Credits;

	public bool IsEnterShow;

	public string Sku { get; private set; }

	public float Price { get; private set; }

	public string Title { get; private set; }

	public int Bombs { get; private set; }

	public int Hints { get; private set; }

	public int BigHints { get; private set; }

	public string Banner { get; private set; }

	public string Bouns { get; private set; }

	public bool IsLevelOrder { get; private set; }

	public int FreeLevels { get; private set; }

	public int LimitTime { get; private set; }

	public float OldPrice { get; private set; }

	public int Off { get; private set; }

	/// <summary>
	/// Parameter order is credits, isEnterShow, banner, bouns, bombs and then hints. For example,
	/// ("vip_bundle", 99.99f, 40000, true, "Item_Pack", "VIP Bundle", 0, 80) gives 0 bombs and 80
	/// hints.
	/// </summary>
	public static PayableUnit Create(string sku, float price, int credits, bool isEnterShow = true, string banner = "", string bouns = "", int bombs = 0, int hints = 0, int bigHints = 0, int limitTime = 0)
	{
		return new PayableUnit
		{
			Sku = ConvertSku(sku),
			Price = price,
			Credits = credits,
			Bombs = bombs,
			Hints = hints,
			BigHints = bigHints,
			Banner = banner,
			Bouns = bouns,
			IsEnterShow = isEnterShow,
			LimitTime = limitTime
		};
	}

	public static PayableUnit Create(string sku, float price, bool isLevelOrder, int freeLevels, bool isEnterShow)
	{
		return new PayableUnit
		{
			Sku = ConvertSku(sku),
			Price = price,
			IsLevelOrder = isLevelOrder,
			FreeLevels = freeLevels,
			IsEnterShow = isEnterShow
		};
	}

	public static PayableUnit Create(string sku, float price, float oldPrice, int credits, int hints, int limitTime, int off, string title)
	{
		return new PayableUnit
		{
			Sku = ConvertSku(sku),
			Price = price,
			OldPrice = oldPrice,
			Credits = credits,
			Hints = hints,
			LimitTime = limitTime,
			Off = off,
			Title = title
		};
	}

	public static PayableUnit Create(string sku, float price, int credits, int hints, int limitTime, int off, string title)
	{
		return new PayableUnit
		{
			Sku = ConvertSku(sku),
			Price = price,
			Credits = credits,
			Hints = hints,
			LimitTime = limitTime,
			Off = off,
			Title = title
		};
	}

	public static PayableUnit Create(string sku, float price)
	{
		return new PayableUnit
		{
			Sku = ConvertSku(sku),
			Price = price
		};
	}

	private static string ConvertSku(string sku)
	{
		return sku;
	}

	/// <summary>
	/// Compares only the skus, case-sensitively; passing a null unit throws when Sku is read.
	/// </summary>
	public static bool Equals(PayableUnit unitA, PayableUnit unitB)
	{
		return string.Equals(unitA.Sku, unitB.Sku);
	}

	public bool IsNoAdUnit()
	{
		return string.Equals(Sku, "no_ads") || string.Equals(Sku, "remove_ads");
	}

	public bool IsBeginnerUnit()
	{
		return string.Equals(Sku, "beginner_bundle_wor") || string.Equals(Sku, "beginner_bundle2") || string.Equals(Sku, "beginner_bundle_2_wor") || string.Equals(Sku, "beginner_bundle3");
	}

	public bool IsPackUnit()
	{
		return string.Equals(Banner, "Item_Pack");
	}

	/// <summary>
	/// A coin unit has no Item_Pack banner, positive credits and no hints, bombs or big hints. So
	/// tiny_coin_pack (240 credits) qualifies, while remove_ads (0 credits) does not.
	/// </summary>
	public bool IsCoinUnit()
	{
		if (!string.Equals(Banner, "Item_Pack") && Credits > 0 && Hints == 0 && Bombs == 0)
		{
			return BigHints == 0;
		}
		return false;
	}

	public void SetIsEnterShow(bool isEnterShow)
	{
		IsEnterShow = isEnterShow;
	}
}
